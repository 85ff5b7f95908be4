/*
 * Startup task that checks the save version in Version.json under the persistent data path. A
 * missing file, or a save version no newer than Version.CurrentVersion, completes the task at
 * once. A newer save opens a message box and leaves the task not done, so a polling controller
 * stays on it.
 */
using System.IO;
using UnityEngine;
using Gravity.DontDance;

public class VerifyGameDoc : MonoBehaviour, ITask {

    public string messageBoxName;
    private float progress;
    private bool done;

    public float Progress {
        get { return progress; }
    }

    public bool IsDone {
        get { return done; }
    }

    public void StartTask() {
        string pathVersion = string.Format("{0}/{1}", Application.persistentDataPath, "Version.json");
        Version versionFile = TryLoadFromJson<Version>(pathVersion);
        // Having no version file counts as nothing to verify.
        if (versionFile == null) {
            done = true;
            progress = 1f;
            return;
        }

        string saveVersion = versionFile.saveVersion;
        // The versions are compared as strings, character by character, so for example "1.10"
        // sorts before "1.9".
        if (saveVersion.CompareTo(Version.CurrentVersion) > 0) {
            Debug.LogFormat("Invalid save version {0}, path = {1}", saveVersion, pathVersion);
            // done and progress stay unset here, so Progress remains 0.
            VerifyGameSaveDocFailed();
            return;
        }

        done = true;
        progress = 1f;
    }

    private void VerifyGameSaveDocFailed() {
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "版本错误";
        args.messageText = "游戏低版本不能使用高版本存档！";
        args.yesText = "确定";
        // The box offers only a yes button.
        args.resultCallback = OnMessageBox;
        MessageBoxManager.Instance.Open(messageBoxName, args);
    }

    /// <summary>
    /// Yes quits the application, which the editor ignores. The box is closed on any result, but
    /// done is never set.
    /// </summary>
    private void OnMessageBox(MessageBoxResult result) {
        if (result == MessageBoxResult.Yes) {
            Application.Quit();
        }
        MessageBoxManager.Instance.Close(messageBoxName, true);
    }

    /// <summary>
    /// Returns default(T), which is null for a class, when the file does not exist. Otherwise it
    /// loads the file through SaveHelper with the shared EncryptionService.
    /// </summary>
    private T TryLoadFromJson<T>(string path) {
        if (!File.Exists(path)) {
            return default(T);
        }
        EncryptionService encryption = EncryptionService.Instance;
        return SaveHelper.Load<T>(path, encryption);
    }
}

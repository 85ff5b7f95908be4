/*
 * Loads the scene named by sceneName as a startup task whose Progress and IsDone a caller polls.
 * StartTask loads the scene directly and reports done at once. Update, Progress and
 * ActiveTheSceneLoadedJustNow also support an asynchronous load whose activation is held back
 * until it reaches 0.9.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingTask : MonoBehaviour, ITask {

    public bool enableDebug;
    public string sceneName;
    private bool done;
    private AsyncOperation async;

    /// <summary>
    /// Once done, this reports 1. Otherwise it adds 0.1 to the async progress, because a held load
    /// stops at 0.9. For example, 0.45 reports 0.55 and 0.9 reports 1.
    /// </summary>
    public float Progress {
        get {
            if (done) {
                return 1f;
            }
            return Mathf.Clamp01(async.progress + 0.1f);
        }
    }

    public bool IsDone {
        get { return done; }
    }

    private void Update() {
        if (async != null && async.progress >= 0.9f) {
            // The done flag makes activation and the log happen only once, not on every frame
            // after 0.9 is reached.
            if (done == false) {
                if (enableDebug) {
                    Debug.LogFormat("Activate scene {0}", sceneName);
                }
                async.allowSceneActivation = true;
                done = true;
            }
        }
    }

    /// <summary>
    /// Releases a held async load without waiting for Update. It does nothing when no async load
    /// was started.
    /// </summary>
    public void ActiveTheSceneLoadedJustNow() {
        if (null == async) return;
        async.allowSceneActivation = true;
    }

    public void StartTask() {
        TutorialGuideManager.Instance.Init();
        
        // 直接阻塞等情景加载完成
        SceneManager.LoadScene(sceneName);
        // Done is set immediately, so a polling controller moves to its next task on its next
        // check.
        done = true;
    }

    /// <summary>
    /// Raises background loading priority, then starts the load with activation disabled, so it
    /// parks at 0.9 until Update or ActiveTheSceneLoadedJustNow releases it.
    /// </summary>
    private IEnumerator LoadScene() {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        async = SceneManager.LoadSceneAsync(sceneName);
        async.allowSceneActivation = false;
        yield return async;
    }
}

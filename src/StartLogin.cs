using Gravity.DataBinding;
using Gravity.DontDance;
using System.Collections;
using UnityEngine;

public class StartLogin : BindableMonoBehaviour, ITask {

    private bool done;
    private float progress;

    public float Progress {
        get { return progress; }
    }

    public bool IsDone {
        get { return done; }
    }

    // Use this for initialization
    void Start() {
    }

    private void OnDestroy() {
    }

    public void StartTask() {
        StartCoroutine(LoadingAsync());
    }

    private IEnumerator LoadingAsync() {

        NetworkCore.Instance.Init();
        yield return null;

        GlobalManager manager = GlobalManager.Instance;
        yield return null;

        IServerService server = ClientService.Instance.ServerService;
        server.GetInventoryData();
        yield return null;

        server.GetPlayerData();
        yield return null;

        server.GetStateData();
        yield return null;

        LocalServerService.Instance.BeginGame();

        done = true;
        progress = 1f;
    }
}

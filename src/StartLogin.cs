/*
 * Startup task that connects to the server and requests the initial inventory, player and state
 * data. It runs as a coroutine that spreads the steps over successive frames. Progress stays 0
 * until every step has run, then jumps to 1 together with IsDone.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using Lidgren.Network;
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

        ServerManager serverManager = ServerManager.Instance;
        NetworkCore.Instance.Init(serverManager.ServerHost, serverManager.ServerPort);
        NetworkCore.Instance.Start();
        NetworkCore.Instance.Connect();
        yield return null;
        // Only the remote mode waits for the connection, polling once per frame until the status
        // is Connected. The local mode continues straight on.
        while (serverManager.Mode == ServerMode.RemoteServer && NetworkCore.Instance.Client.ConnectionStatus != NetConnectionStatus.Connected) {
            yield return null;
        }

        GlobalManager manager = GlobalManager.Instance;
        yield return null;

        // The three data requests are issued in this fixed order, one per frame.
        IServerService server = ClientService.Instance.ServerService;
        server.GetInventoryData();
        yield return null;

        server.GetPlayerData();
        yield return null;

        server.GetStateData();
        yield return null;

        if (serverManager.Mode == ServerMode.LocalServer) {
            // The local server begins the game only after all three requests have been issued.
            LocalServerService.Instance.BeginGame();
        }

        done = true;
        progress = 1f;
    }
}

namespace Gravity.DontDance {
    /// <summary>Network経由で接続するサーバー</summary>
	public class RemoteServer : IServer {

        private NetworkCore networkClient;
        private ServerServiceProxy serverServiceProxy;

		public void Init() {
            networkClient = NetworkCore.Instance;
            serverServiceProxy = new ServerServiceProxy(networkClient.Client);
            ClientService.Instance.ServerService = serverServiceProxy;
            networkClient.Handlers.ClearHandler();
            networkClient.Handlers.AddHandlers(ClientService.Instance.handlers);
            // The client's models read the data tables, which the local server loads in local mode.
            GameDataSet.Instance.Init();
		}

		public void Update() {
            networkClient.GetMessage();
		}

        public void Shutdown() {
            networkClient.Shutdown();
        }
	}
}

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
		}

		public void Update() {
            networkClient.GetMessage();
		}

        public void Shutdown() {
            networkClient.Shutdown();
        }
	}
}

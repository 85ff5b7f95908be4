/*
 * Unity component that picks a RemoteServer or LocalServer from the serialized mode once
 * NetworkCore raises Initialized, then updates the chosen server every frame and shuts it down on
 * quit. Its game object is kept across scene loads.
 */
using UnityEngine;

namespace Gravity.DontDance {
	public class ServerManager : MonoBehaviour {

		[SerializeField]
		private ServerMode serverMode;
		public ServerMode Mode { get { return serverMode; } }
		[SerializeField]
		private string serverHost;
		[SerializeField]
		private int serverPort;
		public string ServerHost { get { return serverHost; } }
		public int ServerPort { get { return serverPort; } }
        
 		private IServer serverInstance;
		public IServer ServerInstance { get { return serverInstance; } set { serverInstance = value; } }
        

		private static ServerManager instance;
		public static ServerManager Instance {
			get {
				if(instance == null) {
					// Searches the scene when nothing is cached or the cached component was
					// destroyed, since Unity's == treats destroyed objects as null; OnDisable
					// clears the cache.
					instance = FindObjectOfType(typeof(ServerManager)) as ServerManager;
					if(instance == null) {
						Debug.Log("Can not find ServerManager instance");
					}
				}
				return instance;
			}
		}
        
		private void OnDisable() {
			instance = null;
		}

		private void Awake() {
			NetworkCore.Instance.Initialized += OnNetworkInitialized;
			DontDestroyOnLoad(transform.gameObject);
		}

		private void OnDestroy() {
			// Unsubscribes so that the NetworkCore singleton, which outlives scenes, does not call
			// into a destroyed component.
			NetworkCore.Instance.Initialized -= OnNetworkInitialized;
		}

		void OnNetworkInitialized() {
			Init();
		}

		void Init() {
			if(serverMode == ServerMode.RemoteServer) {
				serverInstance = new RemoteServer();
			} else if(serverMode == ServerMode.LocalServer) {
				serverInstance = new LocalServer();
			} else {
				Debug.LogError("Unknown server mode");
			}
			serverInstance.Init();
		}

		void Update() {
			if(serverInstance == null) {
				return;
			}
			serverInstance.Update();
		}

		void OnApplicationQuit() {
			if(serverInstance == null) {
				return;
			}
			serverInstance.Shutdown();
		}
	}
}

/*
 * Wraps one Lidgren NetClient as a shared singleton. Init builds the client and a MessageCodec,
 * then raises Initialized, and Start, Connect, Disconnect and Shutdown do nothing before that.
 * GetMessage must be polled to drain incoming messages; it passes each data message to the handler
 * registered in Handlers for the message's UInt16 type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Lidgren.Network;

namespace Gravity.DontDance {
	/// <summary>Lidgren Client Wrapper</summary>
	public class NetworkCore {
		
		/// <summary>
		/// Passed as the Lidgren app identifier; a connection succeeds only when the server uses
		/// the same string.
		/// </summary>
		private const string NetworkID = "ColorRoad";
		
		public event Action Initialized;
		
		private NetClient client;
		public NetClient Client { get { return client; } }

		private IPEndPoint serverEndPoint;
		private NetPeerConfiguration config;
		
		private NetworkMessageHandlers handlers;
		public NetworkMessageHandlers Handlers { get { return handlers; } }

		private MessageCodec messageDecoder;
		private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

		class Nested {
			internal static readonly NetworkCore instance = new NetworkCore();
		}
		/// <summary>シングルトンインスタンスの取得</summary>
		public static NetworkCore Instance { get { return Nested.instance; } }
        
		private NetworkCore() {
			config = new NetPeerConfiguration(NetworkID);
			this.handlers = new NetworkMessageHandlers();
		}

		/// <summary>NetworkClientの初期化</summary>
		public void Init(string serverHost, int port) {
			var ipAddress = GetIPAddress(serverHost);
			// An IPv6 server address needs an IPv6 local socket; for IPv4 the configuration's
			// default local address is kept.
			if(ipAddress.AddressFamily == AddressFamily.InterNetworkV6) {
				config.LocalAddress = IPAddress.IPv6Any;
			}
			this.serverEndPoint = new IPEndPoint(ipAddress, port);
			
			logger.Info("NetworkCore initialized, server={0}, ipv6={1}", serverEndPoint, config.LocalAddress.AddressFamily == AddressFamily.InterNetworkV6);
			
			client = new NetClient(config);
			messageDecoder = new MessageCodec(client);
			// Initialized fires only after client and messageDecoder exist, because subscribers
			// such as RemoteServer read Client as soon as it fires.
			if(Initialized != null) {
				Initialized.Invoke();
			}
		}

		/// <summary>
		/// Same as the other Init but leaves serverEndPoint untouched, so Connect targets whatever
		/// endpoint an earlier Init(host, port) stored.
		/// </summary>
		public void Init() {
			client = new NetClient(config);
			messageDecoder = new MessageCodec(client);
			if(Initialized != null) {
				Initialized.Invoke();
			}
		}
		
		/// <summary>NetworkClientの開始</summary>
		public void Start() {
			logger.Info("Start Client");
			if(client == null) {
				return;
			}
			client.Start();
		}
		/// <summary>NetworkClientの終了</summary>
		public void Shutdown() {
			logger.Info("Client Shutdown");
			if(client == null) {
				return;
			}
			client.Shutdown("Client Shutdown");
		}

		/// <summary>サーバーに接続</summary>
		public void Connect() {
			logger.Info("Client Connect");
			if(client == null) {
				return;
			}
			client.Connect(serverEndPoint);
		}

		/// <summary>サーバーから切断する</summary>
		public void Disconnect() {
			logger.Info("Client Disconnect");
			if(client == null) {
				return;
			}
			client.Disconnect("Client Disconnect");
		}
		
		/// <summary>サーバーからメッセージを取得する</summary>
		public void GetMessage() {
			if(client == null) {
				return;
			}

			NetIncomingMessage im;
			// Loops until ReadMessage returns null, so one call handles every message queued since
			// the last poll; each message is recycled afterwards so Lidgren can reuse its buffer.
			while((im = client.ReadMessage()) != null) {
				switch (im.MessageType) {
				case NetIncomingMessageType.VerboseDebugMessage:
				case NetIncomingMessageType.DebugMessage:
				case NetIncomingMessageType.WarningMessage:
				case NetIncomingMessageType.ErrorMessage: {
					logger.Debug(im.ReadString());
					break;
				}
				case NetIncomingMessageType.StatusChanged: {
					var newStatus = (NetConnectionStatus)im.ReadByte();
					var reason = im.ReadString();
					logger.Debug("StatusChanged {0}: {1}", newStatus, reason);
					break;
				}
				case NetIncomingMessageType.Data:
					ProcessDataMessage(im);
					break;
				default:
					logger.Warn("Unhandled type: {0} {1} bytes", im.MessageType, im.LengthBytes);
					break;
				}
				client.Recycle(im);
			}
		}

		/// <summary>
		/// Parses only a literal IPv4 or IPv6 address; a host name is not resolved and makes
		/// IPAddress.Parse throw FormatException.
		/// </summary>
		public static IPAddress GetIPAddress(string address) {
			return IPAddress.Parse(address);
		}

		void ProcessDataMessage(NetIncomingMessage im) {
			// The codec runs before the UInt16 type is read, and the handler then reads the rest
			// of the same message, starting after the type.
			messageDecoder.DecodeMessage(im);

			var messageType = im.ReadUInt16();
			var handler = handlers.GetHandler(messageType);
			if(handler != null) {
				handler(im);
			} else {
				logger.Warn("Unhandled data message, type: {0} size: {1} bytes", (ClientServiceMsgType)messageType, im.LengthBytes);
			}
		}
	}
}

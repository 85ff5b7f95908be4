// Stand-in of the remote game server: a console program on 127.0.0.1 (port from its command line) that speaks the game's
// framing (Lidgren with the game's app id, MessageCodec). Game requests (ServerServiceProxy) are answered by the game's
// own local server (LocalServer and LocalServerService, saves in a folder of their own), whose ClientService events are
// sent back as the replies and pushes ClientService reads; cloud-save uploads and diff syncs are kept in memory.
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading;
using Gravity;
using Gravity.DontDance;
using Gravity.Platform;
using JsonDiffPatchDotNet;
using Lidgren.Network;
using UnityEngine;

public static class GameServer
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static NetServer server;
    static MessageCodec codec;
    static NetConnection player;
    static Thread loop;
    static volatile bool running;
    /// <summary>The cloud save: the last uploaded package, with the diff syncs applied.</summary>
    public static CloudDocumentPackage Cloud;

    public static void Main(string[] args)
    {
        Console.WriteLine("Game server stand-in on 127.0.0.1:" + Start(int.Parse(args[0]), Directory.CreateTempSubdirectory("game-server").FullName));
        loop.Join();
    }

    /// <summary>Starts the local server on its save folder and listens on 127.0.0.1:port (0: a free port); returns the port.</summary>
    public static int Start(int port, string dataPath)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Begin();
        foreach (var e in typeof(ClientService).GetEvents())
        {
            var id = Enum.Parse<ClientServiceMsgType>(e.Name.Substring(0, e.Name.Length - "Event".Length));
            var ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var call = Expression.Call(typeof(GameServer).GetMethod(nameof(Send), Any), Expression.Constant((ushort)id),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            e.AddEventHandler(ClientService.Instance, Expression.Lambda(e.EventHandlerType, call, ps).Compile());
        }
        var config = new NetPeerConfiguration((string)typeof(NetworkCore).GetField("NetworkID", Any).GetValue(null)) { Port = port, LocalAddress = IPAddress.Loopback };
        server = new NetServer(config);
        codec = new MessageCodec(server);
        server.Start();
        running = true;
        loop = new Thread(Run) { IsBackground = true };
        loop.Start();
        return server.Port;
    }

    // A session, for each client that connects: the local server as the Start scene and StartLogin start it, on the saves
    // in its folder, so that the client's first data requests get the whole data.
    static void Begin()
    {
        EngineLoop.Reset();
        typeof(NetworkCore).GetField("Initialized", Any).SetValue(NetworkCore.Instance, null);
        EngineLoop.BuildScene(() =>
        {
            var enc = new GameObject("EncryptionService").AddComponent<EncryptionService>();
            (enc.password, enc.passwordSalt, enc.ivPassword, enc.ivSalt, enc.uidSalt, enc.keySize, enc.ivSize) = ("server", "server-salt", "server-iv", "server-iv-salt", "server-uid-salt", 32, 16);
            new GameObject("ServiceProviderManager").AddComponent<ServiceProviderManager>();
            typeof(ServerManager).GetField("serverMode", Any).SetValue(new GameObject("ServerManager").AddComponent<ServerManager>(), ServerMode.LocalServer);
        });
        NetworkCore.Instance.Init();
    }

    public static void Stop()
    {
        running = false;
        loop.Join();
        server.Shutdown("Server Shutdown");
    }

    // Requests are read as they come; the local server answers them on its next frame (one frame each 1/30 s).
    static void Run()
    {
        while (running)
        {
            NetIncomingMessage im;
            while ((im = server.ReadMessage()) != null)
            {
                if (im.MessageType == NetIncomingMessageType.StatusChanged && im.SenderConnection.Status == NetConnectionStatus.Connected)
                    Begin();
                else if (im.MessageType == NetIncomingMessageType.Data)
                    try { Receive(im); } catch (Exception e) { Console.WriteLine("game server: " + e); }
                server.Recycle(im);
            }
            EngineLoop.Step();
            Thread.Sleep(33);
        }
    }

    static void Receive(NetIncomingMessage im)
    {
        codec.DecodeMessage(im);
        player = im.SenderConnection;
        var id = im.ReadUInt16();
        Console.WriteLine("game server: " + (Enum.IsDefined(typeof(ServerServiceMsgType), (int)id) ? ((ServerServiceMsgType)id).ToString() : ((ServerNetworkServiceMsgType)id).ToString()));
        if (id == (ushort)ServerNetworkServiceMsgType.UploadCloudDocument)
        {
            Cloud = im.ReadObject<CloudDocumentPackage>();
            Send(50946, new object[] { CloudStorageResult.Success });
        }
        else if (id == (ushort)ServerNetworkServiceMsgType.SyncCloudDocument)
            Send(15988, new object[] { Patch(im.ReadObject<CloudPatchPackage>()) });
        else
        {
            var request = typeof(IServerService).GetMethod(((ServerServiceMsgType)id).ToString());
            request.Invoke(ClientService.Instance.ServerService, request.GetParameters()
                .Select(p => p.ParameterType.IsEnum ? Enum.ToObject(p.ParameterType, im.ReadInt32()) : NetBufferExtension.IsSerializableType(p.ParameterType) ? im.ReadBoxedObject(p.ParameterType) : im.ReadObject(p.ParameterType)).ToArray());
            // The game begins once the client has asked for its data, as StartLogin begins it with the local server.
            if (id == (ushort)ServerServiceMsgType.GetStateData)
                LocalServerService.Instance.BeginGame();
        }
    }

    // Applies each document's diff to the kept copy when it starts from the same version and ends with the client's hash.
    static CloudStorageResult Patch(CloudPatchPackage package)
    {
        foreach (var field in typeof(CloudPatchPackage).GetFields())
        {
            var patch = (CloudPatch)field.GetValue(package);
            var doc = Cloud == null ? null : (CloudDocument)typeof(CloudDocumentPackage).GetField(field.Name).GetValue(Cloud);
            if (doc == null || doc.docVersion != patch.sourceDocVersion) return CloudStorageResult.Failed;
            if (patch.diff != null)
            {
                var data = CloudStorageService.FormatString(new JsonDiffPatch().Patch(doc.data, patch.diff));
                if (HashUtility.GetMD5Hash(data) != patch.hash) return CloudStorageResult.Failed;
                (doc.data, doc.hash) = (data, patch.hash);
            }
            doc.docVersion = patch.targetDocVersion;
        }
        return CloudStorageResult.Success;
    }

    // One reply or push to the player: its id, then the arguments as ClientService's handlers read them.
    static void Send(ushort id, object[] args)
    {
        var om = server.CreateMessage();
        om.Write(id);
        foreach (var arg in args)
            if (arg is NetBuffer buffer) om.Write(buffer.Data, 0, buffer.LengthBytes);
            else if (arg != null && (arg.GetType().IsEnum || NetBufferExtension.IsSerializableType(arg.GetType()))) om.WriteBoxedObject(arg);
            else om.WriteObject(arg);
        codec.EncodeMessage(om);
        server.SendMessage(om, player, NetDeliveryMethod.ReliableOrdered);
    }
}

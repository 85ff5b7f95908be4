using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Gravity.DontDance;
using Gravity.Platform;
using Lidgren.Network;
using UnityEngine;
using Xunit;

// The network client against the stand-in of the remote game server (stubs/GameServer), started in-process in a load
// context of its own (its own game singletons and engine) on a free loopback port, and stopped at the end. The client
// is set up as the Start scene and StartLogin do it: ServerManager with the host's settings, then the network started.
public class NetworkTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    readonly Type gameServer;
    readonly int port;
    readonly ClientService client = ClientService.Instance;
    readonly PlayerMessage player = new PlayerMessage();
    readonly string dir;

    public NetworkTests()
    {
        gameServer = FreshAssemblies.Load(Path.Combine(AppContext.BaseDirectory, "GameServer.dll")).GetType("GameServer");
        port = (int)gameServer.GetMethod("Start").Invoke(null, new object[] { 0, Directory.CreateTempSubdirectory("game-server").FullName });
        dir = Directory.CreateTempSubdirectory("network-tests").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        typeof(NetworkCore).GetField("Initialized", Any).SetValue(NetworkCore.Instance, null);
        client.PushPlayerDataEvent += player.Deserialize;
    }

    public void Dispose()
    {
        client.PushPlayerDataEvent -= player.Deserialize;
        NetworkCore.Instance.Shutdown();
        gameServer.GetMethod("Stop").Invoke(null, null);
    }

    // The Start scene's ServerManager as the host sets it (plus what the local server needs), then the network as StartLogin starts it.
    ServerManager StartNetwork(string modeArg, Action build = null)
    {
        ServerManager manager = null;
        EngineLoop.BuildScene(() =>
        {
            var enc = new GameObject("EncryptionService").AddComponent<EncryptionService>();
            (enc.password, enc.passwordSalt, enc.ivPassword, enc.ivSalt, enc.keySize, enc.ivSize) = ("net-password", "net-salt", "net-iv", "net-iv-salt", 32, 16);
            new GameObject("ServiceProviderManager").AddComponent<ServiceProviderManager>();
            RemoteMode.Apply(manager = new GameObject("ServerManager").AddComponent<ServerManager>(), new[] { modeArg, "127.0.0.1:" + port });
            build?.Invoke();
        });
        var db = DatabaseService.Instance;
        foreach (var f in typeof(DatabaseService).GetFields(Any).Where(f => f.Name.EndsWith("DocPath") || f.Name == "encryptionService"))
            f.SetValue(db, f.FieldType == typeof(string) ? $"{dir}/{f.Name.Replace("DocPath", "")}.json" : EncryptionService.Instance);
        NetworkCore.Instance.Init(manager.ServerHost, manager.ServerPort);
        NetworkCore.Instance.Start();
        NetworkCore.Instance.Connect();
        StepUntil(() => NetworkCore.Instance.Client.ConnectionStatus == NetConnectionStatus.Connected);
        return manager;
    }

    // Steps frames until the condition holds, for at most 10 s of real time.
    static void StepUntil(Func<bool> done)
    {
        for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 10; Thread.Sleep(5))
            EngineLoop.Step();
        Assert.True(done());
    }

    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);

    [Fact]
    public void RemoteRequests_ThroughServerServiceProxy_ComeBackAsTheClientServiceEvents()
    {
        StartNetwork("--remote");
        Assert.IsType<ServerServiceProxy>(client.ServerService);
        LevelResult? ended = null;
        Action<LevelResult> onEnd = r => ended = r;
        client.ReplyEndLevelEvent += onEnd;
        try
        {
            client.ServerService.EndLevel(5);
            client.ServerService.GetPlayerData();
            StepUntil(() => ended != null && player.PlayerLevel == 5);
        }
        finally { client.ReplyEndLevelEvent -= onEnd; }
        Assert.Equal(LevelResult.Success, ended);
        Assert.Equal("Avatar_1", player.SelectedCharacter);
    }

    [Fact]
    public void CloudUploadAndDiffSync_ReachTheServer_AndTheirRepliesMakeTheSentPackageTheBaseline()
    {
        CloudStorageService cloud = null;
        StartNetwork("--server", () => (cloud = new GameObject("CloudStorageService").AddComponent<CloudStorageService>()).syncPeriod = 1);
        LocalServerService.Instance.BeginGame();
        var kept = gameServer.GetField("Cloud");
        Func<string, object> serverDoc = name => Field(kept.GetValue(null), name);
        Func<string, object> baseline = name => Field(Field(cloud, "serverPackage"), name);

        // The saves are written by a worker thread, so a sync may be on its way: wait for the replies to catch up.
        StepUntil(() => kept.GetValue(null) != null && Field(cloud, "serverPackage") != null
            && Equals(Field(baseline("state"), "data"), Field(serverDoc("state"), "data")));
        Assert.Equal(CloudStorageService.SyncMode.Diff, Field(cloud, "syncMode"));
        var uploaded = (int)Field(serverDoc("player"), "docVersion");

        client.ServerService.EndLevel(5);
        StepUntil(() => (int)Field(baseline("player"), "docVersion") > uploaded);
        Assert.Contains("\"PlayerLevel\":5", ((string)Field(baseline("player"), "data")).Replace(" ", ""));
    }
}

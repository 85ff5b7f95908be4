using System;
using System.Diagnostics;
using System.Threading;
using Gravity.DontDance;
using UnityEngine;

// The game server's address as settings of the Start scene's ServerManager, from the command line:
// `--remote HOST:PORT` plays against the game server there (RemoteServer mode); `--server HOST:PORT` keeps the local
// server and sends the cloud saves there; with neither, the local server with cloud saves to DefaultServer.
public static class RemoteMode
{
    public const string DefaultServer = "127.0.0.1:14242";

    /// <summary>Sets the ServerManager's serverMode, serverHost and serverPort from the program's arguments; returns the mode.</summary>
    public static ServerMode Apply(ServerManager manager)
    {
        var args = Environment.GetCommandLineArgs();
        var mode = Apply(manager, args);
        if (Array.Exists(args, a => a == "--remote" || a == "--server"))
        {
            // Against a server the frames keep pace with real time, as on the device, so replies come in the frames they would there.
            var (clock, start) = (Stopwatch.StartNew(), Time.realtimeSinceStartup);
            EngineLoop.Tick += () => Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, Time.realtimeSinceStartup - start - clock.Elapsed.TotalSeconds)));
        }
        return mode;
    }

    public static ServerMode Apply(ServerManager manager, string[] args)
    {
        int i = Array.FindIndex(args, a => a == "--remote" || a == "--server");
        var mode = i >= 0 && args[i] == "--remote" ? ServerMode.RemoteServer : ServerMode.LocalServer;
        var address = (i >= 0 && i + 1 < args.Length ? args[i + 1] : DefaultServer).Split(':');
        Scenes.Serialize(manager, "serverMode", mode);
        Scenes.Serialize(manager, "serverHost", address[0]);
        Scenes.Serialize(manager, "serverPort", int.Parse(address[1]));
        return mode;
    }
}

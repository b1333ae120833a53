using System;
using System.Collections.Generic;
using System.IO;
using GameServerStandIn;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The engine stand-in is one process-wide scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the game as the README's start command does, in a fresh data folder with a fresh
/// game-server stand-in on this machine; records the errors the game logs.
public static class TestGame
{
    /// <summary>
    /// These are errors and exceptions only; Start clears the list, so it holds what was logged
    /// since the last start.
    /// </summary>
    public static readonly List<string> Errors = new List<string>();

    static TestGame()
    {
        Application.logToConsole = false;
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
        };
    }

    /// The test server and its port: tests point the game's server setting at it.
    public static GameServer Server { get; private set; }
    public static int Port { get; private set; }

    /// A new start in a new data folder with a new server (or in the given folder with the same server,
    /// for a next start or another device of the same members).
    public static string Start(string dataPath = null)
    {
        List<string> old = new List<string>();
        // A start given a folder is still a fresh start while no server exists yet.
        if (dataPath == null || Server == null)
        {
            // the last fresh start's folders go once it has quit; the stand-ins' records start empty
            old.AddRange(s_folders);
            s_folders.Clear();
            Assets.SimpleAndroidNotifications.NotificationManager.scheduled.Clear();
            Server?.Dispose();
            // Port 0 lets the system choose a free loopback port; the probe is stopped so the
            // server can bind that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // On a first start with a given folder, that folder is kept.
            dataPath = dataPath ?? NewFolder();
            Server = new GameServer(Port, Path.Combine(dataPath, "server-store.xml"));   // the store as the Player keeps it
            Server.Start();
        }
        Errors.Clear();
        Session.Start(dataPath, "http://127.0.0.1:" + Port + "/");
        // The old folders are deleted only after Session.Start, once the last game has quit.
        foreach (string folder in old) Directory.Delete(folder, true);
        return dataPath;
    }

    static readonly List<string> s_folders = new List<string>();

    /// A new data folder, deleted at the next fresh start.
    public static string NewFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "ballsblocks-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        s_folders.Add(path);
        return path;
    }

    /// The start, run until the lobby shows its pages with no popup open and no request waiting.
    public static string StartLobby(string dataPath = null)
    {
        dataPath = Start(dataPath);
        // On a timeout, the message lists the errors logged so far.
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Lobby && LobbyStage.Inst.IsLoadingComplete()
            && PopupManager.Inst.isPopupEmpty && !ProtocolManager.Inst.isWaiting, 30f), string.Join("\n", Errors));
        Run(1f);
        return dataPath;
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    /// A tap that the game takes, then a few frames.
    public static void Tap(string target, params string[] args)
    {
        // A null result means the game took the tap.
        Assert.Null(Session.Tap(target, args));
        Run(0.1f);
    }

    public static int Value(CSVSystemValue.Key key) { return (int)Const.Inst.GetSystemValue(key); }
}

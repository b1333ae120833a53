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

/// Starts the game as the README's start command does, in a fresh data folder, with the
/// game-server stand-in on the port of the game's setting; records the errors the game logs.
public static class TestGame
{
    static GameServer s_server;
    public static readonly List<string> Errors = new List<string>();

    static TestGame()
    {
        Application.logToConsole = false;
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
        };
    }

    /// The test server's port: tests point the game's server setting at it, on this machine.
    public static int Port { get; private set; }

    public static GameServer Server
    {
        get
        {
            if (s_server == null)
            {
                var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                s_server = new GameServer(Port, null);
                s_server.Start();
            }
            return s_server;
        }
    }

    /// A new start in a new data folder (or the given one, for a second start).
    public static string Start(string dataPath = null)
    {
        _ = Server;
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "ballsblocks-test-" + Guid.NewGuid().ToString("N"));
        Errors.Clear();
        Session.Start(dataPath, "http://127.0.0.1:" + Port + "/");
        return dataPath;
    }

    /// The start, run until the lobby shows its pages with no popup open and no request waiting.
    public static string StartLobby(string dataPath = null)
    {
        dataPath = Start(dataPath);
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Lobby && LobbyStage.Inst.IsLoadingComplete()
            && PopupManager.Inst.isPopupEmpty && !ProtocolManager.Inst.isWaiting, 30f), string.Join("\n", Errors));
        Run(1f);
        return dataPath;
    }

    public static void Run(float seconds) { Engine.Run(seconds); }
}

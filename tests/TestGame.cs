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

    public static GameServer Server
    {
        get
        {
            if (s_server == null)
            {
                s_server = new GameServer(ServerPort(), null);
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
        Session.Start(dataPath);
        return dataPath;
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    static int ServerPort()
    {
        string file = Path.Combine(Application.dataPath, "Resources", "Settings", "ServerSettings.txt");
        foreach (string line in File.ReadAllLines(file))
            if (line.StartsWith("Dev=")) return new Uri(line.Substring(4).Trim()).Port;
        throw new InvalidDataException("no Dev server in " + file);
    }
}

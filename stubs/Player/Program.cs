// Stand-in for the Unity player and the touch screen: runs the game with the game-server stand-in
// and reads commands from standard input:
//   wait S                              run S seconds of game time
//   tap Component[.i].Method [args]     the tap of the button wired to that public method
//   touch Component down|drag|up x y    NGUI's OnPress/OnDrag to that component
//   show                                the active labels, sprites, buttons, sounds, effects and popups
//   focus out|in                        the player leaves the app or comes back (focus and pause)
//   quit                                end (so does the end of the input)
using System;
using System.Globalization;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using UnityStandIn;

namespace PlayerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = args.Length > 0 ? args[0] : Application.persistentDataPath;
            Directory.CreateDirectory(dataPath);
            using (var server = new GameServer(ServerPort(), System.IO.Path.Combine(dataPath, "server-store.xml")))
            {
                server.Start();
                Session.Start(dataPath);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0 || words[0].StartsWith("#")) continue;
                    Console.WriteLine("> " + line.Trim());
                    if (words[0] == "quit") break;
                    string error = Run(words);
                    if (error != null) Console.WriteLine("! " + error);
                }
                Engine.Quit();
            }
            return 0;
        }

        /// One command's words, as read from the input (tests run commands so too).
        public static string Run(string[] w)
        {
            try
            {
                switch (w[0])
                {
                    case "wait":
                        if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) return "usage: wait S";
                        Engine.Run(s);
                        return null;
                    case "tap":
                        if (w.Length < 2) return "usage: tap Component.Method [args]";
                        return Session.Tap(w[1], w[2..]);
                    case "touch":
                        if (w.Length != 5) return "usage: touch Component down|drag|up x y";
                        return Session.Touch(w[1], w[2], float.Parse(w[3], CultureInfo.InvariantCulture), float.Parse(w[4], CultureInfo.InvariantCulture));
                    case "show":
                        Console.Write(Session.Show());
                        return null;
                    case "focus":
                        if (w.Length != 2 || (w[1] != "out" && w[1] != "in")) return "usage: focus out|in";
                        Engine.SendApplicationPause(w[1] == "out");
                        Engine.SendApplicationFocus(w[1] == "in");
                        return null;
                }
                return "unknown command: " + w[0];
            }
            catch (Exception e) { return e.Message; }
        }

        /// The port of the server of the game's server setting, which points at this machine.
        static int ServerPort()
        {
            string file = System.IO.Path.Combine(Application.dataPath, "Resources", "Settings", "ServerSettings.txt");
            var settings = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (!line.StartsWith("#") && eq > 0) settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return new Uri(settings[settings["ServerType"]]).Port;
        }
    }
}

// Runs the game as a player would: through the host (as a process, so each run is a fresh start), or in this
// process on one shared scene for the rules.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Host;
using MrRight3D;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Player
    {
        public const string NoServer = "http://127.0.0.1:9";

        /// A new data folder: the prefs file of one player.
        public static string NewData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// Starts the host on that data, types the commands, and returns all it printed.
        public static string Play(string data, params string[] commands)
        {
            return PlayVia(data, null, commands);
        }

        /// The same, with the game's web requests going through the given proxy.
        public static string PlayVia(string data, string proxy, params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            psi.Environment["GAME_DATA_PATH"] = data;
            // Without a promotion server the game's request meets a closed local port and fails at once.
            psi.Environment["HTTP_PROXY"] = psi.Environment["http_proxy"] = proxy ?? NoServer;
            using (Process p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                foreach (string c in commands) p.StandardInput.WriteLine(c);
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(120000), "the host did not finish");
                return output.Result + err.Result;
            }
        }

        /// The part of the output after the given command's echo, up to the next command.
        public static string After(string output, string command, int nth = 1)
        {
            int at = -1;
            for (int i = 0; i < nth; i++) at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
            Assert.True(at >= 0, "no command " + command);
            int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }
    }

    /// One scene for this whole process (the game's singletons are static), on its own data folder.
    public static class Shared
    {
        static Game _game;

        public static Game Game
        {
            get
            {
                if (_game == null)
                {
                    Environment.SetEnvironmentVariable("GAME_DATA_PATH", Player.NewData());
                    Environment.SetEnvironmentVariable("http_proxy", Player.NoServer);
                    _game = Game.Start();
                }
                return _game;
            }
        }

        /// A data folder holding the progress that the given plays made (for a host started on it).
        public static string Seeded(Action<PlayerData> plays)
        {
            var _ = Game;
            string dir = Player.NewData(), was = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
            plays(new PlayerData());
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", was);
            return dir;
        }

        /// A new player (on a new prefs folder) for the scene's GameManager.
        public static PlayerData NewPlayer()
        {
            var _ = Game;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Player.NewData());
            var data = new PlayerData();
            typeof(GameManager).GetField("_playerData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameManager.Instance, data);
            return data;
        }
    }
}

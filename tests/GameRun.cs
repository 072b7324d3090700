// Starts the game as host/ does, on a save folder of its own, and drives it.
using System;
using System.IO;
using Cosmobot.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cosmobot.Tests
{
    public class GameRun
    {
        public readonly string DataPath;
        public Game Game;

        public GameRun(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "cosmobot-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataPath;
            Game = new Game();
        }

        /// Quits and launches again on the same save.
        public void Relaunch()
        {
            Game.Quit();
            Game = new Game();
        }

        public string Screen() { return Game.Screen(); }
    }
}

// Starts the game as host/ does, on a save folder of its own, and drives it as a player would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Cosmobot.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cosmobot.Tests
{
    /// <summary>
    /// Tests share static state (the persistent data path, the engine's scene list, singletons),
    /// which is why the assembly runs them one at a time.
    /// </summary>
    public class GameRun
    {
        public readonly string DataPath;
        public Game Game;

        public GameRun(string dataPath = null)
        {
            // Each run gets a fresh folder unless a path is given, and the same path opens the
            // same save.
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "cosmobot-test-" + Guid.NewGuid().ToString("N"));
            // Set before the game starts so that it reads and writes there.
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

        public Player Player { get { return Object.FindObjectOfType<Player>(); } }
        public PlayerState State { get { return Field<PlayerState>("m_state"); } }
        /// <summary>
        /// A renamed field makes GetField return null and this line throw, and a missing Player
        /// makes it throw as well.
        /// </summary>
        T Field<T>(string name) { return (T)typeof(Player).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player); }

        /// Runs frames until the condition holds; false if it did not within the time.
        public bool WaitFor(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += 1f / Program.FramesPerSecond)
            {
                if (condition()) return true;
                Game.Wait(1f / Program.FramesPerSecond);
            }
            // One last check after the final frame, so a condition met on that frame still counts.
            return condition();
        }

        /// From the splash screen: a tap, then the level the save leads to.
        public void Boot()
        {
            Game.Wait(3);
            Game.Tap();
            Assert.True(WaitFor(() => Player != null && Field<bool>("_isReadyForFirstLaunch"), 8), "no level ready");
        }

        /// The launch pad: a tap to charge, a tap to take off; true once the bot turns round a planet.
        public bool TakeOff()
        {
            Game.Tap();
            Game.Wait(1);
            Game.Tap();
            return WaitFor(() => State == PlayerState.Turning && Player.m_planet != null, 15);
        }

        /// Waits until the bot faces the nearest planet above its own, taps, and waits for the landing there.
        public bool JumpToNextPlanet()
        {
            var from = Player.m_planet;
            var next = Object.FindObjectsOfType<Planet>().Where(p => p != from && p.transform.position.y > from.transform.position.y + 1)
                .OrderBy(p => (p.transform.position - from.transform.position).magnitude).FirstOrDefault();
            if (next == null) return false;
            // A dot of 0.995 is within about 5.7° of the planet's direction.
            if (!WaitFor(() => Vector3.Dot(Player.transform.up, (next.transform.position - Player.transform.position).normalized) > 0.995f, 6)) return false;
            Game.Tap();
            return WaitFor(() => State == PlayerState.Turning && Player.m_planet != from, 6);
        }
    }
}

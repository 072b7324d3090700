/*
 * Checks where the splash-screen tap leads: the tutorial on a fresh save, and the endless run once
 * a launch finds a saved BotCount.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Cosmobot.Tests
{
    public class BootTests
    {
        /// <summary>
        /// Asserts the splash scene and the loading label on the way, so each caller only has to
        /// check which scenes the returned screen text lists.
        /// </summary>
        static string BootAndTap(GameRun run)
        {
            run.Game.Wait(3);
            Assert.Contains("scenes: SplashScreen", run.Screen());
            run.Game.Tap();
            run.Game.Wait(1.5f);
            var loading = run.Screen();
            Assert.Contains("Label: --Loading--", loading);
            run.Game.Wait(2);
            return run.Screen();
        }

        [Fact]
        public void SplashTapLoadsTheTutorialFirstThenTheEndlessRunOnceABotWasCounted()
        {
            var run = new GameRun();
            Assert.Contains("scenes: Tuto, LevelComponent", BootAndTap(run));

            ObscuredPrefs.SetInt("BotCount", 1);
            run.Relaunch();
            Assert.Contains("scenes: Endless, LevelComponent", BootAndTap(run));
        }
    }
}

using Xunit;

namespace Cosmobot.Tests
{
    public class BootTests
    {
        [Fact]
        public void SplashThenTapShowsTheLoadingScreen()
        {
            var run = new GameRun();
            run.Game.Wait(1);
            Assert.Contains("scenes: SplashScreen", run.Screen());
            run.Game.Wait(2);
            run.Game.Tap();
            run.Game.Wait(1.5f);
            var screen = run.Screen();
            Assert.Contains("Label: --Loading--", screen);
            Assert.Contains("Desc: ", screen);
        }
    }
}

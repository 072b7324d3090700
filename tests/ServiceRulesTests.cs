/*
 * Checks three game services, each on a newly started GameRun: translation with filled arguments
 * and a language read from the prefs, a time scale held for a set time and then reset, and an
 * alpha tween on unscaled time that finishes while time is frozen.
 */
using UnityEngine;
using Xunit;

namespace Cosmobot.Tests
{
    // The rules of the game's services that the jobs rest on.
    public class ServiceRulesTests
    {
        [Fact]
        public void TranslationFillsArgumentsInThePickedLanguageAndGivesBackAnUnknownKey()
        {
            // Created only to point the save at a new folder and start the game, so
            // TranslationBase.Instance exists.
            new GameRun();
            Assert.Equal("Out of fuel! 3 asteroids destroyed, 2 left.", TranslationBase.Instance.GetTranslationFor("Kill_Fuel", "3", "2"));
            PlayerPrefs.SetString("Language", "FR");
            Assert.StartsWith("Plus de carburant ! 3", TranslationBase.Instance.GetTranslationFor("Kill_Fuel", "3", "2"));
            // An unknown key comes back unchanged.
            Assert.Equal("NO_SUCH_KEY", TranslationBase.Instance.GetTranslationFor("NO_SUCH_KEY"));
        }

        [Fact]
        public void TimedTimeScaleReturnsToTheDefaultWhenItRunsOut()
        {
            var run = new GameRun();
            TimeManager.instance.SetDefaultTimeScale(1);
            TimeManager.instance.SetTimeScale(0.25f, 0.5f);
            run.Game.Wait(0.25f);
            Assert.Equal(0.25f, Time.timeScale);
            // 0.25 + 0.5 s is past the 0.5 s duration, so the scale is back at the default 1.
            run.Game.Wait(0.5f);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void UnscaledTweenReachesItsEndWhileTheGameIsPaused()
        {
            var run = new GameRun();
            run.Game.Wait(1);
            // A duration of float.MaxValue keeps time frozen for the rest of the test.
            TimeManager.instance.SetTimeScale(0, float.MaxValue);
            var group = new GameObject("Panel").AddComponent<CanvasGroup>();
            TweenAlpha.AddTween(group.gameObject, 0f, 1f, 0.3f).UnscaledTime = true;
            run.Game.Wait(0.5f);
            Assert.Equal(1f, group.alpha);
            // The tween removes itself once it reaches its end value.
            Assert.Null(group.GetComponent<TweenAlpha>());
        }
    }
}

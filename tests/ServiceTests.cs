/*
 * Checks options, music and the save across launches on GameRun instances, mostly by clicking
 * named buttons and reading screen text, prefs and the FMOD RuntimeManager's instance and bus
 * lists. EndlessRun writes prefs into a new save folder and relaunches so the game reads them;
 * Drift then needs a bot on a planet. Several tests reset static state themselves (RuntimeManager
 * lists, audio flags, system language, the StoreStandIn paid list), so other tests do not inherit
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Cosmobot.Tests
{
    // Options, music and the save kept across launches.
    public class ServiceTests
    {
        static bool Playing(string music)
        {
            // Matches an exact music event path, so only a playing instance of that one track
            // counts.
            return RuntimeManager.Instances.Any(r => r.Playing && r.Path == "event:/MUSIC/" + music);
        }

        static Toggle Toggle(string name)
        {
            // Single fails the test when no toggle, or more than one, has the name.
            return Object.FindObjectsOfType<Toggle>().Single(t => t.name == name);
        }

        static GameRun EndlessRun(string key, int value)
        {
            // Constructed first so the pref writes below land in this run's new save folder.
            var run = new GameRun();
            ObscuredPrefs.SetInt("BotCount", 1);
            ObscuredPrefs.SetInt(key, value);
            // The relaunch makes the game read BotCount 1 and the given pref.
            run.Relaunch();
            run.Boot();
            return run;
        }

        static void OpenOptions(GameRun run)
        {
            Assert.True(run.Game.Click("Options"));
            run.Game.Wait(0.5f);
        }

        // Taps while the bot faces sideways, away from the middle: it drifts into space.
        static void Drift(GameRun run)
        {
            var planet = run.Player.m_planet;
            // A planet right of the middle (x > 0) needs up.x below -0.97, facing left and
            // outward; 0.97 is about 14 degrees from horizontal.
            Assert.True(run.WaitFor(() => (planet.transform.position.x > 0 ? -1 : 1) * run.Player.transform.up.x > 0.97f, 6));
            run.Game.Tap();
            Assert.True(run.WaitFor(() => run.State == PlayerState.Dead, 10), "no death");
        }

        [Fact]
        public void MusicAndSoundSwitchesAreKeptAcrossLaunches()
        {
            // Cleared so Playing only sees instances made in this test.
            RuntimeManager.Instances.Clear();
            var run = new GameRun();
            run.Boot();
            Assert.True(Playing("MUS_SplashScreen_01"));
            OpenOptions(run);
            Assert.True(run.Game.Click("Music"));
            Assert.True(run.Game.Click("Sounds"));
            Assert.False(Playing("MUS_SplashScreen_01"));
            // The sound switch works by muting the SD bus.
            Assert.Contains("bus:/SD", RuntimeManager.MutedBuses);

            // The game and FMOD start again: only the save can say that both are off.
            AudioSaveManager.s_musicEnable = AudioSaveManager.s_SoundEnable = true;
            RuntimeManager.MutedBuses.Clear();
            run.Relaunch();
            run.Boot();
            Assert.DoesNotContain(RuntimeManager.Instances, r => r.Playing);
            Assert.Contains("bus:/SD", RuntimeManager.MutedBuses);
            OpenOptions(run);
            // The toggles show the saved state after the relaunch.
            Assert.True(Toggle("Music").isOn && Toggle("Sounds").isOn);

            run.Game.Click("Music");
            run.Game.Click("Sounds");
            Assert.True(Playing("MUS_SplashScreen_01"));
            // Clicking both again brings the music back and unmutes every bus.
            Assert.Empty(RuntimeManager.MutedBuses);
        }

        [Fact]
        public void LanguageChangeReloadsTheSceneInTheOtherLanguage()
        {
            var run = new GameRun();
            run.Boot();
            // Kept to tell the reload apart: a different Player object means the scene was loaded
            // again.
            var before = run.Player;
            OpenOptions(run);
            Assert.True(run.Game.Click("LangFR"));
            run.Game.Wait(0.5f);
            Assert.Contains("Label: --Changement de langue--", run.Screen());
            Assert.True(run.WaitFor(() => run.Player != null && run.Player != before, 3), "no reload");
            // A fresh save, so the reloaded scene is still the tutorial.
            Assert.Contains("scenes: Tuto, LevelComponent", run.Screen());
            run.Game.Wait(2);
            OpenOptions(run);
            var flags = Object.FindObjectsOfType<ChangeLangBtn>();
            Assert.True(flags.Single(f => f.Lang == "FR").CheckMark.activeSelf);
            Assert.False(flags.Single(f => f.Lang == "EN").CheckMark.activeSelf);
            Assert.True(run.Game.Click("OptionsClose"));
            run.Game.Wait(0.5f);
            Assert.True(run.TakeOff());
            Assert.True(run.WaitFor(() => run.Screen().Contains("Tips: Touche l'écran pour sauter vers la planète suivante !"), 10));
        }

        [Fact]
        public void DeletedSaveAfterItsConfirmationGoesBackToTheTutorialWithThePurchasesRestored()
        {
            // Paying is on only for the one purchase, and off again before the rest of the test.
            StoreStandIn.Paying = true;
            var run = new GameRun();
            Purchaser.instance.BuyProductID(Purchaser.s_starterPack);
            StoreStandIn.Paying = false;
            try
            {
                ObscuredPrefs.SetInt("BotCount", 4);
                ObscuredPrefs.SetInt("Gold", 700);
                run.Relaunch();
                run.Boot();
                Assert.Contains("scenes: Endless, LevelComponent", run.Screen());
                OpenOptions(run);
                Assert.True(run.Game.Click("DeleteSave"));
                // Two clicks on DeleteSave must not open the popup yet; the third does.
                Assert.True(run.Game.Click("DeleteSave"));
                Assert.DoesNotContain("PopupMessage", run.Screen());
                var log = new System.Text.StringBuilder();
                var sink = Debug.Sink;
                // Debug output is caught during the third click and the old sink put back even if
                // the click throws.
                Debug.Sink = line => log.AppendLine(line);
                try { Assert.True(run.Game.Click("DeleteSave")); }
                finally { Debug.Sink = sink; }
                Assert.DoesNotContain("Exception", log.ToString());
                Assert.Contains("PopupMessage: Delete your save? All progress will be lost.", run.Screen());
                Assert.True(run.Game.Click("PopupValidate"));
                run.Game.Wait(3);

                Assert.Contains("scenes: Tuto, LevelComponent", run.Screen());
                // The save is gone, and the starter pack's purchases are restored from the
                // purchase record.
                Assert.False(ObscuredPrefs.HasKey("BotCount"));
                Assert.Equal(0, ObscuredPrefs.GetInt("Gold", 0));
                Assert.True(PurchaseSaver.HasStarterPack() && PurchaseSaver.HasAdCleaner() && PurchaseSaver.HasSkin(Purchaser.s_skinLicornobot));
                Assert.True(LocalSaveData.instance.IsNewSkin(Purchaser.s_skinAstrobot));
            }
            finally
            {
                // The store's own record of what was paid outlives the test otherwise.
                var paid = (List<string>)typeof(StoreStandIn).GetField("s_paid", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                paid.Remove(Purchaser.s_starterPack);
            }
        }

        [Fact]
        public void MusicFollowsTheProgressionOfTheRun()
        {
            RuntimeManager.Instances.Clear();
            // A start jump bought: the take-off lands in a later wave.
            var run = EndlessRun("StartJump", 3);
            Assert.True(Playing("MUS_SplashScreen_01"));
            Assert.True(run.TakeOff());
            int wave = Object.FindObjectOfType<LevelControler>().GetCurrentWave();
            Assert.True(wave > 0);
            var music = RuntimeManager.Instances.Single(r => r.Playing && r.Path.StartsWith("event:/MUSIC/"));
            Assert.Equal("event:/MUSIC/MUS_Cosmobot_01", music.Path);
            // The Progression parameter is the wave plus one: wave 2 plays at 3.
            Assert.Equal(wave + 1, music.Parameters["Progression"]);

            Drift(run);
            // Death stops the run's music and starts the game-over track.
            Assert.False(music.Playing);
            Assert.True(Playing("MUS_GameOver_01"));
        }

        [Fact]
        public void GoldUpgradesAndBotCountAreThereAgainAtTheNextLaunch()
        {
            // 2000 gold is enough for one FUEL_TANKER upgrade in the shop.
            var run = EndlessRun("Gold", 2000);
            var stats = run.Player.Charac;
            int level = stats.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER);
            Assert.True(run.Game.Click("Shop"));
            run.Game.Wait(1);
            Assert.True(run.Game.Click("Buy"));
            Assert.True(run.Game.Click("ShopClose"));
            run.Game.Wait(1);
            Assert.Equal(level + 1, stats.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER));
            Assert.True(run.TakeOff());
            Drift(run);
            Assert.True(run.WaitFor(() => run.Screen().Contains("BotCount: bot: 0002"), 8));
            int gold = stats.CurrentGold;
            // Some gold was spent and some earned, so the total is neither 0 nor the full 2000.
            Assert.InRange(gold, 1, 1999);

            // The game is killed, not quit: what comes back was saved at once.
            var next = new GameRun(run.DataPath);
            next.Boot();
            Assert.Contains("BotCounter: 0002", next.Screen());
            Assert.Contains("CoinLabel: " + PlanetTools.GetReadableInt(gold), next.Screen());
            Assert.Equal(gold, next.Player.Charac.CurrentGold);
            Assert.Equal(level + 1, next.Player.Charac.GetUpgradeLevel(UpgradeButtonType.FUEL_TANKER));
        }

        [Fact]
        public void OptionsThatChangeNothingLeaveTheSceneAndTheSaveAlone()
        {
            var run = EndlessRun("Gold", 300);
            var player = run.Player;
            OpenOptions(run);
            // English is already the language, so picking it again must not reload.
            Assert.True(run.Game.Click("LangEN"));
            // Three clicks open the delete popup; Cancel then leaves the save as it was.
            for (int i = 0; i < 3; i++) Assert.True(run.Game.Click("DeleteSave"));
            Assert.True(run.Game.Click("PopupCancel"));
            run.Game.Wait(3);
            Assert.Same(player, run.Player);
            Assert.Equal(1, ObscuredPrefs.GetInt("BotCount", 0));
            Assert.Equal(300, ObscuredPrefs.GetInt("Gold", 0));
            Assert.DoesNotContain("Changing language", run.Screen());
        }

        [Fact]
        public void LanguageFollowsTheDeviceUntilOneIsPicked()
        {
            // The device language is static, so it is set back in finally for the tests after this
            // one.
            Application.systemLanguage = SystemLanguage.French;
            try
            {
                var run = new GameRun();
                run.Game.Wait(3);
                run.Game.Tap();
                run.Game.Wait(1.5f);
                // With no language pref set, the loading label follows the device's French.
                Assert.Contains("Label: --Chargement--", run.Screen());
                PlayerPrefs.SetString("Language", "EN");
                // Once a language is picked in the prefs, it wins over the device language.
                Assert.Equal("Loading", TranslationBase.Instance.GetTranslationFor("UI_LOADING"));
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }
    }
}

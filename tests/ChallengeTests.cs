/*
 * Plays whole launches of the game through GameRun to check challenges, the daily challenge with
 * its leaderboards, notifications and achievements. Most tests write int prefs and boot through
 * Launch, take off, then wait for a screen text, a saved ObscuredPrefs value or an entry in the
 * PlayGamesPlatform or AndroidNotificationCenter records. Each wait has a bound, so a game that
 * never gets there fails the assert instead of hanging. Dispose resets the static game mode and
 * the time-source environment variable around every test, and the last test drives
 * ChallengeManager directly, without a level.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using Unity.Notifications.Android;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Cosmobot.Tests
{
    // Challenges, the daily challenge and its leaderboards, notifications and achievements.
    public class ChallengeTests : IDisposable
    {
        // The game mode is kept by a static singleton: a new launch starts in the normal mode.
        public ChallengeTests() { Dispose(); }

        /// <summary>
        /// Called by the constructor and, as xUnit does for IDisposable test classes, after each
        /// test, so neither the game mode nor a time-source override set by one test reaches the
        /// next.
        /// </summary>
        public void Dispose()
        {
            LocalSaveData.instance.GameMode = LevelState.Normal;
            Environment.SetEnvironmentVariable("COSMOBOT_TIME_SOURCE", null);
        }

        // A saved game with these int prefs, launched to its level.
        static GameRun Launch(params object[] prefs)
        {
            var run = new GameRun();
            // Arguments come in key, value pairs: an odd count sends prefs[i + 1] out of range,
            // and a value that is not a boxed int throws at the cast.
            for (int i = 0; i < prefs.Length; i += 2) ObscuredPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            run.Relaunch();
            run.Boot();
            return run;
        }

        // Waits until the bot faces sideways, away from the planets, and jumps into space.
        static void JumpIntoSpace(GameRun run)
        {
            // A dot product above 0.99 with the world right axis puts the bot's up within about 8
            // degrees of it (acos 0.99); after 8 the wait gives up and the assert fails.
            Assert.True(run.WaitFor(() => run.State == PlayerState.Turning && Vector3.Dot(run.Player.transform.up, Vector3.right) > 0.99f, 8));
            run.Game.Tap();
        }

        static bool Daily() { return Object.FindObjectOfType<LevelControler>().State == LevelState.DailyChallenge; }

        static string Patterns()
        {
            // Names of every PatternInfo in the scene, bottom to top, joined by commas: a
            // fingerprint of the waves laid out, compared across a restart.
            return string.Join(",", Object.FindObjectsOfType<PatternInfo>().OrderBy(p => p.transform.position.y).Select(p => p.name));
        }

        [Fact]
        public void ChallengeAdvancedByARunIsShownThenItsRewardCollected()
        {
            // ChallengeProgress1 at 49 leaves the first challenge one landing short of 50, so the
            // run that follows completes it.
            var run = Launch("BotCount", 2, "StoryProgression", 3, "ChallengeProgress1", 49);
            Assert.True(run.Game.Click("Challenges"));
            Assert.Contains("ChallengeDescription1: Land on 50 planets\nChallengeProgress1: 49/50\nChallengeReward1: +100", run.Screen());
            Assert.True(run.Game.Click("ChallengeClose"));

            Assert.True(run.TakeOff());
            JumpIntoSpace(run);
            Assert.True(run.WaitFor(() => run.Screen().Contains("ChallengeProgress1: 50/50 (+1)"), 10));
            // Gold is read once the challenge shows as complete; the saved Gold must then exceed
            // it by exactly the +100 reward after the next challenge replaces it.
            int gold = run.Player.Charac.CurrentGold;
            Assert.True(run.WaitFor(() => run.Screen().Contains("ChallengeDescription1: Open 2 lootboxes\nChallengeProgress1: 0/2"), 2));
            Assert.Equal(gold + 100, ObscuredPrefs.GetInt("Gold"));
            Assert.Equal(3, ObscuredPrefs.GetInt("ChallengeID1"));
            Assert.True(run.Game.Click("ChallengeClose"));
        }

        [Fact]
        public void DailyChallengeCountsItsCollectiblesAndShowsItsSavedResultOnTheLeaderboards()
        {
            // Cleared first so both leaderboards hold only this run's score, as the count = 1
            // lines expect.
            PlayGamesPlatform.Instance.Scores.Clear();
            var run = Launch("BotCount", 2, "BestWave", 2);
            Assert.True(run.Game.Click("Daily"));
            int total = run.Player.DailyCollectibleTotalCount;
            Assert.True(run.TakeOff());
            // Where the day's collectibles lie depends on the date.
            while (run.Player.DailyCollectibleCount == 0) Assert.True(run.JumpToNextPlanet());
            Assert.Contains("CountText: " + run.Player.DailyCollectibleCount + "/" + total, run.Screen());

            JumpIntoSpace(run);
            Assert.True(run.WaitFor(() => run.Screen().Contains("DailyDeathReason"), 10));
            Assert.True(run.Player.RunInformation.GetRunGold() > 0);
            // The end screen formats the bot's gold with PlanetTools.GetReadableInt, so the same
            // call builds the expected text; the trailing newline keeps a longer number from
            // matching.
            Assert.True(run.WaitFor(() => run.Screen().Contains("DailyTotalGold: " + PlanetTools.GetReadableInt(run.Player.Charac.CurrentGold) + "\n"), 3));
            Assert.Equal(DailyChallengeManager.GetUTC7Date().ToString("yyyyMMdd"), ObscuredPrefs.GetString("DailyDay"));
            int score = ObscuredPrefs.GetInt("DailyScore");
            Assert.True(score > 0);
            Assert.True(run.Game.Click("Leaderboards"));
            Assert.Contains("count = 1\n1 - Player - " + score, run.Screen());
            Assert.True(run.Game.Click("LeaderboardGlobal"));
            Assert.Contains("count = 1\n1 - Player - " + score, run.Screen());
            Assert.True(run.Game.Click("LeaderboardClose"));
        }

        [Fact]
        public void DailyRestartPassesTheTimeCheckAgainIntoTheSameWavesOfTheDay()
        {
            var run = Launch("BotCount", 2, "BestWave", 2);
            Assert.True(run.Game.Click("Daily"));
            Assert.True(run.TakeOff());
            string patterns = Patterns();
            JumpIntoSpace(run);
            Assert.True(run.WaitFor(() => run.Game.Click("RestartDaily"), 12));
            run.Boot();
            Assert.True(Daily());
            Assert.True(run.TakeOff());
            // The same names in the same order after the restart: the daily level is laid out from
            // the same waves again.
            Assert.Equal(patterns, Patterns());
            // The day's ship reached: the won game over counts the collectibles, its count sound stops.
            int sounds = FMODUnity.RuntimeManager.Instances.Count;
            Object.FindObjectOfType<LevelControler>().LandOnShip();
            Assert.True(run.WaitFor(() => Object.FindObjectOfType<GameOverView>().Stars[0].activeSelf, 5));
            run.Game.Wait(2);
            Assert.DoesNotContain(FMODUnity.RuntimeManager.Instances.Skip(sounds), e => e.Path.EndsWith("Count_Lp_01") && e.Playing);
        }

        [Fact]
        public void DailyButtonWaitsForTheSecondWorldAndIsRefusedWhenTheClockIsOffOrUnchecked()
        {
            var run = Launch("BotCount", 2, "BestWave", 1);
            // With BestWave 1 the Daily click reports failure: the button only acts from BestWave
            // 2 on.
            Assert.False(run.Game.Click("Daily"));
            ObscuredPrefs.SetInt("BestWave", 2);
            run.Relaunch();
            run.Boot();

            string source = Path.Combine(run.DataPath, "time.txt");
            Environment.SetEnvironmentVariable("COSMOBOT_TIME_SOURCE", source);
            File.WriteAllText(source, DateTime.UtcNow.AddHours(2).ToString("o"));
            // Two refused cases in turn: the file's time two hours ahead of the real clock, then
            // no file at all; each shows the unavailable popup and leaves the mode unchanged.
            foreach (var clock in new Action[] { () => { }, () => File.Delete(source) })
            {
                clock();
                Assert.True(run.Game.Click("Daily"));
                Assert.Contains("PopupMessage: Daily challenge unavailable", run.Screen());
                Assert.False(Daily());
                Assert.True(run.Game.Click("PopupValidate"));
            }
            File.WriteAllText(source, DateTime.UtcNow.ToString("o"));
            Assert.True(run.Game.Click("Daily"));
            Assert.True(Daily());
        }

        [Fact]
        public void NotificationsArePushedOnPauseAndQuitForWhatWillBeReadyAndCancelledOnReturn()
        {
            AndroidNotificationCenter.Scheduled.Clear();
            var run = Launch("BotCount", 2, "StoryProgression", 1, "BestWave", 1);
            ObscuredPrefs.SetString("lootDaily", DateTime.Now.AddMinutes(-1).ToString());
            run.Game.Command("pause", TextWriter.Null);
            Assert.Empty(AndroidNotificationCenter.Scheduled);
            run.Game.Command("resume", TextWriter.Null);

            // DateTime.ToString with no format drops fractions of a second, so the fire time is
            // compared with DateTime.Parse of this same string, not with the original value.
            string loot = DateTime.Now.AddMinutes(30).ToString();
            ObscuredPrefs.SetString("lootDaily", loot);
            ObscuredPrefs.SetInt("BestWave", 2);
            run.Game.Command("pause", TextWriter.Null);
            var sent = AndroidNotificationCenter.Scheduled;
            Assert.Equal(new[] { "Your free lootbox is ready!", "A new daily challenge is waiting for you!" }, sent.Select(n => n.Text));
            Assert.Equal(DateTime.Parse(loot), sent[0].FireTime);
            // The daily notification is due at the next 07:00 UTC: shifting now back 7 hours,
            // taking its date, then adding a day and 7 hours gives 07:00 the same day for 05:00
            // UTC and 07:00 the next day for 09:00 UTC; 5 seconds of slack cover the time the
            // pause took.
            DateTime nextDay = DateTime.UtcNow.AddHours(-7).Date.AddDays(1).AddHours(7);
            Assert.True(Math.Abs((sent[1].FireTime.ToUniversalTime() - nextDay).TotalSeconds) < 5);

            // Resuming cancels every scheduled notification, and quitting schedules the same two
            // again.
            run.Game.Command("resume", TextWriter.Null);
            Assert.Empty(AndroidNotificationCenter.Scheduled);
            run.Game.Quit();
            Assert.Equal(2, AndroidNotificationCenter.Scheduled.Count);
        }

        [Fact]
        public void FirstPowerUpPickedReportsItsAchievement()
        {
            var got = PlayGamesPlatform.Instance.Achievements;
            got.Clear();
            var run = Launch("BotCount", 2, "PatternFinished", 5);
            run.Game.Tap();
            run.Game.Wait(1);
            run.Game.Tap();
            Assert.True(run.WaitFor(() => got.ContainsKey("ACHIEVEMENT_ID_MAGNETOR"), 8));
            Assert.Equal(new[] { "ACHIEVEMENT_ID_MAGNETOR" }, got.Keys);
        }

        [Fact]
        public void NewWorldReachedAndBotCountReportTheirAchievements()
        {
            var got = PlayGamesPlatform.Instance.Achievements;
            got.Clear();
            var run = Launch("BotCount", 14, "BestWave", 2, "StartJump", 2);
            // A full charge with the start jump upgrade lands the bot in the second world.
            Assert.True(run.TakeOff());
            Assert.Equal(new[] { "CgkIgdv5raUeEAIQAQ" }, got.Keys);
            JumpIntoSpace(run);
            Assert.True(run.WaitFor(() => got.ContainsKey("CgkIgdv5raUeEAIQEw"), 10));
            Assert.Equal(15, ObscuredPrefs.GetInt("BotCount"));
            Assert.False(got.ContainsKey("CgkIgdv5raUeEAIQFA"));
        }

        [Fact]
        public void ChallengeCountsUpToItsGoalAndIsReplacedByTheNextOneNotAlreadyShown()
        {
            // A GameRun is created before any pref is written, but the instance is not used again:
            // the manager below is driven without a level.
            new GameRun();
            ObscuredPrefs.SetInt("ChallengeNext", 13);
            ObscuredPrefs.SetInt("ChallengeProgress1", 48);
            var manager = new ChallengeManager();
            manager.Initialise();
            // Progress starts at 48, and three landings would make 51, yet the assert after
            // take-off expects 50, the goal, in the second slot.
            for (int i = 0; i < 3; i++) manager.OnLand();
            manager.OnTakeOff();
            Assert.Equal(new[] { 0, 50, 0 }, manager.Challenges.Select(c => c.Progress));

            // The next ones in turn are the coin and perfect challenges, still shown: the lootbox one comes.
            Assert.Equal(100, manager.CollectRewards());
            Assert.Equal(new[] { "CHALLENGE_COIN", "CHALLENGE_LOOTBOX", "CHALLENGE_PERFECT" }, manager.Challenges.Select(c => c.Key));
            Assert.Equal(0, manager.CollectRewards());

            // A fresh manager reads the saved state back: the lootbox challenge in the second slot
            // with no progress, and ChallengeNext moved from 13 to 17.
            var again = new ChallengeManager();
            again.Initialise();
            Assert.Equal("CHALLENGE_LOOTBOX", again.Challenges[1].Key);
            Assert.Equal(0, again.Challenges[1].Progress);
            Assert.Equal(17, ObscuredPrefs.GetInt("ChallengeNext"));
        }
    }
}

using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs;
using static PlayerState;
using static UnityEngine.Object;

namespace Cosmobot.Tests
{
    // The run (issue 5): the tutorial, the endless run and what it holds, played on the host's scenes.
    public class RunTests
    {
        static void Ok(bool condition, string message = null) => Assert.True(condition, message);
        static string T(string key) => TranslationBase.Instance.GetTranslationFor(key);
        static bool Shows(GameRun run, string text) => run.Screen().Contains(text);
        static bool Sees(GameRun run, string text, float seconds) => run.WaitFor(() => Shows(run, text), seconds);
        static bool Shown(string name) => UnityStub.Engine.LiveObjects().Any(g => g.name == name && g.activeInHierarchy);
        static bool Is(GameRun run, PlayerState state, float seconds) => run.WaitFor(() => run.Player != null && run.State == state, seconds);

        // A save past the tutorial with no power-up due, plus the given prefs; the level ready on the pad.
        static GameRun Level(GameRun run, params object[] prefs)
        {
            prefs = new object[] { "BotCount", 1, "PatternFinished", 0 }.Concat(prefs).ToArray();
            for (int i = 0; i < prefs.Length; i += 2) SetInt((string)prefs[i], (int)prefs[i + 1]);
            run.Relaunch();
            run.Boot();
            return run;
        }

        // The pad: a tap starts the charge, a tap once the gauge is past `gauge` takes off; true on the first landing.
        static bool TakeOff(GameRun run, float gauge = 0, bool land = true)
        {
            run.Game.Tap();
            Ok(run.WaitFor(() => run.Player.Launcher.GetValue() > gauge, 3));
            run.Game.Tap();
            return !land || Is(run, Turning, 15);
        }

        static void TapToward(GameRun run, Vector3 target)
        {
            Ok(run.WaitFor(() => Vector3.Dot(run.Player.transform.up, (target - run.Player.transform.position).normalized) > 0.998f, 6));
            run.Game.Tap();
        }

        // A jump where nothing (planet, monster, collectible) lies near the way.
        static void JumpIntoSpace(GameRun run)
        {
            var from = run.Player.m_planet.transform.position;
            var things = FindObjectsOfType<Collider2D>().Where(c => c.transform.root != run.Player.transform)
                .Select(c => c.transform.position - from).Where(r => r.magnitude > 3).ToList();
            var dir = Enumerable.Range(0, 36).Select(a => Quaternion.Euler(0, 0, a * 10) * Vector3.up)
                .OrderByDescending(d => things.Where(r => Vector3.Dot(r, d) > 0).Select(r => (r - d * Vector3.Dot(r, d)).magnitude).DefaultIfEmpty(99).Min()).First();
            TapToward(run, from + dir * 50);
            Ok(Is(run, Flying, 1));
        }

        static bool DiedOf(GameRun run, string reason) => Is(run, Dead, 10) && Enumerable.Range(0, 4).Any(i => T(reason + "_00" + i) == run.Player.RunInformation.DeathrReason);

        // Up the wave's planets to the ship, then the tap that starts the hyperjump.
        static bool ToShip(GameRun run)
        {
            for (int i = 0; i < 20 && run.State != OnShip; i++) run.JumpToNextPlanet();
            run.Game.Wait(1.1f);
            run.Game.Tap();
            return Is(run, HyperJump, 5);
        }

        [Fact]
        public void TutorialTeachesTheRunUntilItsBeltEndsIt()
        {
            var run = new GameRun();
            run.Boot();
            TakeOff(run, land: false);
            var tuto = FindObjectOfType<TutoCanvas>();
            string tips = "";
            float fuel = 0;
            // A player: reads each tip (a tap closes it), jumps when facing the next planet, taps while frozen or on the ship.
            for (int i = 0; i < 2000 && run.State != Dead; i++)
            {
                var p = run.Player;
                var up = p.m_planet == null ? null : FindObjectsOfType<Planet>().Where(q => q.transform.position.y > p.m_planet.transform.position.y + 1).OrderBy(q => q.transform.position.y).FirstOrDefault();
                fuel = Mathf.Max(fuel, p.Tanker.CurrentFuelCharge);
                if (tuto.Group.alpha > 0 && tuto.Tips.text != "" && !tips.EndsWith(tuto.Tips.text + "|")) tips += tuto.Tips.text + "|";
                if (tuto.Group.alpha > 0 && Time.timeScale == 0 || run.State == OnShip || run.State == Flying && p.GetComponent<Rigidbody2D>().velocity.magnitude < 0.01f
                    || up != null && run.State == Turning && Vector3.Dot(p.transform.up, (up.transform.position - p.transform.position).normalized) > 0.995f) run.Game.Tap();
                else run.Game.Wait(0.05f);
            }
            Assert.Equal(string.Concat("TUTO_JMP TUTO_PILE TUTO_REACTOR TUTO_ASTEROID".Split().Select(k => T(k) + "|")), tips);
            Assert.Equal(25, fuel);
            Assert.StartsWith("Out of fuel!", run.Player.RunInformation.DeathrReason);
            Ok(!run.Player.RunInformation.CanContinue && GetInt("StoryProgression") == 1);
            Ok(run.WaitFor(() => tuto.Tips.text == T("TUTO_FIN_ASTEROID"), 5));
            run.Game.Wait(0.5f);
            run.Game.Tap();
            Ok(run.WaitFor(() => run.Game.Click("Restart"), 8));
            Ok(Shows(run, "DeathReason: TUTO_UPGRADE") && GetInt("StoryProgression") == 2 && GetInt("BotCount") == 1);
            Ok(Sees(run, "scenes: Endless", 6));
        }

        [Fact]
        public void EndlessRunClimbsThePatternsUntilDriftOrMonster()
        {
            var run = Level(new GameRun());
            Ok(TakeOff(run));
            int patterns = FindObjectsOfType<PatternInfo>().Length;
            float y = run.Player.transform.position.y;
            for (int i = 0; i < 3; i++) Ok(run.JumpToNextPlanet());
            Ok(run.Player.transform.position.y > y + 25 && FindObjectsOfType<PatternInfo>().Length > patterns);
            Assert.Matches("Distance: [1-9][0-9]+ m", run.Screen());
            JumpIntoSpace(run);
            Ok(DiedOf(run, "GO_SPACE"));

            Ok(TakeOff(Level(run)));
            for (int i = 0; i < 16; i++)
            {
                var from = run.Player.m_planet.transform.position;
                var mob = FindObjectsOfType<Pike>().FirstOrDefault(e => e.GetType() == typeof(Pike) && (e.transform.position - from).magnitude < 14 && e.transform.position.y > from.y);
                if (mob != null) { TapToward(run, mob.transform.position); break; }
                Ok(run.JumpToNextPlanet());
            }
            Ok(DiedOf(run, "GO_MOB"));
        }

        [Fact]
        public void CashMachineDoublesCoinsAndTheGoldIsKept()
        {
            var run = Level(new GameRun(), "Cash", 1, "Gold", 40);
            Ok(TakeOff(run) && run.JumpToNextPlanet());
            Ok(GetInt("Cash") == 0 && run.Player.RunInformation.GetRunGold() == 6 && Shows(run, "RunGold: 6"));
            JumpIntoSpace(run);
            Ok(Sees(run, "TotalGold: 46", 15));
            run.Relaunch();
            run.Boot();
            Ok(Shows(run, "CoinLabel: 46"));
        }

        [Fact]
        public void ItemsFromThePadFuelBarrelsAndTheReactorServeTheRun()
        {
            var run = Level(new GameRun(), "Shield", 1, "Drink", 1);
            Ok(TakeOff(run));
            var p = run.Player;
            Ok(p.Shield.gameObject.activeSelf && p.Reactor.ChargeCount() == 2 && GetInt("Shield") + GetInt("Drink") == 0 && p.Tanker.CurrentFuelCharge == 10);
            for (int i = 0; i < 12 && p.Tanker.CurrentFuelCharge == 10; i++) Ok(run.JumpToNextPlanet());
            Assert.Equal(25, p.Tanker.CurrentFuelCharge);
            JumpIntoSpace(run);
            run.Game.Wait(1);
            Ok(p.Bottle.Fill.localScale.y < 1);
            run.Game.Tap();
            Ok(run.State == Grappin && Is(run, Turning, 5));
            Ok(p.Reactor.ChargeCount() == 1 && p.Bottle.Fill.localScale.y == 1);
        }

        [Fact]
        public void EmptyReactorLetsTheBotDriftAndTheShieldSavesOnce()
        {
            var run = Level(new GameRun(), "Shield", 1);
            Ok(TakeOff(run));
            JumpIntoSpace(run);
            run.Game.Tap();
            Ok(Is(run, Turning, 5) && run.Player.Reactor.ChargeCount() == 0);
            JumpIntoSpace(run);
            run.Game.Tap();
            Ok(run.State == Flying && run.WaitFor(() => !run.Player.Shield.gameObject.activeSelf, 5));
            Ok(Is(run, Turning, 5));
            JumpIntoSpace(run);
            Ok(DiedOf(run, "GO_SPACE"));
        }

        // Eclator and Invador have prefabs, but no threshold nor upgrade gives them: only these five come in a run.
        [Fact]
        public void EachUnlockedPowerUpIsPickedUpAndRunsItsCourse()
        {
            var run = new GameRun();
            foreach (var type in new[] { PowerUpType.Magnetor, PowerUpType.Destructor, PowerUpType.Propulsor, PowerUpType.esquivator, PowerUpType.Meteor })
            {
                TakeOff(Level(run, "PatternFinished", 40), land: false);
                Ok(Sees(run, "PowerUpTitle: " + T("PU_TITLE_" + type.ToString().ToUpper()), 15));
                Ok(run.Player.GetPowerType() == type && run.Game.Click("PowerUpOk") && GetInt(type.ToString().ToUpper()) == 1);
                Assert.Contains(FindObjectsOfType<PatternInfo>(), i => i.PowerType == type);
                Ok(run.WaitFor(() => run.Player.GetPowerType() == PowerUpType.None, 12) && run.Player.IsAlive());
            }
        }

        [Fact]
        public void HyperjumpFromTheShipReachesTheNextWorld()
        {
            var run = Level(new GameRun(), "BestWave", 1, "StartJump", 1, "FuelBonus", 1);
            Ok(TakeOff(run, 0.9f));
            float fuel = run.Player.Tanker.CurrentFuelCharge;
            Ok(ToShip(run));
            Ok(run.Player.Tanker.CurrentFuelCharge == fuel + 10 && GetInt("FuelBonus") == 0 && FindObjectOfType<LevelControler>().GetCurrentWave() == 1);
            Ok(run.WaitFor(() => run.Player.Tanker.Safe, 20) && Is(run, Turning, 10));
            Assert.Equal("World02(Clone)", FindObjectOfType<CameraRoot>().CurrentWorld.name);
            Ok(Shows(run, "WorldTitle: " + T("WORLD02")));
        }

        [Fact]
        public void NewWaveOpensItsStoryDialogue()
        {
            var run = Level(new GameRun());
            Ok(TakeOff(run) && ToShip(run));
            Ok(Sees(run, "Dialogue: W0_DIAL_000", 30));
            Ok(run.Game.Click("DialogueNext") && Sees(run, "Dialogue: W0_DIAL_001", 2));
            Ok(run.Game.Click("DialogueNext") && run.WaitFor(() => !Shows(run, "Dialogue:"), 2));
            Assert.Equal(1, GetInt("BestWave"));
        }

        [Fact]
        public void GameOverShowsTheRunRevivesOnceByAdAndRestarts()
        {
            var run = Level(new GameRun());
            Ok(TakeOff(run) && run.JumpToNextPlanet());
            JumpIntoSpace(run);
            Ok(run.WaitFor(() => Shown("Continue"), 15));
            int meters = FindObjectOfType<LevelControler>().GetProgression(), ads = Advertisement.ShowCount;
            foreach (var text in new[] { "BotCount: bot: 0002", "RunGold: 3", "TotalGold: 3", $"Distance: {PlanetTools.GetReadableInt(meters)} m", "DeathReason: " + run.Player.RunInformation.DeathrReason })
                Ok(Shows(run, text), text);
            Advertisement.NextResult = ShowResult.Skipped;
            Ok(run.Game.Click("Continue") && run.State == Dead);
            Advertisement.NextResult = ShowResult.Finished;
            Ok(run.Game.Click("Continue") && run.Player.IsAlive() && Advertisement.ShowCount == ads + 2 && Is(run, Turning, 10));
            JumpIntoSpace(run);
            Ok(run.WaitFor(() => Shown("Continue"), 15) && !run.Game.Click("Continue"));
            Ok(run.Game.Click("Restart") && Is(run, OnStart, 8));
        }

        [Fact]
        public void PauseResumesAndRestartsOnlyOnceConfirmed()
        {
            var run = Level(new GameRun());
            Ok(TakeOff(run));
            Ok(run.Game.Click("Pause") && Time.timeScale == 0 && Shows(run, "BotCountText: bot :0001"));
            Ok(run.Game.Click("Resume"));
            run.Game.Wait(0.5f);
            Assert.Equal(1, Time.timeScale);
            Ok(run.Game.Click("Pause") && run.Game.Click("PauseRestart") && Shows(run, "PopupMessage: " + T("PAUSE_RESTART")));
            Ok(run.Game.Click("PopupCancel"));
            run.Game.Wait(0.5f);
            Ok(run.State == Turning && run.Game.Click("PauseRestart") && run.Game.Click("PopupValidate"));
            Ok(Is(run, OnStart, 8) && Time.timeScale == 1);
        }

        [Fact]
        public void WaveBonusesAndThePatternsTheyDraw()
        {
            new GameRun().Boot();
            LootboxManager.instance.LootboxSpawnPercent = 1;
            var w = new Wave { Difficulties = Enumerable.Repeat(0, 8).ToList(), minFuel = 3, maxFuel = 3, minPup = 2, maxPup = 2 };
            w.Initialise(0);
            var bonus = Enumerable.Range(0, 9).Select(w.GetNextPatternBonus).ToList();
            // Plain first and last patterns (and past the wave); between them 3 fuel, a power-up, a lootbox while one is wanted.
            Ok(bonus[0] == BonusType.NONE && bonus[7] == BonusType.NONE && bonus[8] == BonusType.NONE);
            Assert.Equal(new[] { 1, 3, 1, 1 }, new[] { BonusType.NONE, BonusType.FUEL, BonusType.POWERUP, BonusType.LOOTBOX }.Select(b => bonus.Skip(1).Take(6).Count(x => x == b)));
            LootboxManager.instance.LootboxSpawnPercent = 0;
            Assert.Equal(2, Enumerable.Range(0, 8).Count(i => w.GetNextPatternBonus(i) == BonusType.POWERUP));
            // A bonus draws its own patterns, from the nearest difficulty below when it has none at that one.
            var pm = FindObjectOfType<PatternManager>();
            Assert.Equal("Fuel2 Fuel Gift Lootbox Blocked PowerDestructor".Split(), new[] { pm.GetRandomPattern(2, BonusType.FUEL), pm.GetRandomPattern(1, BonusType.FUEL),
                pm.GetRandomPattern(5, BonusType.POWERUP), pm.GetRandomPattern(0, BonusType.LOOTBOX), pm.GetRandomPattern(2, BonusType.NONE), pm.GetRandomPattern(1, PowerUpType.Destructor) }.Select(i => i.name));
        }
    }
}

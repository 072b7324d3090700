/*
 * Plays whole runs on the shared GameRun, mostly by rewriting the save prefs, relaunching,
 * booting, then tapping, waiting and reading the screen text, the scene objects and the saved
 * prefs. The helpers at the top wrap that one GameRun: Until polls a condition frame by frame, Is
 * waits for a player state, Sees waits for text on screen, and Shown looks for an active live
 * object by name. Level comes first in most tests, since it writes the prefs and puts the level on
 * the pad; Drift, Jump and ToShip then assume the bot sits on a planet.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs;
using static BonusType;
using static PlayerState;
using static UnityEngine.Object;

namespace Cosmobot.Tests;

// The run, played on the host's scenes.
public class RunTests
{
    /// <summary>
    /// Lets a chain of conditions be asserted in one call; the optional message names what failed,
    /// as in the game-over loop below.
    /// </summary>
    static void Ok(bool condition, string message = null) => Assert.True(condition, message);
    /// <summary>
    /// Expectations go through the translation table, so they follow the save's language instead of
    /// fixed text.
    /// </summary>
    static string T(string key) => TranslationBase.Instance.GetTranslationFor(key);
    /// <summary>
    /// xUnit builds a new class instance for each Fact, so each test gets its own GameRun and its
    /// own temporary save folder.
    /// </summary>
    readonly GameRun run = new GameRun();
    Player P => run.Player;
    PlayerState State => run.State;
    void Tap() => run.Game.Tap();
    void Wait(float seconds) => run.Game.Wait(seconds);
    bool Click(string name) => run.Game.Click(name);
    bool Until(System.Func<bool> condition, float seconds) => run.WaitFor(condition, seconds);
    bool Jump() => run.JumpToNextPlanet();
    bool Shows(string text) => run.Screen().Contains(text);
    bool Sees(string text, float seconds) => Until(() => Shows(text), seconds);
    static bool Shown(string name) => UnityStub.Engine.LiveObjects().Any(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// P is checked first because between scenes there may be no Player, and State reads a field
    /// off it.
    /// </summary>
    bool Is(PlayerState state, float seconds) => Until(() => P != null && State == state, seconds);

    // A save past the tutorial, no power-up due, plus the given prefs; the level ready on the pad.
    void Level(params object[] prefs)
    {
        // Pairs are name then value, and the defaults go first so a later pair overrides them:
        // Level("PatternFinished", 40) writes 0, then 40, and the save ends at 40.
        prefs = new object[] { "BotCount", 1, "PatternFinished", 0 }.Concat(prefs).ToArray();
        // An odd-length list would index past the end, and a value that is not a boxed int fails
        // the cast.
        for (int i = 0; i < prefs.Length; i += 2) SetInt((string)prefs[i], (int)prefs[i + 1]);
        // Relaunching after the writes makes the game start on the prefs just set.
        run.Relaunch();
        run.Boot();
    }

    // The pad: a tap starts the charge, a tap past `gauge` takes off; true on the first landing.
    bool TakeOff(float gauge = 0, bool land = true)
    {
        Tap();
        // The second tap waits until the launcher's value passes gauge; with land false the result
        // is true at once, leaving the caller to watch the bot in the air.
        Ok(Until(() => P.Launcher.GetValue() > gauge, 3));
        Tap();
        return !land || Is(Turning, 15);
    }

    /// <summary>
    /// A dot product of the bot's up with the unit direction to the target: 0.998 allows about 3.6
    /// degrees off, the 0.995 used in the tutorial about 5.7.
    /// </summary>
    bool Facing(Vector3 target, float dot = 0.998f) => Vector3.Dot(P.transform.up, (target - P.transform.position).normalized) > dot;

    void TapToward(Vector3 target)
    {
        Ok(Until(() => Facing(target), 6));
        Tap();
    }

    // A jump where nothing (planet, monster, collectible) lies near the way: the bot drifts off.
    void Drift()
    {
        var from = P.m_planet.transform.position;
        // Positions of every collider not on the bot, relative to the current planet; those within
        // 3 units, such as the planet's own, are dropped.
        var near = FindObjectsOfType<Collider2D>().Where(c => c.transform.root != P.transform).Select(c => c.transform.position - from).Where(r => r.magnitude > 3).ToList();
        // Tries 36 headings 10 degrees apart; for each, the nearest perpendicular distance of any
        // collider ahead of it (positive dot), or 99 if none, and ordering by its negative puts
        // the widest clearance first.
        var dir = Enumerable.Range(0, 36).Select(a => Quaternion.Euler(0, 0, a * 10) * Vector3.up)
            .OrderBy(d => -near.Where(r => Vector3.Dot(r, d) > 0).Select(r => Vector3.Cross(r, d).magnitude).DefaultIfEmpty(99).Min()).First();
        // Only the direction counts, so a point 50 units out along the heading is enough to aim
        // at.
        TapToward(from + dir * 50);
        Ok(Is(Flying, 1));
    }

    /// <summary>
    /// The reason must match one of four translated variants: "GO_SPACE" tries GO_SPACE_000 to
    /// GO_SPACE_003.
    /// </summary>
    bool DiedOf(string reason) => Is(Dead, 10) && Enumerable.Range(0, 4).Any(i => T(reason + "_00" + i) == P.RunInformation.DeathrReason);

    // Up the wave's planets to the ship, then the tap that starts the hyperjump.
    bool ToShip()
    {
        // Jump's result is ignored here; a failed jump just costs one of the 20 tries, and the
        // outcome is judged by the hyperjump check.
        for (int i = 0; i < 20 && State != OnShip; i++) Jump();
        Wait(1.1f);
        Tap();
        return Is(HyperJump, 5);
    }

    [Fact]
    public void TutorialTeachesTheRunUntilItsBeltEndsIt()
    {
        // A fresh save folder, with no Level call, so the boot leads into the tutorial.
        run.Boot();
        TakeOff(land: false);
        var tuto = FindObjectOfType<TutoCanvas>();
        var tips = "";
        float fuel = 0;
        // A player: taps to close each tip, when facing the next planet, while frozen, on the ship.
        for (int i = 0; i < 2000 && State != Dead; i++)
        {
            var p = P;
            // The lowest planet more than 1 unit above the current one; null while the bot is not
            // on a planet.
            var up = p.m_planet == null ? null : FindObjectsOfType<Planet>().Where(q => q.transform.position.y > p.m_planet.transform.position.y + 1).OrderBy(q => q.transform.position.y).FirstOrDefault();
            // Keeps the highest fuel charge seen during the run, checked against 25 after death.
            fuel = Mathf.Max(fuel, p.Tanker.CurrentFuelCharge);
            // A tip held over many frames is added once, each followed by "|": "A|" skips a second
            // A and becomes "A|B|" on B.
            if (tuto.Group.alpha > 0 && tuto.Tips.text != "" && !tips.EndsWith(tuto.Tips.text + "|")) tips += tuto.Tips.text + "|";
            // && binds tighter than ||, so the first case is a tip shown while time is frozen; a
            // Flying bot slower than 0.01 also gets a tap, and anything else waits 0.05 s, up to
            // 2000 steps.
            if (tuto.Group.alpha > 0 && Time.timeScale == 0 || State == OnShip || State == Flying && p.GetComponent<Rigidbody2D>().velocity.magnitude < 0.01f
                || up != null && State == Turning && Facing(up.transform.position, 0.995f)) Tap();
            else Wait(0.05f);
        }
        // The four tips in this order, each closed by "|", exactly as the loop built them.
        Assert.Equal(string.Concat("TUTO_JMP TUTO_PILE TUTO_REACTOR TUTO_ASTEROID".Split().Select(k => T(k) + "|")), tips);
        Assert.StartsWith("Out of fuel!", P.RunInformation.DeathrReason);
        Ok(fuel == 25 && !P.RunInformation.CanContinue && GetInt("StoryProgression") == 1);
        Ok(Sees(T("TUTO_FIN_ASTEROID"), 5));
        Wait(0.5f);
        Tap();
        Ok(Until(() => Click("Restart"), 8));
        // Restart is expected to move the story on to 2 while the bot count stays 1.
        Ok(Shows("DeathReason: TUTO_UPGRADE") && GetInt("StoryProgression") == 2 && GetInt("BotCount") == 1);
        Ok(Sees("scenes: Endless", 6));
    }

    [Fact]
    public void EndlessRunClimbsThePatternsUntilDriftOrMonster()
    {
        Level();
        Ok(TakeOff());
        int patterns = FindObjectsOfType<PatternInfo>().Length;
        float y = P.transform.position.y;
        for (int i = 0; i < 3; i++) Ok(Jump());
        // Three jumps climb over 25 units and load more PatternInfo objects than were there at
        // take-off.
        Ok(P.transform.position.y > y + 25 && FindObjectsOfType<PatternInfo>().Length > patterns);
        // At least two digits with a nonzero lead, so 10 m or more.
        Assert.Matches("Distance: [1-9][0-9]+ m", run.Screen());
        Drift();
        Ok(DiedOf("GO_SPACE"));

        Level();
        Ok(TakeOff());
        for (int i = 0; i < 16; i++)
        {
            var from = P.m_planet.transform.position;
            // Exact type Pike, so subclasses do not count, within 14 units and above the planet;
            // up to 16 jumps are tried to find one.
            var mob = FindObjectsOfType<Pike>().FirstOrDefault(e => e.GetType() == typeof(Pike) && (e.transform.position - from).magnitude < 14 && e.transform.position.y > from.y);
            if (mob != null) { TapToward(mob.transform.position); break; }
            Ok(Jump());
        }
        Ok(DiedOf("GO_MOB"));
    }

    [Fact]
    public void CashMachineDoublesCoinsAndTheGoldIsKept()
    {
        Level("Cash", 1, "Gold", 40);
        Ok(TakeOff() && Jump());
        // The Cash pref is spent on the pad and one jump brings 6 run gold.
        Ok(GetInt("Cash") == 0 && P.RunInformation.GetRunGold() == 6 && Shows("RunGold: 6"));
        Drift();
        // The 40 gold saved before the run plus the 6 from it.
        Ok(Sees("TotalGold: 46", 15));
        run.Relaunch();
        run.Boot();
        // After a relaunch the label still shows 46, so the total was written to the save.
        Ok(Shows("CoinLabel: 46"));
    }

    [Fact]
    public void ItemsFromThePadFuelBarrelsAndTheReactorServeTheRun()
    {
        Level("Shield", 1, "Drink", 1);
        Ok(TakeOff());
        var p = P;
        // Both pad items are taken from the prefs (sum 0) and start the run with an active shield,
        // two reactor charges and 10 fuel.
        Ok(p.Shield.gameObject.activeSelf && p.Reactor.ChargeCount() == 2 && GetInt("Shield") + GetInt("Drink") == 0 && p.Tanker.CurrentFuelCharge == 10);
        // Jumps until the fuel charge moves off 10, up to 12 times; a barrel should bring it to
        // 25.
        for (int i = 0; i < 12 && p.Tanker.CurrentFuelCharge == 10; i++) Ok(Jump());
        Assert.Equal(25, p.Tanker.CurrentFuelCharge);
        Drift();
        Wait(1);
        Ok(p.Bottle.Fill.localScale.y < 1);
        Tap();
        // A tap in the drift spends a reactor charge: the bot grapples, lands again, and the
        // bottle refills to 1.
        Ok(State == Grappin && Is(Turning, 5));
        Ok(p.Reactor.ChargeCount() == 1 && p.Bottle.Fill.localScale.y == 1);
    }

    [Fact]
    public void EmptyReactorLetsTheBotDriftAndTheShieldSavesOnce()
    {
        Level("Shield", 1);
        Ok(TakeOff());
        Drift();
        Tap();
        // The first drift is saved by the reactor, which leaves no charge.
        Ok(Is(Turning, 5) && P.Reactor.ChargeCount() == 0);
        Drift();
        Tap();
        // With no charge the tap leaves the bot flying, and the shield is what saves it, going
        // inactive.
        Ok(State == Flying && Until(() => !P.Shield.gameObject.activeSelf, 5));
        Ok(Is(Turning, 5));
        Drift();
        // The third drift has neither reactor nor shield, so the bot is lost.
        Ok(DiedOf("GO_SPACE"));
    }

    // Eclator and Invador have prefabs, but no threshold nor upgrade gives them: only these five come in a run.
    [Fact]
    public void EachUnlockedPowerUpIsPickedUpAndRunsItsCourse()
    {
        foreach (var type in new[] { PowerUpType.Magnetor, PowerUpType.Destructor, PowerUpType.Propulsor, PowerUpType.esquivator, PowerUpType.Meteor })
        {
            // PatternFinished 40 makes a power-up due at once on each fresh launch.
            Level("PatternFinished", 40);
            TakeOff(land: false);
            // "Magnetor" becomes "MAGNETOR", both the title key suffix and the pref the pick-up
            // sets.
            var key = type.ToString().ToUpper();
            Ok(Sees("PowerUpTitle: " + T("PU_TITLE_" + key), 15));
            Ok(P.GetPowerType() == type && Click("PowerUpOk") && GetInt(key) == 1);
            Assert.Contains(FindObjectsOfType<PatternInfo>(), i => i.PowerType == type);
            // The power-up must end within 12 s with the bot still alive.
            Ok(Until(() => P.GetPowerType() == PowerUpType.None, 12) && P.IsAlive());
            // Its end throws ten coins out from the bot.
            Ok(Until(() => FindObjectsOfType<Coin>().Count(c => (c.transform.position - P.transform.position).magnitude < 4.5f) >= 10, 1));
        }
        // Their levels are loaded and saved like the others'.
        Level("ECLATOR", 2, "INVADOR", 1);
        Ok(P.Charac.GetUpgradeLevel(UpgradeButtonType.ECLATOR) == 2 && P.Charac.GetUpgradeLevel(UpgradeButtonType.INVADOR) == 1);
        P.Charac.SetLevel(UpgradeButtonType.ECLATOR, 3);
        // SetLevel alone leaves the pref at 2; SaveStatistics writes the 3.
        P.Charac.SaveStatistics();
        Assert.Equal(3, GetInt("ECLATOR"));
    }

    [Fact]
    public void HyperjumpFromTheShipReachesTheNextWorld()
    {
        Level("BestWave", 1, "StartJump", 1, "FuelBonus", 1);
        // Sound instances already there are skipped, so the check below only sees those made
        // during this run.
        int sounds = FMODUnity.RuntimeManager.Instances.Count;
        Ok(TakeOff(0.9f));
        float fuel = P.Tanker.CurrentFuelCharge;
        Ok(ToShip());
        // The FuelBonus pref is spent on the ship: 10 fuel more and the pref back to 0.
        Ok(P.Tanker.CurrentFuelCharge == fuel + 10 && GetInt("FuelBonus") == 0 && FindObjectOfType<LevelControler>().GetCurrentWave() == 1);
        Ok(Until(() => P.Tanker.Safe, 20) && Is(Turning, 10));
        Assert.Equal("World02(Clone)", FindObjectOfType<CameraRoot>().CurrentWorld.name);
        // No hyperjump flight sound made during this run may still be playing after the landing.
        Assert.DoesNotContain(FMODUnity.RuntimeManager.Instances.Skip(sounds), e => e.Path.EndsWith("HyperFly_01") && e.Playing);
        Ok(Shows("WorldTitle: " + T("WORLD02")));
    }

    [Fact]
    public void NewWaveOpensItsStoryDialogue()
    {
        Level();
        Ok(TakeOff() && ToShip());
        Ok(Sees("Dialogue: W0_DIAL_000", 30));
        Ok(Click("DialogueNext") && Sees("Dialogue: W0_DIAL_001", 2));
        Ok(Click("DialogueNext") && Until(() => !Shows("Dialogue:"), 2));
        Assert.Equal(1, GetInt("BestWave"));
    }

    [Fact]
    public void GameOverShowsTheRunRevivesOnceByAdAndRestarts()
    {
        Level();
        // The gold-multiplier purchase is saved so the game-over screen has its boost feedback to
        // move.
        PurchaseSaver.SavePurchase("com.pelnerix.cosmobot.goldmultiplier");
        var boost = FindObjectOfType<CameraRoot>().GameOverCanvas.multiplierFeedback.Visual.transform;
        Ok(TakeOff() && Jump());
        Drift();
        Ok(Until(() => Shown("Continue"), 15));
        // The ad count before the revives, to check that both tries below showed an ad.
        int meters = FindObjectOfType<LevelControler>().GetProgression(), ads = Advertisement.ShowCount;
        foreach (var text in new[] { "BotCount: bot: 0002", "RunGold: 6", "TotalGold: 6", $"Distance: {PlanetTools.GetReadableInt(meters)} m", "DeathReason: " + P.RunInformation.DeathrReason })
            Ok(Shows(text), text);
        var first = boost.localPosition;
        Advertisement.NextResult = ShowResult.Skipped;
        // A skipped ad leaves the bot dead.
        Ok(Click("Continue") && State == Dead);
        Advertisement.NextResult = ShowResult.Finished;
        // A finished ad revives; ShowCount grows by 2 for the skipped and the finished ad.
        Ok(Click("Continue") && P.IsAlive() && Advertisement.ShowCount == ads + 2 && Is(Turning, 10));
        Drift();
        // The second death still shows Continue, but it cannot be clicked: the revive is offered
        // once.
        Ok(Until(() => Shown("Continue"), 15) && !Click("Continue"));
        Wait(2);
        // Two seconds on, the boost visual is back where it was at the first game over.
        Assert.Equal(first, boost.localPosition);
        Ok(Click("Restart") && Is(OnStart, 8));
    }

    [Fact]
    public void PauseResumesAndRestartsOnlyOnceConfirmed()
    {
        Level("StoryProgression", 3);
        Ok(TakeOff());
        Ok(Click("Pause") && Time.timeScale == 0 && Shows("BotCountText: bot :0001"));
        Ok(Sees("ChallengeReward0: +", 1) && Shows("ChallengeReward2: +"));
        Ok(Click("Resume"));
        Wait(0.5f);
        Assert.Equal(1, Time.timeScale);
        // Restart from the pause asks first; Cancel must leave the run going in the Turning state.
        Ok(Click("Pause") && Click("PauseRestart") && Shows("PopupMessage: " + T("PAUSE_RESTART")));
        Ok(Click("PopupCancel"));
        Wait(0.5f);
        Ok(State == Turning && Click("PauseRestart") && Click("PopupValidate"));
        Ok(Is(OnStart, 8) && Time.timeScale == 1);
    }

    [Fact]
    public void WaveBonusesAndThePatternsTheyDraw()
    {
        run.Boot();
        // With spawn chance 1, a lootbox is placed whenever one is wanted.
        LootboxManager.instance.LootboxSpawnPercent = 1;
        // Eight patterns, exactly 3 fuel and 2 power-up slots, so the counts below are fixed.
        var w = new Wave { Difficulties = Enumerable.Repeat(0, 8).ToList(), minFuel = 3, maxFuel = 3, minPup = 2, maxPup = 2 };
        w.Initialise(0);
        // Index 8 is one past the wave's eight patterns.
        var bonus = Enumerable.Range(0, 9).Select(w.GetNextPatternBonus).ToList();
        // Plain first and last patterns (and past the wave); between them 3 fuel, a power-up and, while one is wanted, a lootbox.
        Ok(bonus[0] == NONE && bonus[7] == NONE && bonus[8] == NONE);
        // 4 + 3 + 1 + 1 = 9 slots: with lootboxes certain, one of the two power-up slots holds the
        // lootbox.
        Assert.Equal(new[] { 4, 3, 1, 1 }, new[] { NONE, FUEL, POWERUP, LOOTBOX }.Select(b => bonus.Count(x => x == b)));
        LootboxManager.instance.LootboxSpawnPercent = 0;
        // At chance 0 both power-up slots are power-ups again.
        Assert.Equal(2, Enumerable.Range(0, 8).Count(i => w.GetNextPatternBonus(i) == POWERUP));
        // A bonus (or a running power-up) draws its own patterns, from a lower difficulty if none at this one.
        var pm = FindObjectOfType<PatternManager>();
        // POWERUP at 5 finds Gift, from a lower difficulty; a running Destructor draws its own
        // pattern.
        Assert.Equal("Fuel2 Fuel Gift PowerDestructor", string.Join(" ", pm.GetRandomPattern(2, FUEL).name, pm.GetRandomPattern(1, FUEL).name,
            pm.GetRandomPattern(5, POWERUP).name, pm.GetRandomPattern(1, PowerUpType.Destructor).name));
        // Fuel patterns only at difficulty 2: a higher one is lowered to it.
        var go = new GameObject("FuelAt2");
        // AddComponent on an inactive object delays Awake, so the manager only sets up once
        // Patterns has been replaced.
        go.SetActive(false);
        var only2 = go.AddComponent<PatternManager>();
        only2.Patterns = pm.Patterns.Where(p => p.name != "Fuel").ToList();
        go.SetActive(true);
        // Only Fuel2 at difficulty 2 is left, so FUEL asked at 3 and at 4 both come down to it;
        // the seeded Random keeps the draw repeatable.
        Ok(only2.GetRandomPattern(3, FUEL).name == "Fuel2" && only2.GetSpecificPattern(4, new System.Random(1), FUEL).name == "Fuel2");
        // The day's wave: no more collectibles than patterns between its first and last.
        var day = new DailyChallengeWave { Difficulties = Enumerable.Range(0, 8).Select(i => new DailyChallengeDifficultyRange()).ToList(), minCollectible = 7 };
        day.Initialise(new System.Random(1), pm);
        // Six is the count of patterns between the first and last of eight, and the 7 asked for
        // does not raise the count.
        Assert.Equal(6 * 3, day.CollectibleCount);
    }
}

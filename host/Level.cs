// The level scenes: "Tuto", "Endless" and "DailyChallenge" (a LevelControler and what the level needs), the additive
// "LevelComponent" (camera rig and the UI of the run) and "RateUS", as the editor's scene files hold them.
using System.Collections.Generic;
using RateUs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

namespace Cosmobot.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Calls BuildAssets before registering any scene, then registers five scene builders by
        /// name. The three level scenes share the Level builder and differ only in the LevelState
        /// they pass.
        /// </summary>
        static void RegisterLevels()
        {
            BuildAssets();
            Engine.RegisterScene("Tuto", () => Level(LevelState.Tuto));
            Engine.RegisterScene("Endless", () => Level(LevelState.Normal));
            Engine.RegisterScene("DailyChallenge", () => Level(LevelState.DailyChallenge));
            Engine.RegisterScene("LevelComponent", LevelComponent);
            Engine.RegisterScene("RateUS", RateUs);
        }

        /// <summary>
        /// Builds one wave in which only the coin value and the difficulty list vary; fuel,
        /// power-up, belt and per-line counts are the same for every wave. The params array is
        /// copied into a new list. Example: NewWave(3, 1, 1, 2, 2, 2, 2) gives CoinValue 3 and
        /// Difficulties [1, 1, 2, 2, 2, 2].
        /// </summary>
        static Wave NewWave(int coinValue, params int[] difficulties)
        {
            return new Wave { Difficulties = new List<int>(difficulties), CoinValue = coinValue, minFuel = 1, maxFuel = 2, minPup = 0, maxPup = 1,
                FuelRemovedPerAsteroid = 2, BeltCount = 6, GoldPerLine = 2, MeteorPerLine = 6 };
        }

        /// <summary>
        /// Builds one level scene in this order: a LevelControler with its PatternManager, spawn
        /// points and waves; the asteroid belts; either the launch pad or the tutorial canvas; a
        /// LootboxManager; and an EventSystem.
        /// </summary>
        static void Level(LevelState state)
        {
            var level = Build.Go("LevelControler").AddComponent<LevelControler>();
            level.State = state;
            // The PatternManager is a child of the controller and is also kept on it; pm is a
            // shorter name for the same component.
            level.Patterns = Build.Go("PatternManager", level.transform).AddComponent<PatternManager>();
            var pm = level.Patterns;
            // A new list holding the same pattern entries, so each scene's PatternManager gets its
            // own list instead of s_patterns itself.
            pm.Patterns = new List<PatternInfo>(s_patterns);
            pm.ShipPattern = s_shipPattern;
            pm.PowerUpPattern = s_powerUpPattern;
            pm.MeteorPattern = s_meteorPattern;
            pm.CreditPattern = s_creditPattern;
            pm.PlanetList = new List<Planet> { s_planet, s_bursting, s_bumper };
            pm.EnemyList = new List<BaseEnemy> { s_pike, s_laser, s_moving, s_propulsorMob, s_slidingPike };
            // The lists reference the static objects, so every level scene built points at the
            // same instances.
            pm.CollectibleList = new List<GameObject> { s_coin, s_gift, s_barrel, s_recharger, s_charge, LootboxPrefab(), s_daily };
            pm.Ship = s_ship;
            level.LaunchPoint = Build.Go("LaunchPoint", level.transform).transform;
            level.FirstSpawn = Build.Go("FirstSpawn", level.transform).transform;
            // FirstSpawn sits one Step above the origin, and the camera spawn sits at y = 4.
            level.FirstSpawn.position = new Vector3(0, Step, 0);
            level.CameraSpawn = Build.Go("CameraSpawn", level.transform).transform;
            level.CameraSpawn.position = new Vector3(0, 4, 0);
            level.PlayerPrefab = s_player;
            // The tutorial patterns are assigned in every state, not only in Tuto.
            level.DebugInfo = s_tutoPattern;
            level.DebugInfo_powerUp = s_tutoPowerPattern;
            // Seven waves with coin values 1 to 7 and a difficulty mix that shifts upward. The
            // first wave holds three 0s, two 1s and one 2, while the sixth and seventh hold six
            // 2s.
            level.Waves = new List<Wave>
            {
                NewWave(1, 0, 0, 0, 1, 1, 2), NewWave(2, 0, 1, 1, 2, 2, 2), NewWave(3, 1, 1, 2, 2, 2, 2), NewWave(4, 1, 2, 2, 2, 2, 2),
                NewWave(5, 1, 2, 2, 2, 2, 2), NewWave(6, 2, 2, 2, 2, 2, 2), NewWave(7, 2, 2, 2, 2, 2, 2),
            };
            // Replaces the daily list before filling it. DailyChallengeWave is dereferenced
            // directly, so it must already be non-null on a new LevelControler.
            level.DailyChallengeWave.Difficulties = new List<DailyChallengeDifficultyRange>();
            // Integer division gives eight ranges that widen slowly. For i = 0..7, MinDifficulty
            // is 0,0,0,1,1,1,2,2 and MaxDifficulty is 0,0,1,1,2,2,3,3; for example, i = 5 gives
            // the range 1 to 2.
            for (int i = 0; i < 8; i++) level.DailyChallengeWave.Difficulties.Add(new DailyChallengeDifficultyRange { MinDifficulty = i / 3, MaxDifficulty = i / 2 });
            level.DailyChallengeWave.minCollectible = 2;
            level.DailyChallengeWave.maxCollectible = 4;
            // The tutorial's belt burns more fuel than the bot can carry yet (an asteroid empties the first tank): the first run ends there.
            if (state == LevelState.Tuto) foreach (var w in level.Waves) { w.FuelRemovedPerAsteroid = 30; w.BeltCount = 8; w.MeteorPerLine = 12; }
            // BeltCount is read after the tutorial override, so the belt manager gets 8 belts in
            // Tuto and 6 otherwise. Running this before the override would give the tutorial 6.
            level.HyperJumpAsteroidManager = AsteroidBelts(level.transform, level.Waves[0].BeltCount);

            // The pad and the tutorial canvas exclude each other: Tuto gets only TutoCanvas, and
            // the other states get only the pad.
            if (state != LevelState.Tuto) LaunchPad();
            if (state == LevelState.Tuto) TutoCanvas();
            var loot = Build.Go("LootboxManager").AddComponent<LootboxManager>();
            loot.Content = Loot();
            // EventSystem derives from UIBehaviour, so Build.Add puts it on an object with a
            // RectTransform.
            Build.Add<EventSystem>("EventSystem");
        }

        /// <summary>
        /// Asks for one forced item and two random items. The eight entries' weights add up to 29
        /// (10+1+4+4+4+3+2+1), so the plain 50-gold entry carries 10 of the 29.
        /// </summary>
        static LootboxLevel Loot()
        {
            // Local helper. Each entry's visual is a blank sprite named from its type, such as
            // "LootGOLD" for both gold entries. Data carries the entry's number: 50 and 500 for
            // the gold entries, 6 for the skin.
            LootboxContent Entry(Lootbox_lootType type, float data, float weight, bool rare = false) =>
                new LootboxContent { Type = type, Data = data, Weight = weight, RareItem = rare, Visual = Build.Sprite("Loot" + type) };
            return new LootboxLevel
            {
                ForcedItemCount = 1,
                RandomITemCount = 2,
                Content = new List<LootboxContent>
                {
                    Entry(Lootbox_lootType.GOLD, 50, 10), Entry(Lootbox_lootType.GOLD, 500, 1, true), Entry(Lootbox_lootType.FUEL, 1, 4),
                    Entry(Lootbox_lootType.DRINK, 1, 4), Entry(Lootbox_lootType.SHIELD, 1, 4), Entry(Lootbox_lootType.CASH_MACHINE, 1, 3),
                    Entry(Lootbox_lootType.EYE, 1, 2, true), Entry(Lootbox_lootType.SKIN, 6, 1, true),
                },
            };
        }

        // The belts of asteroids above the ship, and the safe area past them.
        static HyperJumpAsteroidManager AsteroidBelts(Transform parent, int belts)
        {
            // The manager is created as a child of the given parent, which is the level controller
            // when called from Level.
            var m = Build.Go("HyperJumpAsteroidManager", parent).AddComponent<HyperJumpAsteroidManager>();
            m.AsteroidBySquare = 6;
            m.BG = Build.Go("BG", m.transform);
            Visual(m.BG.transform, "BeltBG");
            var safe = Build.Go("SafeArea", m.transform);
            // The safe area lies past the belts at belts × 8 + 6: 54 for 6 belts and 70 for the
            // tutorial's 8.
            safe.transform.localPosition = new Vector3(0, belts * 8 + 6, 0);
            Circle(safe, 4, true);
            safe.AddComponent<HyperjumpSafeArea>();
            // The meteor is placed at belts × 8 − 4 (44 for 6 belts, 60 for 8), which is always
            // ten units below the safe area.
            HyperjumpMeteorOf(m.transform, belts * 8 - 4);
            // The asteroid is built inside Engine.Asset, as Build.Filler does for prefab fields,
            // so AsteroidPrefab holds an asset rather than an object of this scene.
            m.AsteroidPrefab = Engine.Asset(() =>
            {
                var go = Build.Go("Asteroid");
                var a = go.AddComponent<HyperJumpAsteroid>();
                go.AddComponent<SpriteRenderer>();
                Circle(go, 1.2f, true);
                // The collision component is given the asteroid script that sits on the same
                // object.
                go.AddComponent<HyperjumpAsteroidCollided>().HyperJumpAsteroid = a;
                a.RandomSprites = new List<Sprite> { Build.Sprite("Asteroid0"), Build.Sprite("Asteroid1") };
                a.DestoyedSprite = Build.Sprite("AsteroidDestroyed");
                a.ImpactFX = Fx("AsteroidImpact");
                a.GoldVisual = Build.Go("Gold", go.transform);
                return go;
            });
            return m;
        }

        // A meteor on the way out of the belt: a warning, then a tap timed on its collision point gives fuel and gold.
        static void HyperjumpMeteorOf(Transform parent, float y)
        {
            // Parented to the belt manager, with its height given relative to it.
            var meteor = Build.Go("HyperjumpMeteor", parent).AddComponent<HyperjumpMeteor>();
            meteor.transform.localPosition = new Vector3(0, y, 0);
            // Reward tiers by threshold. The tightest threshold, 1.5, pays 6 fuel and 10 gold; 3
            // pays 3 fuel and 5 gold; 5 pays 1 fuel and 2 gold.
            meteor.SuccesThresolds = new List<MeteorReward>
            {
                new MeteorReward { Treshold = 1.5f, Fuel = 6, Gold = 10 }, new MeteorReward { Treshold = 3, Fuel = 3, Gold = 5 }, new MeteorReward { Treshold = 5, Fuel = 1, Gold = 2 },
            };
            meteor.distanceDivider = 8;
            meteor.CollisionPoint = Build.Go("CollisionPoint", meteor.transform);
            meteor.MeteorVisual = Visual(meteor.transform, "Meteor");
            meteor.targetRoot = Build.Go("Target", meteor.transform);
            // The two target sprites and their transforms are kept in matching order: index 0 is
            // the left one and index 1 the right one.
            meteor.targetSprites = new[] { Visual(meteor.targetRoot.transform, "TargetLeft"), Visual(meteor.targetRoot.transform, "TargetRight") };
            meteor.targetTransforms = new[] { meteor.targetSprites[0].transform, meteor.targetSprites[1].transform };
            meteor.CanvasRoot = Build.Add<Canvas>("MeteorCanvas", meteor.transform).gameObject;
            meteor.SuccesText = Build.Text("MeteorResult", meteor.CanvasRoot.transform);
            var warn = Build.Go("MeteorWarning", meteor.transform);
            // Relative to the meteor, the warning zone sits 20 units below and the entry zone 12
            // below. Going upward, the warning radius-6 circle therefore comes before the radius-4
            // entry circle.
            warn.transform.localPosition = new Vector3(0, -20, 0);
            Circle(warn, 6, true);
            warn.AddComponent<HyperJumpWarning>().MeteorRoot = meteor;
            var enter = Build.Go("MeteorEnter", meteor.transform);
            enter.transform.localPosition = new Vector3(0, -12, 0);
            Circle(enter, 4, true);
            enter.AddComponent<HyperjumpMeteorCollide>().MeteorRoot = meteor;
            // Fill runs last because it only sets fields that are still null. Everything assigned
            // above is kept, and only the meteor's remaining serialized references are created.
            new Build.Filler().Fill(meteor);
        }

        /// <summary>
        /// Builds the pad with its door, hyperjump reactor, punching bag and start UI. Private
        /// fields on the door and reactor are set by name through SetFields.
        /// </summary>
        static void LaunchPad()
        {
            var pad = Build.Go("Pad").AddComponent<PadElements>();
            pad.activateReactor = true;
            pad.GaugesRenderers = new Renderer[] { Visual(pad.transform, "Gauge") };
            var door = Build.Go("PadDoor", pad.transform).AddComponent<PadDoor>();
            // One linear 0→1 curve object serves as both the open and close curves of the door and
            // of the reactor.
            var curve = AnimationCurve.Linear(0, 0, 1, 1);
            var shake = door.gameObject.AddComponent<StackableShakeController>();
            // Name/value pairs for PadDoor's fields. The door halves open to y = +2 and −2, taking
            // 0.4 to open and 0.3 to close.
            SetFields(door, "m_doorTop", Build.Go("DoorTop", door.transform).transform, "m_doorBottom", Build.Go("DoorBottom", door.transform).transform,
                "m_doorTopOpenPos", new Vector3(0, 2, 0), "m_doorBottomOpenPos", new Vector3(0, -2, 0), "m_openCurve", curve, "m_closeCurve", curve,
                "m_openDuration", 0.4f, "m_closeDuration", 0.3f, "m_stackableShakeController", shake);
            pad.PadDoor = door;
            var reactor = Build.Go("PadHyperJumpReactor", pad.transform).AddComponent<PadHyperJumpReactor>();
            var laser = Build.Go("Laser", reactor.transform).AddComponent<LineRenderer>();
            laser.positionCount = 4;
            // positionCount is set to 4 before the four points are passed. The line runs from the
            // origin down 0.5, back to the origin, then up 0.5.
            laser.SetPositions(new[] { Vector3.zero, new Vector3(0, -0.5f, 0), Vector3.zero, new Vector3(0, 0.5f, 0) });
            SetFields(reactor, "topTransform", Build.Go("Top", reactor.transform).transform, "laser", laser, "openCurve", curve, "closeCurve", curve,
                "openDuration", 0.5f, "closeDuration", 0.3f, "stackableShakeController", reactor.gameObject.AddComponent<StackableShakeController>(),
                "m_electricityFX", new[] { Build.Add<ParticleSystem>("Electricity", reactor.transform) }, "m_perfectFX", new[] { Build.Add<ParticleSystem>("Perfect", reactor.transform) });
            pad.PadHyperJumpReactor = reactor;
            var bag = Build.Go("PunchingBag", pad.transform);
            bag.transform.localPosition = new Vector3(0, 3, 0);
            Circle(bag, 0.7f, true);
            var punch = bag.AddComponent<PadPunchingBag>();
            punch.MaxValue = 100;
            punch.PiggyBank = Visual(bag.transform, "PiggyBank");
            punch.Fissure = Visual(bag.transform, "Fissure");
            // BusrtFX is the field's own spelling. Assigning it here keeps Fill's prefab rule for
            // that name from applying.
            punch.BusrtFX = Fx("PiggyBurst");
            punch.HitFX = Fx("PiggyHit");
            Build.Go("PadStartUI", pad.transform).AddComponent<PadStartUI>();
        }

        /// <summary>
        /// Walks the arguments two at a time as field name, then value. GetField without
        /// DeclaredOnly still does not return private fields of base classes, so each name must be
        /// public or declared on the target's own type. An unknown name makes GetField return null
        /// and the call throws. An odd count throws when reading nameValues[i + 1], and a value of
        /// the wrong type makes SetValue throw.
        /// </summary>
        static void SetFields(object target, params object[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
                target.GetType().GetField((string)nameValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                    .SetValue(target, nameValues[i + 1]);
        }

        static void TutoCanvas()
        {
            var canvas = Build.Add<Canvas>("TutoCanvas");
            // The canvas is tagged so it can be found by tag.
            canvas.tag = "TutoCanvas";
            var tuto = canvas.gameObject.AddComponent<TutoCanvas>();
            tuto.Group = canvas.gameObject.AddComponent<CanvasGroup>();
            // With blocksRaycasts off, the tutorial canvas does not take pointer input, so taps
            // reach what lies behind it.
            tuto.Group.blocksRaycasts = false;
            tuto.Tips = Build.Text("Tips", canvas.transform);
        }

        // ---- LevelComponent ----
        static T Ui<T>(string name, Transform parent, Build.Filler filler) where T : MonoBehaviour
        {
            // Each UI root is a Canvas (its object gets a RectTransform) plus a CanvasGroup and
            // the script T.
            var canvas = Build.Add<Canvas>(name, parent);
            canvas.gameObject.AddComponent<CanvasGroup>();
            var c = canvas.gameObject.AddComponent<T>();
            // Registers the script under its exact type. When a later Fill meets an empty field of
            // that type, it receives this instance instead of building a new child.
            filler.Share(c);
            return c;
        }

        static void LevelComponent()
        {
            // One Filler serves the whole scene, so the scripts shared in it are reused by every
            // UI root filled below.
            var filler = new Build.Filler();
            var root = Build.Go("CameraRoot");
            root.tag = "CameraRoot";
            var cam = root.AddComponent<CameraRoot>();
            cam.FollowSpeed = 5;
            cam.mainCamera = Build.Add<Camera>("Main Camera", root.transform);
            cam.mainCamera.tag = "MainCamera";
            // Orthographic view of half-height 15, pulled back to z = −10 so the sprites at z = 0
            // are in front of it.
            cam.mainCamera.orthographicSize = 15;
            cam.mainCamera.transform.localPosition = new Vector3(0, 0, -10);
            cam.uiCamera = Build.Add<Camera>("UI Camera", root.transform);
            var t = root.transform;
            cam.PlayerUI = Ui<PlayerUIRoot>("PlayerUI", t, filler);
            cam.Splash = Ui<SplashCanvas>("Splash", t, filler);
            cam.Options = Ui<OptionUICanvas>("Options", t, filler);
            cam.PauseUI = Ui<PauseUICanvas>("PauseUI", t, filler);
            cam.ShopRoot = Ui<ShopRoot>("Shop", t, filler);
            cam.Skins = Ui<SkinPanel>("Skins", t, filler);
            cam.Dialogue = Ui<DialogueRoot>("Dialogue", t, filler);
            cam.GameOverCanvas = Ui<GameOverView>("GameOver", t, filler);
            // The game-over canvas starts inactive. The final pass still reaches its scripts,
            // because it includes inactive children.
            cam.GameOverCanvas.gameObject.SetActive(false);
            // HyperJumpRoot lives under the main camera, not directly under the root. It is shared
            // so that empty HyperjumpRoot fields elsewhere point to it.
            cam.HyperJumpRoot = Build.Go("HyperJumpRoot", cam.mainCamera.transform).AddComponent<HyperjumpRoot>();
            filler.Share(cam.HyperJumpRoot);

            // Order matters here. PlayerUI, SplashUI and GameOverUI read PauseUI, Options,
            // ShopRoot, Skins and PlayerUI from the CameraRoot, so every Ui<T> above must exist
            // first.
            PlayerUI(cam.PlayerUI, filler);
            ShopUI(cam, filler);
            SkinUI(cam, filler);
            SplashUI(cam, filler);
            var pause = cam.PauseUI;
            pause.Fader = Build.Add<CanvasGroup>("PauseFader", pause.transform);
            pause.Panel = Build.Add<Image>("PausePanel", pause.Fader.transform).gameObject;
            Build.Button("Resume", pause.Panel.transform, pause, "Close");
            Build.Button("PauseRestart", pause.Panel.transform, pause, "Restart");
            // PopupPrefab returns one cached popup asset, so every popup field in every scene
            // shares it.
            pause.PopupPrefab = PopupPrefab();
            pause.ChallengeRoot = ChallengeCards(pause.Panel.transform);
            // Filled after the explicit wiring, so only the pause canvas's still-null fields are
            // built or taken from the shared scripts.
            filler.Fill(pause);
            var options = cam.Options;
            options.Fader = Build.Add<CanvasGroup>("OptionsFader", options.transform);
            options.Panel = Build.Add<Image>("OptionsPanel", options.Fader.transform).gameObject;
            Build.Button("OptionsClose", options.Panel.transform, options, "Close");
            options.FlagRoot = Rect("Flags", options.Panel.transform).gameObject;
            // One flag per language. For "EN", the object is "FlagEN" with Lang "EN", and the
            // object ClickOn returns is renamed "LangEN".
            foreach (var lang in new[] { "EN", "FR" })
            {
                var flag = Rect("Flag" + lang, options.FlagRoot.transform).gameObject.AddComponent<ChangeLangBtn>();
                flag.Lang = lang;
                flag.popupPrefab = PopupPrefab();
                flag.CheckMark = Build.Go("CheckMark", flag.transform);
                ClickOn(flag, flag, "OnClic").name = "Lang" + lang;
            }
            foreach (var type in new[] { AudioButtonType.MUSIC, AudioButtonType.SOUNDS })
            {
                // Toggle is a UI type, so Build.Add gives its object a RectTransform. The audio
                // controller is added beside it and keeps the toggle in its Toggle field.
                var audio = Build.Add<Toggle>(type == AudioButtonType.MUSIC ? "Music" : "Sounds", options.Panel.transform).gameObject.AddComponent<AudioButtonControler>();
                audio.AudioControl = type;
                audio.Toggle = audio.GetComponent<Toggle>();
                // The toggle's value change is wired to the controller's OnClic.
                audio.Toggle.onValueChanged.AddPersistentListener(audio, "OnClic");
            }
            var delete = Rect("DeleteSaveRoot", options.Panel.transform).gameObject.AddComponent<OptionDeleteSaveButton>();
            delete.popupPrefab = PopupPrefab();
            ClickOn(delete, delete, "OnClic").name = "DeleteSave";
            // Filled after the flags, audio toggles and delete button are wired, so those stay as
            // built.
            filler.Fill(options);
            GameOverUI(cam.GameOverCanvas, filler);
            DialogueUI(cam.Dialogue, filler);
            var hj = cam.HyperJumpRoot;
            hj.BG_Front = Visual(hj.transform, "HyperJumpBG");
            // Private fields set by name: a 0.5 margin and one blank sprite each for the hyperjump
            // and the bonus jump.
            SetFields(hj, "m_margin", 0.5f, "m_hyperJumpSprite", Build.Sprite("HyperJump"), "m_bonusJumpSprite", Build.Sprite("BonusJump"));
            // Six materials, one per field, each named after its own field, such as
            // m_bossJumpMaterialOpaque.
            foreach (var name in new[] { "m_hyperJumpMaterialAlpha", "m_hyperJumpMaterialOpaque", "m_bonusJumpMaterialAlpha", "m_bonusJumpMaterialOpaque", "m_bossJumpMaterialAlpha", "m_bossJumpMaterialOpaque" })
                SetFields(hj, name, new Material { name = name });
            Build.Go("SpeedEffect", hj.transform).AddComponent<BGSpeedEffect>().gameObject.AddComponent<SpriteRenderer>();
            Build.Go("BorderLight", hj.transform).AddComponent<BorderSpeedLight>().gameObject.AddComponent<SpriteRenderer>();
            Build.Go("Star", hj.transform).AddComponent<Star>().gameObject.AddComponent<SpriteRenderer>();
            // Final pass over every MonoBehaviour under the root, inactive ones included. Scripts
            // that were filled earlier only have their still-null fields touched. A game script
            // met here for the first time becomes the shared instance of its type.
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) filler.Fill(mb);
        }

        /// <summary>
        /// Wires the run's HUD: the reactor gauge and its blink, gold label, cancel button,
        /// warning, fuel UI, pause button, item-consume popup and lootbox icon. Fill builds the
        /// rest.
        /// </summary>
        static void PlayerUI(PlayerUIRoot ui, Build.Filler filler)
        {
            var reactor = Rect("ReactorUI", ui.transform).gameObject.AddComponent<ReactorUIRoot>();
            ui.ReactorRoot = reactor;
            reactor.ReactorSprite = Build.Add<Image>("ReactorSprite", reactor.transform);
            reactor.BGGauge = Build.Add<Image>("ReactorGauge", reactor.transform);
            // The blinking of an empty reactor: looping tweens that the gauge turns on and off.
            foreach (var blink in new[] { reactor.ReactorSprite.gameObject.AddComponent<TweenColor>(), reactor.BGGauge.gameObject.AddComponent<TweenColor>() })
            {
                // Each tween goes from white to red over 0.5, loops, and stays on its object after
                // finishing instead of being destroyed.
                blink.From = Color.white;
                blink.To = Color.red;
                blink.Duration = 0.5f;
                blink.Loop = true;
                blink.DestroyOnFinish = false;
                blink.UnscaledTime = true;
            }
            // The gauge background is 40 wide and 200 high; the charge gauge is placed inside it.
            reactor.BGGauge.rectTransform.sizeDelta = new Vector2(40, 200);
            // SubGauge is in Build's prefab field list, but because it is assigned here before
            // Fill, Fill leaves it alone and the gauge stays a child in the scene.
            reactor.SubGauge = Rect("ReactorCharge", reactor.BGGauge.transform).gameObject.AddComponent<ReactorGauge>();
            reactor.SubGauge.StepFillReactor = Build.Add<Image>("StepFill", reactor.SubGauge.transform).gameObject;
            reactor.SubGauge.ContinusFillReactor = Build.Add<Image>("ContinuousFill", reactor.SubGauge.transform).gameObject;
            reactor.ReactorFader = reactor.gameObject.AddComponent<CanvasGroup>();
            ui.MoneyLabel = Build.Text("RunGold", ui.transform, "0");
            ui.CancelRoot = Build.Add<CanvasGroup>("CancelRoot", ui.transform).gameObject;
            Build.Button("CancelJump", ui.CancelRoot.transform, ui, "OnCancelJump");
            ui.WarningRoot = Build.Add<CanvasGroup>("Warning", ui.transform).gameObject;
            ui.PerfectParticleSystem = new[] { Build.Add<ParticleSystem>("PerfectFX", ui.transform) };
            var fuel = Rect("FuelUI", ui.transform).gameObject.AddComponent<FuelCollectRoot>();
            fuel.BG = Build.Add<Image>("FuelBG", fuel.transform).rectTransform;
            // The fuel background is 40 wide and 300 high, taller than the reactor gauge.
            fuel.BG.sizeDelta = new Vector2(40, 300);
            ui.FuelCollectRoot = fuel;
            // The pause button sits on the pause canvas, which shows it from the game's start (PauseUICanvas.OnGameStart) through the run.
            var pause = Rect("PauseRoot", CameraRootOf(ui).PauseUI.transform);
            // CameraRootOf works here because Ui<T> made the PlayerUI canvas a direct child of the
            // camera root.
            Build.Button("Pause", pause, CameraRootOf(ui).PauseUI, "Open");
            var consume = ui.ConsumeUi = Rect("ItemConsume", ui.transform).gameObject.AddComponent<ItemConsumeUI>();
            // Scale-in goes from 0 to 1 and scale-out from 1 to 0, both linear. The durations are
            // 0.5 to animate and 1 to wait.
            consume.scaleInCurve = AnimationCurve.Linear(0, 0, 1, 1);
            consume.scaleOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
            consume.duration = 0.5f;
            consume.waitDuration = 1;
            consume.faderAlphaMultiplier = consume.visualAlphaMultiplier = consume.visualScaleMultiplier = 1;
            (ui.Lootbox = Build.Add<Image>("LootboxIcon", ui.transform)).raycastTarget = false;
            filler.Fill(ui);
            // MeterRoot is never assigned in this method. This line depends on the Fill above
            // having built MeterRoot and its text, so it must stay after Fill.
            ui.MeterRoot.MeterTExt.name = "Distance";
        }

        /// <summary>
        /// A bare object with a RectTransform, returned already cast.
        /// </summary>
        static RectTransform Rect(string name, Transform parent) { return (RectTransform)Build.Go(name, parent, typeof(RectTransform)).transform; }

        /// <summary>
        /// Looks only at the direct parent. A component that is nested deeper gets null.
        /// </summary>
        static CameraRoot CameraRootOf(Component c) { return c.transform.parent.GetComponent<CameraRoot>(); }

        static void SplashUI(CameraRoot cam, Build.Filler filler)
        {
            var s = cam.Splash;
            s.Skins = cam.Skins;
            s.ShopButton = Rect("ShopButtonRoot", s.transform).gameObject.AddComponent<ToShopButton>();
            // The button is created under the splash and then moved into its frame. SetParent with
            // false keeps its local layout values.
            s.ShopButton.transform.SetParent(Rect("ShopButtonFrame", s.transform), false);
            // On the splash, the shop button opens the shop through ShopRoot.OpenShop.
            ToShopButtonOf(s.ShopButton, cam, cam.ShopRoot, "OpenShop", "Shop");
            s.DailyBox = Rect("DailyBox", s.transform).gameObject.AddComponent<LootboxDailyRoot>();
            s.DailyBox.Root = Rect("Root", s.DailyBox.transform).gameObject;
            Build.Button("DailyBoxOpen", s.DailyBox.Root.transform, s.DailyBox, "OnClic");
            s.DailyBox.LootPanelPrefab = LootPanelPrefab();
            s.DailyBox.popupPrefab = PopupPrefab();
            s.DailyBox.ShopButton = s.ShopButton;
            // The daily box's start panel is the splash canvas object itself.
            s.DailyBox.StartPanel = s.gameObject;
            s.ChallengeButton = Rect("ChallengesOpen", s.transform).gameObject.AddComponent<ChallengeOpenButton>();
            Build.Button("Challenges", s.ChallengeButton.transform, s.ChallengeButton, "OnClick");
            // The challenges button starts hidden.
            s.ChallengeButton.gameObject.SetActive(false);
            s.DailyBtn = Rect("DailyChallenge", s.transform).gameObject.AddComponent<DailyChallengeUIBtn>();
            s.DailyBtn.Root = Build.Button("Daily", s.DailyBtn.transform, s.DailyBtn, "OnClic").gameObject;
            s.DailyBtn.popupPrefab = PopupPrefab();
            s.InvisibleButton = Build.Button("Invisible", s.transform, s, "InvisibleButtonClick").gameObject;
            s.JumpText = Build.Text("JumpText", s.transform, "Tap to jump").gameObject;
            Build.Button("Options", s.transform, cam.Options, "Open");
            // The challenge panel is built as an asset with its own Filler, so it does not take
            // the scene's shared scripts.
            s.ChallengePanelPrefab = Engine.Asset(ChallengePanelPrefab);
            filler.Fill(s);
            var promo = Rect("Promo", s.transform).gameObject.AddComponent<PromoManager>();
            promo.GiftProduct = "GiftSkin";
            promo.Promotions = new List<Promotion>();
            // Parallel arrays of four products and four keys. Index i gives promotion ID i, sprite
            // "Promo" + i and keys such as "PROMO_STARTERPACK_TITLE" for i = 0.
            string[] products = { Purchaser.s_starterPack, "com.pelnerix.cosmobot.goldmultiplier", "com.pelnerix.cosmobot.turbolootbox", Purchaser.s_adCleaner };
            string[] keys = { "STARTERPACK", "GOLDMULTIPLIER", "TURBOLOOTBOX", "ADCLEANER" };
            for (int i = 0; i < products.Length; i++)
                promo.Promotions.Add(new Promotion { ID = i, Duration = 48, StartDelay = 24, Product = products[i], GoldBonus = 500, Visual = Build.Sprite("Promo" + i),
                    Title = "PROMO_" + keys[i] + "_TITLE", Desc = "PROMO_" + keys[i] + "_DESC" });
            // The order lists promotion IDs 1, 2 and 3.
            promo.PromotionOrder = new List<int> { 1, 2, 3 };
            promo.Popup = Build.Add<Canvas>("PromoPopup", s.transform).gameObject.AddComponent<CosmoPromoPopup>();
            promo.Popup.ShopPanel = cam.ShopRoot;
            promo.Popup.SkinPanel = cam.Skins;
            promo.Popup.Panel = Build.Add<CanvasGroup>("PromoPanel", promo.Popup.transform).gameObject;
            // The buy and close buttons of the promo panel call the popup's OnPopupValidate and
            // OnCancel.
            Build.Button("PromoBuy", promo.Popup.Panel.transform, promo.Popup, "OnPopupValidate");
            Build.Button("PromoClose", promo.Popup.Panel.transform, promo.Popup, "OnCancel");
            promo.PromoButton = Rect("PromoButtonRoot", s.transform).gameObject.AddComponent<CosmoPromoViewButton>();
            promo.PromoButton.popup = promo.Popup;
            ClickOn(promo.PromoButton, promo.PromoButton, "OnClic").name = "PromoOpen";
            filler.Fill(promo);
        }

        /// <summary>
        /// Wires a shop button. Its own object gets an Image and a Button whose click calls
        /// target.method. The splash passes ShopRoot and OpenShop, while the game-over screen
        /// passes the button itself and RestartPlayAction.
        /// </summary>
        static void ToShopButtonOf(ToShopButton b, CameraRoot cam, Object target, string method, string name)
        {
            b.ShopRoot = cam.ShopRoot;
            b.playerUI = cam.PlayerUI;
            b.Pastille = Build.Go("Pastille", b.transform);
            b.BG = Build.Add<Image>("ShopBG", b.transform).gameObject;
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<Button>().onClick.AddPersistentListener(target, method);
            b.name = name;
        }

        /// <summary>
        /// Builds the challenge panel with a fresh Filler, so its empty fields get new children
        /// inside the panel. Called once per Engine.Asset call that is given it.
        /// </summary>
        static ChallengeViewPanel ChallengePanelPrefab()
        {
            var canvas = Build.Add<Canvas>("ChallengePanel");
            canvas.gameObject.AddComponent<CanvasGroup>();
            var panel = canvas.gameObject.AddComponent<ChallengeViewPanel>();
            panel.ChallengeRoot = ChallengeCards(canvas.transform);
            panel.CloseBtn = Build.Button("ChallengeClose", canvas.transform, panel, "Close").gameObject;
            new Build.Filler().Fill(panel);
            return panel;
        }

        // The three challenge cards, as the challenge panel and the pause panel show them.
        static ChallengeUIRoot ChallengeCards(Transform parent)
        {
            // Three cards named with suffixes 0 to 2. Cards keeps them in creation order, so index
            // i is the card named "ChallengeCard" + i.
            var root = Rect("ChallengeRoot", parent).gameObject.AddComponent<ChallengeUIRoot>();
            root.Cards = new List<ChallengeCard>();
            for (int i = 0; i < 3; i++)
            {
                var card = Build.Add<Image>("ChallengeCard" + i, root.transform).gameObject.AddComponent<ChallengeCard>();
                card.Description = Build.Text("ChallengeDescription" + i, card.transform);
                card.Progress = Build.Text("ChallengeProgress" + i, card.transform);
                card.Reward = Build.Text("ChallengeReward" + i, card.transform);
                card.Done = Build.Go("Done", card.transform);
                root.Cards.Add(card);
            }
            return root;
        }

        /// <summary>
        /// Static cache shared by every scene built in this process.
        /// </summary>
        static Popup s_popup;

        static Popup PopupPrefab()
        {
            // A second call returns the first popup, so Engine.Asset runs its builder only once.
            if (s_popup != null) return s_popup;
            return s_popup = Engine.Asset(() =>
            {
                var canvas = Build.Add<Canvas>("Popup");
                var popup = canvas.gameObject.AddComponent<Popup>();
                popup.Panel = Build.Add<CanvasGroup>("PopupPanel", canvas.transform).gameObject;
                popup.MessageLabel = Build.Text("PopupMessage", popup.Panel.transform);
                popup.ValidateButton = Build.Button("PopupValidate", popup.Panel.transform, popup, "OnPopupValidate").gameObject;
                popup.ValidateAddButton = Build.Button("PopupAdValidate", popup.Panel.transform, popup, "OnPopupAdValidate").gameObject;
                popup.ValidateAddButton.AddComponent<CanvasGroup>();
                popup.CancelButton = Build.Button("PopupCancel", popup.Panel.transform, popup, "OnCancel").gameObject;
                // The popup gets its own Filler, so its empty fields are built inside the popup
                // asset.
                new Build.Filler().Fill(popup);
                return popup;
            });
        }

        /// <summary>
        /// Wires two result panels, the normal one and the daily one, plus the leaderboards, the
        /// challenge panel, the skin card and the calendar. Fill builds the rest.
        /// </summary>
        static void GameOverUI(GameOverView g, Build.Filler filler)
        {
            g.PanelRoot = Build.Add<Image>("GameOverPanel", g.transform).gameObject;
            var p = g.PanelRoot.transform;
            g.BotCount = Build.Text("BotCount", p);
            g.coinRunText = Build.Text("RunGold", p);
            g.CoinTotalText = Build.Text("TotalGold", p);
            g.MeterProgression = Build.Text("Distance", p);
            g.BestMeterText = Build.Text("BestDistance", p);
            g.BestFixText = Build.Text("BestLabel", p);
            g.BestRun = Build.Go("BestRun", p);
            g.DeathRoot = Build.Add<CanvasGroup>("DeathRoot", p).gameObject;
            g.DeathReason = Build.Text("DeathReason", g.DeathRoot.transform);
            g.RestartBtn = Build.Button("Restart", p, g, "Restart").gameObject;
            g.AdButton = Build.Button("Continue", p, g, "Continue").gameObject;
            g.ShopButton = Rect("GameOverShopRoot", p).gameObject.AddComponent<ToShopButton>();
            g.ShopButton.transform.SetParent(Rect("GameOverShopFrame", p), false);
            // The game-over canvas is a direct child of the camera root, so the lookup succeeds.
            var cam = CameraRootOf(g);
            ToShopButtonOf(g.ShopButton, cam, g.ShopButton, "RestartPlayAction", "GameOverShop");
            g.ShopButton.OnGameOver = true;
            g.PanelRoot_Daily = Build.Add<Image>("DailyPanel", g.transform).gameObject;
            var d = g.PanelRoot_Daily.transform;
            g.coinRunText_Daily = Build.Text("DailyRunGold", d);
            g.boulonText_Daily = Build.Text("DailyCollected", d);
            g.CoinTotalText_Daily = Build.Text("DailyTotalGold", d);
            g.ProgressGauge = Build.Add<Image>("DailyGauge", d).rectTransform;
            // The daily progress gauge is 300 wide and 30 high.
            g.ProgressGauge.sizeDelta = new Vector2(300, 30);
            g.MidText = Build.Text("DailyMid", d);
            g.FullText = Build.Text("DailyFull", d);
            g.DeathRoot_Daily = Build.Add<CanvasGroup>("DailyDeathRoot", d).gameObject;
            g.DeathReason_Daily = Build.Text("DailyDeathReason", g.DeathRoot_Daily.transform);
            g.RestartBtn_daily = Build.Button("RestartDaily", d, g, "Restart").gameObject;
            g.AdButton_daily = Build.Button("ContinueDaily", d, g, "Continue").gameObject;
            g.SuccesGroup = Build.Add<CanvasGroup>("DailySuccess", d);
            g.Stars = new List<GameObject>();
            for (int i = 0; i < 3; i++) g.Stars.Add(Build.Add<Image>("Star" + i, g.SuccesGroup.transform).gameObject);
            // The daily leaderboards (friends / global): the daily result's button opens them on the friends' one.
            var boards = Build.Add<Canvas>("DailyLeaderboards", g.transform.parent).gameObject.AddComponent<DailyLeaderboardsPanel>();
            boards.Leaderboard = Build.Text("Leaderboard", boards.transform);
            boards.FriendsButton = Build.Button("LeaderboardFriends", boards.transform, boards, "ClicFriends");
            boards.WorldButton = Build.Button("LeaderboardGlobal", boards.transform, boards, "ClicWorld");
            Build.Button("LeaderboardClose", boards.transform, boards, "Close");
            boards.gameObject.SetActive(false);
            // The daily panel's Leaderboards button has two listeners: the first calls
            // SetActive(true) on the boards object, and the second calls ClicFriends.
            Build.Button("Leaderboards", d, boards.gameObject, "SetActive", true).onClick.AddPersistentListener(boards, "ClicFriends");
            // Challenge is assigned before Fill, so Fill's prefab rule for that name is not used.
            g.Challenge = Engine.Asset(ChallengePanelPrefab);
            g.LootPanelPrefab = LootPanelPrefab();
            // The calendar skin's card; the locker over it closes it once the card is revealed.
            g.CardRoot = Rect("CardRoot", g.transform).gameObject;
            // The card is filled by a fresh Filler before the title, skin visual and eye card are
            // added under it.
            g.Card = new Build.Filler().Fill(Card("Card", g.CardRoot.transform));
            g.CardTitle = Build.Text("CardTitle", g.Card.transform);
            g.SkinVisual = Build.Add<Image>("SkinVisual", g.Card.transform);
            g.EyeSkinCard = Build.Add<Image>("EyeSkinCard", g.SkinVisual.transform);
            g.CardLocker = Build.Add<Image>("CardLocker", g.CardRoot.transform);
            // Clicking the locker calls OnCloseCard on the game-over view.
            ClickOn(g.CardLocker, g, "OnCloseCard");
            var calendar = Build.Go("Calendar", d).AddComponent<CalendarController>();
            // The gold bot on the 25th of every month of 2026 and 2027; a day of the current month shows its skin.
            calendar.SkinDates = new List<string>();
            calendar.Skins = new List<Skin>();
            // Twenty-four entries. month / 12 chooses the year offset and month % 12 + 1 the
            // month, so month 13 gives the second year's second month. Both lists grow together
            // and keep the same length.
            for (int month = 0; month < 24; month++)
            {
                calendar.SkinDates.Add(new System.DateTime(2026 + month / 12, month % 12 + 1, 25).ToString("yyyy-MM-dd"));
                calendar.Skins.Add(s_skins[7]);
            }
            calendar.SkinPreview = Build.Add<Image>("SkinPreview", calendar.transform);
            // Creates one item per day of the month that GetUTC7Date returns, 28 to 31 items named
            // "Day1" to "DayN". Each is labelled with its number and wired to OnDateItemClick.
            var today = DailyChallengeManager.GetUTC7Date();
            for (int day = 1; day <= System.DateTime.DaysInMonth(today.Year, today.Month); day++)
            {
                var item = Rect("Day" + day, calendar.transform).gameObject.AddComponent<CalendarDateItem>();
                item.LabelText = Build.Text("DayNumber", item.transform, day.ToString());
                ClickOn(item, item, "OnDateItemClick");
            }
            g.Calendar = calendar;
            // Filled last, so every field assigned above is kept.
            filler.Fill(g);
        }

        static void DialogueUI(DialogueRoot d, Build.Filler filler)
        {
            // Eight entries, each set to 2.
            d.m_dialogueCountPerWave = new List<int> { 2, 2, 2, 2, 2, 2, 2, 2 };
            // The Canvas that Ui<T> created on the same object.
            d.Canvas = d.GetComponent<Canvas>();
            d.Root = Build.Go("DialogueRoot", d.transform);
            d.Fader = Build.Add<Image>("DialogueFader", d.Root.transform);
            d.Panel = Build.Add<CanvasGroup>("DialoguePanel", d.Root.transform).gameObject;
            d.Dialogue = Build.Text("Dialogue", d.Panel.transform);
            d.ButtonObj = Build.Button("DialogueNext", d.Panel.transform, d, "OnPassDialogue").gameObject;
            filler.Fill(d);
        }

        // ---- RateUS ----
        static void RateUs()
        {
            // A standalone prompt canvas with a message and two buttons, calling Rate and Later.
            // No Filler runs here, so fields that are not assigned stay empty.
            var canvas = Build.Add<Canvas>("RateUS");
            var prompt = canvas.gameObject.AddComponent<RateUsPrompt>();
            Build.Text("RateMessage", canvas.transform, "Do you like Cosmobot? Rate it!");
            Build.Button("RateYes", canvas.transform, prompt, "Rate");
            Build.Button("RateLater", canvas.transform, prompt, "Later");
        }
    }
}

// The prefabs and assets of the levels, made in code as the editor's prefab files hold them: the player, the
// gamebricks of the patterns (planets, collectibles, enemies, power-ups), the patterns, the worlds, the skins.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

namespace Cosmobot.Host
{
    public static partial class Scenes
    {
        // Distances: planets are 4 units wide (world radius 2) and stand 10 units apart up the patterns.
        const float PlanetScale = 4f, Step = 10f;

        /// <summary>
        /// The stats asset built by Stats; the player prefab points to this same instance through
        /// Charac.
        /// </summary>
        static PlayerStatistique s_stats;
        /// <summary>
        /// These static fields hold the prefabs made by BuildAssets and its helpers, for use by the
        /// pattern and level code.
        /// </summary>
        static Player s_player;
        static Planet s_planet, s_bursting, s_bumper;
        static Ship s_ship;
        static GameObject s_coin, s_gift, s_barrel, s_recharger, s_charge, s_daily;
        static BaseEnemy s_pike, s_laser, s_moving, s_propulsorMob, s_slidingPike;
        /// <summary>
        /// The regular patterns, filled by Patterns: ten fixed ones followed by seven power-up
        /// columns.
        /// </summary>
        static List<PatternInfo> s_patterns;
        /// <summary>
        /// Special patterns kept outside s_patterns: ship, power-up entry, mega meteor, credits and
        /// the two tutorials.
        /// </summary>
        static PatternInfo s_shipPattern, s_powerUpPattern, s_meteorPattern, s_creditPattern, s_tutoPattern, s_tutoPowerPattern;
        /// <summary>
        /// The skins in ID order; the player prefab and the skin list UI both read this list.
        /// </summary>
        static List<Skin> s_skins;

        /// <summary>
        /// Creates an object through Build.Go and places it at local (x, y, 0).
        /// </summary>
        static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = Build.Go(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Adds a circle collider with the given local radius. The world size follows the object's
        /// scale, so 0.5 on a planet scaled by 4 gives a radius of 2.
        /// </summary>
        static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
        {
            var c = go.AddComponent<CircleCollider2D>();
            c.radius = radius;
            c.isTrigger = trigger;
            return c;
        }

        /// <summary>
        /// Adds a SpriteRenderer whose sprite is looked up by the same name as the object, so
        /// "Body", "Eyes" and "Glow" each get their own sprite, and the default gets "Visual".
        /// </summary>
        static SpriteRenderer Visual(Transform parent, string name = "Visual")
        {
            var s = Build.Add<SpriteRenderer>(name, parent);
            s.sprite = Build.Sprite(name);
            return s;
        }

        /// A feedback prefab: a particle effect that goes away after a while.
        static GameObject Fx(string name)
        {
            // The object carries both a ParticleSystem and a ParticleController.
            var go = Go(name);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleController>();
            return go;
        }

        /// <summary>
        /// Reads dataCost as (data, cost) pairs, one pair per level. For example, REACTOR with 1,
        /// 0, 2, 300, 3, 900, 4, 2500 gives four levels: 1 at cost 0, 2 at 300, 3 at 900 and 4 at
        /// 2500. A trailing odd value is dropped by the i + 1 test, and each cost is truncated to
        /// an int. Every level gets the same type and LockLevelZero flag.
        /// </summary>
        static List<UpgradeInfo> Levels(UpgradeButtonType type, bool lockZero, params float[] dataCost)
        {
            var list = new List<UpgradeInfo>();
            for (int i = 0; i + 1 < dataCost.Length; i += 2)
                list.Add(new UpgradeInfo { Type = type, data = dataCost[i], Cost = (int)dataCost[i + 1], LockLevelZero = lockZero });
            return list;
        }

        /// <summary>
        /// Clears the popup and lootbox-window caches, then builds every level asset in one
        /// Engine.Asset call and registers it in Resources under a path. Stats and skins are built
        /// before the player because PlayerPrefab reads s_stats and s_skins.
        /// </summary>
        static void BuildAssets()
        {
            s_popup = null;
            s_lootPanel = null;
            // The lambda returns 0; its result is not used here.
            Engine.Asset(() =>
            {
                s_stats = Stats();
                s_skins = new List<Skin>();
                // Eight product names give eight skins. The array index becomes both the skin ID
                // and its resource path number.
                string[] products = { "", Purchaser.s_skinAstrobot, Purchaser.s_skinLicornobot, Purchaser.s_skinXelobot, Purchaser.s_skinIopBot, Purchaser.s_noxineBot, "LootSkin006", "CalendarSkin001" };
                for (int i = 0; i < products.Length; i++)
                {
                    var skin = SkinPrefab(i, products[i]);
                    s_skins.Add(skin);
                    // The path pads the ID to three digits, so i = 7 registers "Skin/Skin007".
                    Resources.Register("Skin/Skin" + i.ToString("D3"), skin.gameObject);
                }
                s_player = PlayerPrefab();
                Gamebricks();
                Patterns();
                // Worlds 1 to 7 are registered as "World/World01" to "World/World07". Worlds 98
                // and 99 follow, with no extra padding needed.
                for (int i = 1; i <= 7; i++) Resources.Register("World/World" + i.ToString("D2"), WorldPrefab(i).gameObject);
                Resources.Register("World/World98", WorldPrefab(98).gameObject);
                Resources.Register("World/World99", WorldPrefab(99).gameObject);
                var deadbot = Go("Deadbot").AddComponent<Deadbot>();
                deadbot.Visual = Visual(deadbot.transform);
                Resources.Register("LocalData/Deadbot", deadbot.gameObject);
                var pum = Go("PowerUpManager").AddComponent<PowerUpManager>();
                // Each threshold pairs a level with a power-up type, listed in ascending level
                // order from 0 to 32 in steps of 8.
                pum.Thresolds = new List<PowerupThreshold>
                {
                    new PowerupThreshold { level = 0, type = PowerUpType.Magnetor }, new PowerupThreshold { level = 8, type = PowerUpType.Destructor },
                    new PowerupThreshold { level = 16, type = PowerUpType.Propulsor }, new PowerupThreshold { level = 24, type = PowerUpType.esquivator },
                    new PowerupThreshold { level = 32, type = PowerUpType.Meteor },
                };
                Resources.Register("PUP/PowerUpManager", pum.gameObject);
                // Every PowerUpType value gets a sprite named "Powerup" plus the value, registered
                // under "Textures/Powerup/" plus the value. For example, Magnetor gives the sprite
                // "PowerupMagnetor" at "Textures/Powerup/Magnetor".
                foreach (PowerUpType t in Enum.GetValues(typeof(PowerUpType)))
                    Resources.Register("Textures/Powerup/" + t, Build.Sprite("Powerup" + t));
                return 0;
            });
        }

        // The upgrade tables: data and cost of each level.
        static PlayerStatistique Stats()
        {
            // The asset is created at runtime and named. Each table comes from Levels in (data,
            // cost) pairs.
            var s = ScriptableObject.CreateInstance<PlayerStatistique>();
            s.name = "PlayerStatistique";
            // Atelier tables such as this one start with a level whose cost is 0.
            s.ReactorPerLevel = Levels(UpgradeButtonType.REACTOR, false, 1, 0, 2, 300, 3, 900, 4, 2500);
            s.ReactorAmpliPerLevel = Levels(UpgradeButtonType.REACTOR_AMPLI, false, 1, 0, 1.5f, 500, 2, 1500);
            s.BottlePerLevel = Levels(UpgradeButtonType.BOTTLE, false, 3, 0, 4, 200, 5, 600, 6, 1500);
            // Power-up tables pass true for LockLevelZero and start at data 0 with cost 0.
            // Magnetor, for example, has four levels: 0/0, 6/500, 8/1500 and 10/3000.
            s.MagnetorPerLevel = Levels(UpgradeButtonType.MAGNETOR, true, 0, 0, 6, 500, 8, 1500, 10, 3000);
            s.EclatorPerLevel = Levels(UpgradeButtonType.ECLATOR, true, 0, 0, 6, 500, 8, 1500);
            s.DestructorPerLevel = Levels(UpgradeButtonType.DESTRUCTOR, true, 0, 0, 6, 500, 8, 1500, 10, 3000);
            s.PropulsorPerLevel = Levels(UpgradeButtonType.PROPULSOR, true, 0, 0, 6, 500, 8, 1500, 10, 3000);
            s.MeteorPerLevel = Levels(UpgradeButtonType.METEOR, true, 0, 0, 6, 500, 8, 1500, 10, 3000);
            s.EsquivPerLevel = Levels(UpgradeButtonType.ESQUIVATOR, true, 0, 0, 6, 500, 8, 1500, 10, 3000);
            s.InvadorPerLevel = Levels(UpgradeButtonType.INVADOR, true, 0, 0, 6, 500, 8, 1500);
            // Bonus tables start with a nonzero cost; cash, for example, has 2 at 300, 3 at 900
            // and 4 at 2000.
            s.CashMachinMulPerLevel = Levels(UpgradeButtonType.BONUS_CASH, false, 2, 300, 3, 900, 4, 2000);
            s.EnergyDrinkPerLevel = Levels(UpgradeButtonType.BONUS_DRINK, false, 1, 200, 2, 600, 3, 1500);
            s.ShieldPerLevel = Levels(UpgradeButtonType.BONUS_SHIELD, false, 4, 250, 6, 750, 8, 1800);
            s.FuelBoostPerLevel = Levels(UpgradeButtonType.BONUS_FUEL, false, 10, 200, 20, 600, 30, 1500);
            s.RevivePerLevel = Levels(UpgradeButtonType.BONUS_REVIVE, false, 1, 400, 2, 1200);
            s.FuelTankerPerLevel = Levels(UpgradeButtonType.FUEL_TANKER, false, 30, 0, 45, 100, 60, 400, 80, 1000);
            s.FuelStarterPerLevel = Levels(UpgradeButtonType.FUEL_START, false, 10, 0, 20, 300, 30, 900);
            s.FuelAmplificatorPerLevel = Levels(UpgradeButtonType.FUEL_AMPLI, false, 1, 0, 1.25f, 400, 1.5f, 1200);
            s.StartJumpPerLevel = Levels(UpgradeButtonType.STARTJUMP, false, 0, 0, 0.5f, 150, 1.5f, 600, 2.5f, 1500);
            s.PunchingPerLevel = Levels(UpgradeButtonType.PUNCHING_LEVEL, false, 10, 0, 20, 300, 40, 900);
            return s;
        }

        /// <summary>
        /// Sprite names use the ID without padding while the object name pads it. ID 2 gives the
        /// object "Skin002" with sprites "Idle2_0", "Idle2_1", "Fly2_0", "Fly2_1" and "Death2".
        /// </summary>
        static Skin SkinPrefab(int id, string product)
        {
            var skin = Go("Skin" + id.ToString("D3")).AddComponent<Skin>();
            skin.ID = id;
            skin.ProductName = product;
            skin.IdlePSprite = new[] { Build.Sprite("Idle" + id + "_0"), Build.Sprite("Idle" + id + "_1") };
            skin.FlySprite = new[] { Build.Sprite("Fly" + id + "_0"), Build.Sprite("Fly" + id + "_1") };
            skin.DeathSprite = Build.Sprite("Death" + id);
            // The red channel grows by 0.1 per ID, from 0.2 for skin 0 to 0.9 for skin 7.
            skin.EyeColor = new Color(0.2f + 0.1f * id, 0.9f, 1f, 1f);
            skin.GlowColor = Color.white;
            skin.TrailGradient = new Gradient();
            return skin;
        }

        static Player PlayerPrefab()
        {
            var go = Go("Player");
            go.tag = "Player";
            var body = go.AddComponent<Rigidbody2D>();
            // With zero gravity and a kinematic body, Unity's 2D physics neither pulls nor pushes
            // the player; its motion comes from code.
            body.gravityScale = 0;
            body.bodyType = RigidbodyType2D.Kinematic;
            // A solid circle of radius 0.5. The feet placed at y -0.5 further down sit on its
            // lower edge.
            var collider = Circle(go, 0.5f, false);
            var animator = go.AddComponent<Animator>();
            // The take-off clip (from the launch pad) fires ConsumeItems once the bot leaves the pad.
            animator.AddEvent("IsJumping", 0.1f, "ConsumeItems", true);
            var p = go.AddComponent<Player>();
            p.Charac = s_stats;
            p.Collider = collider;
            p.VisualRoot = Go("VisualRoot", go.transform).transform;
            p.Renderer = Visual(p.VisualRoot, "Body");
            p.EyesRenderer = Visual(p.VisualRoot, "Eyes");
            p.VisualShadow = Go("Shadow", p.VisualRoot);
            p.Visor = Go("Visor", p.VisualRoot);
            // 90 times PlanetScale gives an initial speed of 360.
            p.initial_speed = 90 * PlanetScale;
            p.OrbitOffset = -0.1f;
            p.InitialDrag = 0.3f;
            p.NoGravityDuration = 0.15f;
            p.SpeedDragCancel = 10;
            p.force_jump = 22;
            p.force_hyperjump = 45;
            p.Reactor.ReactorForce = 25;
            p.Launcher.ChargeSpeed = 0.5f;

            // The default magnetor is a kinematic child with a trigger of radius 2.5. It is marked
            // infinite and is typed as the Magnetor power-up.
            var magnet = Go("Magnetor", go.transform);
            magnet.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Circle(magnet, 2.5f, true);
            p.DefaultMagnetor = magnet.AddComponent<Magnetor>();
            p.DefaultMagnetor.PowerType = PowerUpType.Magnetor;
            p.DefaultMagnetor.IsInfinit = true;
            p.DefaultMagnetor.EndPowerUp = Fx("MagnetorEnd");

            p.Bottle = Go("Bottle", p.VisualRoot).AddComponent<OxygenBottle>();
            p.Bottle.Fill = Go("Fill", p.Bottle.transform).transform;
            p.Shield = Go("Shield", go.transform).AddComponent<JumperShield>();
            Visual(p.Shield.transform);
            p.Eyes = Go("EyeRoot", p.VisualRoot).AddComponent<EyeRoot>();
            // The four eye sprites are listed in this order, so their indices are fixed by it.
            p.Eyes.Eyes = new List<Sprite> { Build.Sprite("Eye000"), Build.Sprite("Eye001"), Build.Sprite("Eye002"), Build.Sprite("EyeRandom") };
            p.Eyes.Renderer = p.EyesRenderer;
            p.PlayerTrail = Go("Trail", go.transform).AddComponent<PlayerTrail>();
            p.PlayerTrail.Trail = p.PlayerTrail.gameObject.AddComponent<TrailRenderer>();
            p.PlayerTrail.Glow = Visual(p.PlayerTrail.transform, "Glow");
            // The feet point sits at local (0, -0.5), matching the body collider's radius.
            p.FeetPosition = Go("Feet", go.transform, 0, -0.5f).transform;
            p.HitFeedbacks = new[] { Fx("LandFeedback") };
            p.Death_Particle = Fx("DeathParticle");
            p.Tanker.BatteryPrefab = Go("Battery");
            p.Tanker.BatteryPrefab.AddComponent<CollectibleFollower>();
            Circle(p.Tanker.BatteryPrefab, 0.5f, true);
            Visual(p.Tanker.BatteryPrefab.transform);
            p.Tanker.DrinkPrefab = Fx("FuelDrink");
            p.CashMachine.VisualPrefab = Fx("CashMachine");
            var reactorTarget = Go("ReactorTarget");
            reactorTarget.AddComponent<ReactorTarget>();
            Visual(reactorTarget.transform);
            p.reactorTarget = reactorTarget;
            // A child that the player detaches at Start and copies for the planets around.
            var pastille = Go("ReactorPastille", go.transform).AddComponent<ReactorUIPastille>();
            Visual(pastille.transform);
            p.m_miniReactorUI = pastille;
            p.WorldUIPrefab = WorldEnterPrefab();
            p.SkinName = new List<string>();
            // Product names are copied in s_skins order, so SkinName[i] belongs to the skin with
            // ID i.
            foreach (var skin in s_skins) p.SkinName.Add(skin.ProductName);
            // These four feedbacks are set by reflection. If a field in Player is renamed,
            // GetField returns null and the SetValue call throws.
            foreach (var name in new[] { "JumpFeedback", "HyperJumpFeedback", "HyperLandFeedback", "PowerUpBurstFX" })
                typeof(Player).GetField(name).SetValue(p, Fx(name));
            p.PerfectFeedback = Go("PerfectFeedback", go.transform).AddComponent<CoinPerfectFeedback>();
            p.PerfectFeedback.FeedbackPrefab = Fx("PerfectCoins");
            return p;
        }

        // The banner shown when the bot lands on a new world.
        static GameObject WorldEnterPrefab()
        {
            // Builds a canvas with a root image and a title. DestroyTarget is the canvas itself,
            // so destroying it removes the whole banner.
            var canvas = Build.Add<Canvas>("WorldEnterCanvas");
            var root = Build.Add<Image>("WorldEnter", canvas.transform).gameObject.AddComponent<WorldEnterRoot>();
            root.canvas = canvas;
            root.Title = Build.Text("WorldTitle", root.transform);
            root.DestroyTarget = canvas.gameObject;
            return canvas.gameObject;
        }

        /// <summary>
        /// Builds a planet scaled by PlanetScale with a solid circle of local radius 0.5, which is
        /// 2 in world units. It gets a Gravity-tagged child whose trigger radius is 1.1, which is
        /// 4.4 in world units under the parent's scale. The result is typed as Planet, so callers
        /// cast back to T when they need its own fields.
        /// </summary>
        static Planet PlanetPrefab<T>(string name, PlanetType style, string tag) where T : Planet
        {
            var go = Go(name);
            go.tag = tag;
            go.transform.localScale = Vector3.one * PlanetScale;
            Circle(go, 0.5f, false);
            Visual(go.transform);
            var p = go.AddComponent<T>();
            p.PlanetStyle = style;
            p.Targetable = true;
            p.TextureID = 0;
            var gravity = Go("Gravity", go.transform);
            gravity.tag = "Gravity";
            Circle(gravity, 1.1f, true);
            var g = gravity.AddComponent<PlanetGravity>();
            g.GravityIntensity = 0.15f;
            g.NearGravityIntensity = 0.4f;
            return p;
        }

        /// <summary>
        /// Returns the GameObject rather than the T component, so callers fetch T with GetComponent
        /// when they set its fields.
        /// </summary>
        static GameObject Collectible<T>(string name, float radius) where T : Component
        {
            var go = Go(name);
            go.AddComponent<T>();
            Circle(go, radius, true);
            Visual(go.transform);
            return go;
        }

        /// <summary>
        /// Every enemy is tagged "Pickmob" and gets a trigger of radius 0.8. Its burst and death
        /// effects are named after it; "Pike", for example, gets "PikeBurst" and "PikeDeath".
        /// </summary>
        static T Enemy<T>(string name, KillReason reason) where T : BaseEnemy
        {
            var go = Go(name);
            go.tag = "Pickmob";
            Circle(go, 0.8f, true);
            Visual(go.transform);
            var e = go.AddComponent<T>();
            e.KillReason = reason;
            e.BurstFX = Fx(name + "Burst");
            e.DeathFX = Fx(name + "Death");
            new Build.Filler().Fill(e);
            return e;
        }

        /// <summary>
        /// A power-up object named after its type, for example "MeteorPowerUp" with end effect
        /// "MeteorEnd". It has a kinematic body, a trigger of radius 3 and a jump bonus of 0 unless
        /// one is given.
        /// </summary>
        static T PowerUp<T>(PowerUpType type, float jumpBonus = 0) where T : BasePowerUP
        {
            var go = Go(type + "PowerUp");
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Circle(go, 3f, true);
            var p = go.AddComponent<T>();
            p.PowerType = type;
            p.JumpBonus = jumpBonus;
            p.EndPowerUp = Fx(type + "End");
            new Build.Filler().Fill(p);
            return p;
        }

        static void Gamebricks()
        {
            s_planet = PlanetPrefab<Planet>("Planet", PlanetType.Simple, "Planet");
            s_bursting = PlanetPrefab<Planet>("BurstingPlanet", PlanetType.Bursting, "Planet");
            // A bursting planet is a Planet with a break angle of 270, a charge-effect child, a
            // burst effect and an Animator.
            s_bursting.BreakAngle = 270;
            s_bursting.ChargeEffect = Go("ChargeEffect", s_bursting.transform);
            s_bursting.BurstFX = Fx("PlanetBurst");
            s_bursting.gameObject.AddComponent<Animator>();
            // The cast is needed because PlanetPrefab returns Planet even when T is JumperBumper.
            var bumper = (JumperBumper)PlanetPrefab<JumperBumper>("Bumper", PlanetType.Bumper, "Bumper");
            bumper.JumpForce = 30;
            bumper.BumpAnimator = bumper.gameObject.AddComponent<Animator>();
            s_bumper = bumper;

            var shipGo = Go("Ship");
            shipGo.tag = "Planet";
            // The ship is scaled by 6, so its solid circle of radius 0.5 spans 3 world units. The
            // launching pad, at local y 0.6, sits 3.6 above its centre, just outside that circle.
            shipGo.transform.localScale = Vector3.one * 6;
            Circle(shipGo, 0.5f, false);
            Visual(shipGo.transform);
            s_ship = shipGo.AddComponent<Ship>();
            s_ship.PlanetStyle = PlanetType.Simple;
            s_ship.Targetable = true;
            s_ship.LaunchingPad = Go("LaunchingPad", shipGo.transform, 0, 0.6f).transform;

            s_coin = Collectible<Coin>("Coin", 0.6f);
            s_barrel = Collectible<Fuel_Barrel>("FuelBarrel", 0.8f);
            // A barrel gives a fuel amount of 15.
            s_barrel.GetComponent<Fuel_Barrel>().FuelAmount = 15;
            s_recharger = Collectible<ReactorRecharger>("ReactorRecharger", 0.8f);
            s_recharger.GetComponent<ReactorRecharger>().CollectFeedback = Fx("RechargeFeedback");
            s_charge = Collectible<ReactorChargeCollectible>("ReactorCharge", 0.6f);
            s_daily = Collectible<Daily_Collectible>("DailyCollectible", 0.8f);

            s_gift = Collectible<PowerUpGift>("PowerUpGift", 1.5f);
            var gift = s_gift.GetComponent<PowerUpGift>();
            gift.CollectEffect = s_gift.AddComponent<Animator>();
            // UnscaledTime keeps the shuttle's clips running even while Time.timeScale is 0.
            gift.CollectEffect.updateMode = AnimatorUpdateMode.UnscaledTime;
            // The shuttle's clips: it takes the bot away, then goes to pieces and hands the power-up over.
            gift.CollectEffect.AddEvent("Collect", 0.6f, "TakeOff");
            gift.CollectEffect.AddEvent("Destroy", 0.3f, "OnShuttleDestroy");
            gift.TutoCanvas = PowerUpTutoPrefab();
            // The Meteor power-up uses the plain BasePowerUP with a jump bonus of 10.
            var meteor = PowerUp<BasePowerUP>(PowerUpType.Meteor, 10);
            var invador = PowerUp<Invador>(PowerUpType.invador);
            invador.Speed = 30;
            // The bullet moves at 40, faster than the invador's 30. It gets its own body with no
            // gravity and a trigger of radius 0.4.
            invador.BulletPrefab.Speed = 40;
            invador.BulletPrefab.Body = invador.BulletPrefab.gameObject.AddComponent<Rigidbody2D>();
            invador.BulletPrefab.Body.gravityScale = 0;
            Circle(invador.BulletPrefab.gameObject, 0.4f, true);
            // Seven entries, one per type. The Eclator entry is at index 6, which the cast that
            // follows relies on to set its burst radius of 6.
            gift.PowerUps = new List<PowerupToGO>
            {
                new PowerupToGO { Type = PowerUpType.Magnetor, powerUpObj = PowerUp<Magnetor>(PowerUpType.Magnetor) },
                new PowerupToGO { Type = PowerUpType.Destructor, powerUpObj = PowerUp<Destructor>(PowerUpType.Destructor, 5) },
                new PowerupToGO { Type = PowerUpType.Propulsor, powerUpObj = PowerUp<Propulsor>(PowerUpType.Propulsor) },
                new PowerupToGO { Type = PowerUpType.Meteor, powerUpObj = meteor },
                new PowerupToGO { Type = PowerUpType.esquivator, powerUpObj = PowerUp<Esquivator>(PowerUpType.esquivator) },
                new PowerupToGO { Type = PowerUpType.invador, powerUpObj = invador },
                new PowerupToGO { Type = PowerUpType.Eclator, powerUpObj = PowerUp<Eclator>(PowerUpType.Eclator) },
            };
            ((Eclator)gift.PowerUps[6].powerUpObj).BurstRadius = 6;

            s_pike = Enemy<Pike>("Pike", KillReason.MOB);
            s_laser = Enemy<LaserMob>("LaserMob", KillReason.LASER);
            // The cast gives access to LaserMob's own LaserTrigger object.
            var laser = (LaserMob)s_laser;
            laser.LaserTrigger.AddComponent<LineRenderer>();
            var beam = laser.LaserTrigger.AddComponent<LaserCollider>();
            beam.Parent = laser;
            // A thin box along the beam: LaserMob.Build stretches it to the other mob and turns its -y towards it.
            var box = laser.LaserTrigger.AddComponent<BoxCollider2D>();
            // With its size of 1 and offset of -0.5, the box spans local y 0 to -1 from the
            // trigger's origin. Scaling y by a distance therefore makes it reach exactly that far
            // along -y.
            box.size = new Vector2(0.3f, 1);
            box.offset = new Vector2(0, -0.5f);
            box.isTrigger = true;
            var moving = Enemy<MobMoving>("MovingMob", KillReason.MOBMOVE);
            moving.Speed = 0.4f;
            // Two reactor children sit one unit to the left and one unit to the right of the mob.
            moving.Reactors = new List<GameObject> { Go("ReactorLeft", moving.transform, -1, 0), Go("ReactorRight", moving.transform, 1, 0) };
            s_moving = moving;
            var propulsor = Enemy<PropulsorMobs>("PropulsorMob", KillReason.BIGMOB);
            // The propulsor mob moves sideways up to 5 units at speed 3, with no vertical speed.
            propulsor.MaxXDist = 5;
            propulsor.Speed = 3;
            propulsor.VerticalSpeed = 0;
            s_propulsorMob = propulsor;
            // A regular Pike enemy with a MovingHComponent added, which slides it up to 6 units
            // sideways. The Pike is fetched back from the object for s_slidingPike.
            var sliding = Enemy<Pike>("SlidingPike", KillReason.MOB).gameObject.AddComponent<MovingHComponent>();
            sliding.MaxXDist = 6;
            sliding.Speed = 3;
            sliding.VerticalSpeed = 0;
            s_slidingPike = sliding.GetComponent<Pike>();
        }

        // The window that presents a new power-up; its clips close it and start the power-up.
        static GameObject PowerUpTutoPrefab()
        {
            // Builds a canvas whose root holds an Animator, an image, a title, a description and
            // an OK button. DestroyTarget is the canvas, so destroying it removes the whole
            // window.
            var canvas = Build.Add<Canvas>("PowerUpTuto");
            var root = Build.Add<Image>("PowerUpTutoRoot", canvas.transform).gameObject.AddComponent<TutoPowerUpRoot>();
            root.canvas = canvas;
            root.DestroyTarget = canvas.gameObject;
            root.Animator = root.gameObject.AddComponent<Animator>();
            root.Animator.AddEvent("Close", 0.2f, "OnTutoClose");
            root.ImageTuto = Build.Add<Image>("PowerUpImage", root.transform);
            root.Title = Build.Text("PowerUpTitle", root.transform);
            root.Desc = Build.Text("PowerUpDesc", root.transform);
            // The OK button calls OnClic on the root.
            Build.Button("PowerUpOk", root.transform, root, "OnClic");
            return canvas.gameObject;
        }

        // ---- patterns: planets (PlanetInfo ID in PlanetList), collectibles (ID in CollectibleList), coins and mobs ----
        class PatternBuilder
        {
            /// <summary>
            /// The PatternInfo on the pattern's root object. Each builder method returns this so
            /// that calls can be chained.
            /// </summary>
            public PatternInfo Info;
            /// <summary>
            /// Creates the root with difficulty, bonus and power type. The end target sits at (0,
            /// length), and three child roots hold planets, coins and items, and mobs.
            /// </summary>
            public PatternBuilder(string name, int difficulty, BonusType bonus, PowerUpType power, float length)
            {
                Info = Go(name).AddComponent<PatternInfo>();
                Info.Difficulty = difficulty;
                Info.Bonus = bonus;
                Info.PowerType = power;
                Info.EndTarget = Go("EndTarget", Info.transform, 0, length).transform;
                Info.PlanetRoot = Go("PlanetRoot", Info.transform);
                Info.CoinRoot = Go("CoinRoot", Info.transform);
                Info.MobRoot = Go("MobRoot", Info.transform);
            }
            /// <summary>
            /// Places a PlanetInfo under PlanetRoot. When end is true, it also adds a trigger of
            /// radius PlanetScale (4) at the same spot, placed under the pattern root, not under
            /// PlanetRoot.
            /// </summary>
            public PatternBuilder Planet(float x, float y, int id = 0, bool end = false)
            {
                var p = Go("Planet", Info.PlanetRoot.transform, x, y).AddComponent<PlanetInfo>();
                p.ID = id;
                if (end) Circle(Go("EndPattern", Info.transform, x, y).AddComponent<EndPatterTrigger>().gameObject, PlanetScale, true);
                return this;
            }
            /// <summary>
            /// Items go under CoinRoot next to the coins.
            /// </summary>
            public PatternBuilder Item(float x, float y, int id)
            {
                Go("Item", Info.CoinRoot.transform, x, y).AddComponent<PatternModuleInfo>().ID = id;
                return this;
            }
            /// <summary>
            /// Spreads count coins evenly from y0 to y1 inclusive, numbering them from 0. With 3
            /// coins from 13 to 17, they land at 13, 15 and 17. With 1 coin, Math.Max keeps the
            /// divisor at 1 and the coin sits at y0; with 0 coins, none are placed.
            /// </summary>
            public PatternBuilder Coins(float x, float y0, float y1, int count, int patternId)
            {
                for (int i = 0; i < count; i++)
                {
                    var c = Go("Coin", Info.CoinRoot.transform, x, y0 + (y1 - y0) * i / Math.Max(1, count - 1)).AddComponent<CoinModuleInfo>();
                    c.CoinID = i;
                    c.PatternID = patternId;
                }
                return this;
            }
            /// <summary>
            /// The mob's ID, its index within a group (MobID) and the group (PatternID) are stored
            /// as given.
            /// </summary>
            public PatternBuilder Mob(float x, float y, int id, int mobId = 0, int patternId = 0)
            {
                var m = Go("Mob", Info.MobRoot.transform, x, y).AddComponent<MobModuleInfo>();
                m.ID = id;
                m.MobID = mobId;
                m.PatternID = patternId;
                return this;
            }
        }

        /// A column of three planets, Step apart, the first one Step above the pattern's start.
        static PatternBuilder Column(string name, int difficulty, BonusType bonus = BonusType.NONE, PowerUpType power = PowerUpType.None)
        {
            // With Step = 10, the pattern is 30 long with planets at y 10, 20 and 30, the last one
            // ending the pattern, and three coins at y 13, 15 and 17.
            return new PatternBuilder(name, difficulty, bonus, power, 3 * Step)
                .Planet(0, Step).Planet(0, 2 * Step).Planet(0, 3 * Step, 0, true)
                .Coins(0, Step + 3, 2 * Step - 3, 3, 0);
        }

        static void Patterns()
        {
            // Ten fixed patterns. "Moving" puts three mobs of ID 2 in group 1 with MobIDs 0 to 2,
            // and "Reactor" puts two mobs of ID 1 in group 2. "Blocked" moves the last planet to x
            // 5 and puts a mob at (0, 30), where a column's end planet would be.
            s_patterns = new List<PatternInfo>
            {
                Column("Easy", 0).Info,
                Column("Sides", 0).Mob(6, 1.5f * Step, 0).Info,
                Column("Guarded", 1).Mob(-5, 1.5f * Step, 0).Mob(5, 2.5f * Step, 0).Info,
                Column("Moving", 1).Mob(5, 2.5f * Step, 2, 0, 1).Mob(3, 2.5f * Step, 2, 1, 1).Mob(8, 2.5f * Step, 2, 2, 1).Info,
                // The way up is barred: the bot must jump aside to the last planet.
                new PatternBuilder("Blocked", 2, BonusType.NONE, PowerUpType.None, 3 * Step)
                    .Planet(0, Step).Planet(0, 2 * Step).Planet(5, 3 * Step, 0, true).Mob(0, 3 * Step, 0).Coins(0, Step + 3, 2 * Step - 3, 3, 0).Info,
                Column("Fuel", 0, BonusType.FUEL).Item(0, 1.5f * Step, 2).Item(0, 2.5f * Step, 2).Item(0, 3.5f * Step, 2).Info,
                Column("Fuel2", 2, BonusType.FUEL).Item(0, 1.5f * Step, 2).Item(0, 2.5f * Step, 2).Item(0, 3.5f * Step, 2).Mob(6, 2.5f * Step, 3).Info,
                Column("Gift", 0, BonusType.POWERUP).Item(0, 2.5f * Step, 1).Info,
                Column("Lootbox", 0, BonusType.LOOTBOX).Item(0, 2.5f * Step, 5).Info,
                // A laser between two mobs beside the way, a pike sliding across it, and the reactor's recharger and charges on it.
                Column("Reactor", 1).Mob(6, 1.5f * Step, 1, 0, 2).Mob(6, 3 * Step, 1, 1, 2).Mob(0, 2.5f * Step, 4)
                    .Item(0, 1.5f * Step, 3).Item(0, 2.5f * Step - 3, 4).Item(0, 3.5f * Step, 4).Info,
            };
            // Seven power-up columns named "Power" plus the type, such as "PowerMagnetor". Each
            // adds five coins at x -4, at y 10, 15, 20, 25 and 30, in group 1, and a mob at (5,
            // 20).
            foreach (PowerUpType t in new[] { PowerUpType.Magnetor, PowerUpType.Destructor, PowerUpType.Propulsor, PowerUpType.Meteor, PowerUpType.esquivator, PowerUpType.invador, PowerUpType.Eclator })
                s_patterns.Add(Column("Power" + t, 0, BonusType.NONE, t).Coins(-4, Step, 3 * Step, 5, 1).Mob(5, 2 * Step, 0).Info);
            // The power-up entry has no planets: only an item of ID 1 at y 15, on a pattern 30
            // long.
            s_powerUpPattern = new PatternBuilder("PowerUpEntry", 0, BonusType.POWERUP, PowerUpType.None, 3 * Step).Item(0, 1.5f * Step, 1).Info;
            // The ship pattern is 20 long with one planet of ID 100 at y 10.
            s_shipPattern = new PatternBuilder("ShipPattern", 0, BonusType.NONE, PowerUpType.None, 2 * Step).Planet(0, Step, 100).Info;
            s_meteorPattern = MegaMeteorPattern();
            s_creditPattern = new PatternBuilder("Credits", 0, BonusType.NONE, PowerUpType.None, 3 * Step).Info;
            // The credits pattern has no planets, only an end-credit trigger of radius 6 at y 20.
            Circle(Go("EndCredit", s_creditPattern.transform, 0, 2 * Step).AddComponent<EndCreditTrigger>().gameObject, 6, true);
            // The tutorial: jump, fuel, reactor and death tips on the way to the ship.
            var tuto = new PatternBuilder("Tutorial", 0, BonusType.NONE, PowerUpType.None, 7 * Step)
                .Planet(0, Step).Planet(0, 2 * Step).Planet(0, 3 * Step).Planet(0, 5 * Step).Planet(0, 7 * Step, 0, true)
                .Item(0, 2.5f * Step, 2).Coins(0, Step + 3, 2 * Step - 3, 3, 0);
            // The three tips sit at y 12.5, 22.5 and 41. The tutorial's planets are at 10, 20, 30,
            // 50 and 70, so the last tip falls in the gap between 30 and 50.
            TutoTrigger(tuto, 0, 0, Step + 2.5f);
            TutoTrigger(tuto, 1, 0, 2 * Step + 2.5f);
            TutoTrigger(tuto, 2, 0, 4 * Step + 1);
            s_tutoPattern = tuto.Info;
            // The power tutorial is a plain column that carries the Magnetor power type.
            s_tutoPowerPattern = Column("TutorialPower", 0, BonusType.NONE, PowerUpType.Magnetor).Info;
        }

        // The last wave's end: from a planet the bot takes off into the mega meteor and strikes it by tapping while its fuel lasts.
        static PatternInfo MegaMeteorPattern()
        {
            // A pattern 120 long with a single planet at y 10; the meteor's root sits at y 80.
            var p = new PatternBuilder("MeteorPattern", 0, BonusType.NONE, PowerUpType.None, 12 * Step).Planet(0, Step);
            var root = Go("MeteorRoot", p.Info.transform, 0, 8 * Step);
            var meteor = Go("MegaMeteor", root.transform).AddComponent<MegaMeteor>();
            // The meteor is stored inactive in the prefab.
            meteor.gameObject.SetActive(false);
            meteor.rootTransform = root.transform;
            meteor.CameraOffset = new Vector3(0, 10, 0);
            meteor.StartPosition = new Vector3(0, 40, 0);
            meteor.EndPosition = new Vector3(0, 14, 0);
            // The spawn and alpha curves share one linear curve instance; the time curve stays at
            // 0.5 throughout.
            meteor.SpawnAnimationCurve = meteor.DestructionAlphaCurve = AnimationCurve.Linear(0, 0, 1, 1);
            meteor.DestructionTimeCurve = AnimationCurve.Linear(0, 0.5f, 1, 0.5f);
            meteor.SpawnDuration = 1.5f;
            meteor.FadeDuration = 2;
            meteor.WaitEnd = 1;
            meteor.SmallExplosionFrequency = 0.1f;
            meteor.SmallExplosionLimit = 0.8f;
            meteor.SmallExplosionSpawnRadius = 5;
            meteor.Visual = Visual(meteor.transform);
            meteor.BaseMaterial = new Material { name = "MeteorBase" };
            meteor.DeathMaterial = new Material { name = "MeteorDeath" };
            meteor.Group = Build.Add<CanvasGroup>("MeteorUI", meteor.transform);
            meteor.lifeGauge = Build.Add<Image>("MeteorLife", meteor.Group.transform);
            meteor.StrikeDelay = 0.1f;
            // A life of 500 with 25 lost per strike means 20 strikes destroy the meteor.
            meteor.lifeLosePerStrike = 25;
            meteor.MaxMeteorLife = 500;
            meteor.FuelConsumeRate = 2;
            meteor.SmallExplosion = Fx("SmallExplosion");
            new Build.Filler().Fill(meteor);
            // The start trigger sits at y 20 with radius 1, and a second trigger at y 50 with
            // radius 3 has Start set to false. Both point to the same meteor.
            var start = Go("MeteorStart", p.Info.transform, 0, 2 * Step);
            Circle(start, 1, true);
            start.AddComponent<MegaMeteor_Start>().Meteor = meteor;
            var near = Go("MeteorNear", p.Info.transform, 0, 5 * Step);
            Circle(near, 3, true);
            var n = near.AddComponent<MegaMeteor_Start>();
            n.Meteor = meteor;
            n.Start = false;
            return p.Info;
        }

        /// <summary>
        /// Adds a trigger of radius 0.6 named "Tuto" plus the id, carrying that id, at (x, y) under
        /// the pattern root.
        /// </summary>
        static void TutoTrigger(PatternBuilder p, int id, float x, float y)
        {
            var go = Go("Tuto" + id, p.Info.transform, x, y);
            Circle(go, 0.6f, true);
            go.AddComponent<TutoCollider>().ID = id;
        }

        // ---- worlds ----
        static World WorldPrefab(int id)
        {
            // The object name pads the ID to two digits, so 3 gives "World03" and 98 gives
            // "World98".
            var w = Go("World" + id.ToString("D2")).AddComponent<World>();
            w.paralax = Go("Paralax", w.transform);
            var paralax = w.paralax.AddComponent<ParalaxRoot>();
            paralax.ParalaxFactor = 0.5f;
            paralax.DefaultEnable = true;
            // Three cloud layers sit at x -10, 0 and 10 under a parallax root with factor 0.5; the
            // sky background uses 0.9.
            for (int i = 0; i < 3; i++) Visual(Go("Layer" + i, w.paralax.transform, -10 + 10 * i, 0).transform, "Cloud");
            w.Ambiant = Go("Ambiant", w.transform);
            Visual(w.Ambiant.transform);
            w.GlobalBG = Go("GlobalBG", w.transform);
            w.GlobalBG.AddComponent<ParalaxRoot>().ParalaxFactor = 0.9f;
            Visual(w.GlobalBG.transform, "Sky");
            // Texture names use the ID without padding, for example "World3Planet0" and
            // "World3Planet1".
            w.PlanetTextures = new List<Sprite> { Build.Sprite("World" + id + "Planet0"), Build.Sprite("World" + id + "Planet1") };
            w.EnableDistance = 60;
            // Only world 1 gets the home canvas with the bot counter, the daily pad at (6, 2) and
            // a skins button that calls OpenSkin on the world.
            if (id == 1)
            {
                var canvas = Build.Add<Canvas>("HomeCanvas", w.transform);
                w.BotCounter = Build.Text("BotCounter", canvas.transform);
                w.DailyButton = Go("DailyPad", w.transform, 6, 2).AddComponent<DailyChallengeWorldBtn>();
                Build.Button("Skins", canvas.transform, w, "OpenSkin");
            }
            return w;
        }
    }
}

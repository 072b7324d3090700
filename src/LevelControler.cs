/*
 * Runs a vertical jumping level: it loads world prefabs and keeps a chain of pattern prefabs
 * stacked above the player, turning the marker objects inside each pattern into live planets,
 * enemies, coins and collectibles. Start waits for the camera root from the additively loaded
 * scene, then creates the player, the waves and the seeded daily-challenge wave. StartFirstJump
 * picks the starting wave and pattern, and FirstJump then spawns the first patterns. Each
 * pattern's end trigger calls NeedNewPattern, which drops old patterns and spawns the next one.
 * m_spawnPosition, m_currentPatternCount and m_currentWaveCount carry progress between these
 * calls, and the ship, power-up, continue and game-over handlers rewind or end the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelControler : MonoBehaviour
{
    [Header("Level")]
    public LevelState State = LevelState.Normal;

    [Header("Debug")]
    public PatternInfo DebugInfo;
    public PatternInfo DebugInfo_powerUp;
    public PowerUpType DebugPowerType;
    /// <summary>
    /// When above zero, StartFirstJump uses this as the wave index instead of the computed one and
    /// starts at pattern 0. In the daily challenge it is set to 98, which ChangeWorld then loads as
    /// world 98.
    /// </summary>
    public int GoToSpecificWorld = 0;

    [Header("Patterns")]
    public PatternManager Patterns;
    public Transform FirstSpawn;
    public Transform CameraSpawn;
    [SerializeField]
    public List<Wave> Waves;

    [Header("Player")]
    public Player PlayerPrefab;
    public Transform LaunchPoint;

    [Header("HyperJump")]
    public HyperJumpAsteroidManager HyperJumpAsteroidManager;

    public DailyChallengeWave DailyChallengeWave = null;
    public DailyChallengeManager DailyChallengeManager = new DailyChallengeManager();

    /// <summary>
    /// Read from ObscuredPrefs "BotCount" in Start. Update only pushes progression info to the UI
    /// while this is above zero.
    /// </summary>
    int m_curentBotCount = 0;
    Player m_player = null;
    Vector3 m_spawnPosition;
    /// <summary>
    /// Spawned patterns, oldest first. It stays null until late in Start, and Update checks for
    /// that before reading it. NeedNewPattern removes index 0, and Update scans it in order.
    /// </summary>
    List<PatternInfo> m_patterns;
    /// <summary>
    /// Every planet (and ship) spawned from a pattern. RemovePattern and DestroyPlanet take entries
    /// out before the objects are destroyed.
    /// </summary>
    List<Planet> m_AllPlanets;
    CameraRoot m_cameraRoot = null;
    /// <summary>
    /// Counts patterns the player has passed. NeedNewPattern raises it, and it is shown in the
    /// progression UI. m_currentPatternCount instead counts patterns spawned in the current wave
    /// and indexes the wave's Difficulties.
    /// </summary>
    int m_resolvedPatternCount;
    int m_currentPatternCount;
    int m_currentWaveCount;
    /// <summary>
    /// Where the next world prefab is instantiated. Callers set it before CreateWorld.
    /// </summary>
    Vector3 m_worldPosition;


    PatternInfo m_defaultPowerUp;
    PowerUpType m_defaultPowerUpType;

    /// <summary>
    /// The default of 15 is replaced in Start by the FuelAmount of the collectible at index 2.
    /// </summary>
    float m_fuelPerBarrel = 15f;

    /// <summary>
    /// First pattern index whose fuel bonuses PowerUpFinishedToFuel has not yet paid out.
    /// </summary>
    int m_startPowerUpPatternID = 0;

    /// <summary>
    /// Seeded with the day of year of GetUTC7Date, so every run on the same date starts from the
    /// same seed.
    /// </summary>
    System.Random _dailyChallengeRandom;

    /// <summary>
    /// Coin value taken from the daily wave in the daily challenge, otherwise from the current
    /// wave. It is passed to every Coin spawned in a pattern.
    /// </summary>
    public int GetCoinMultiplicator { get { return State == LevelState.DailyChallenge ? DailyChallengeWave.CoinValue : Waves[m_currentWaveCount].CoinValue; } }

    public List<PowerUpType> m_availablePowerups;

    /// <summary>
    /// Static, so it outlives a scene reload. Start opens the shop once and clears the flag.
    /// </summary>
    [HideInInspector]
    public static bool s_openShopOnLoad = false;

    public void Awake()
    {
        // Objects in the additive scene are not there yet when Awake returns. That is why Start
        // polls for the CameraRoot tag.
        SceneManager.LoadScene("LevelComponent", LoadSceneMode.Additive);

        PoolManager.instance.Create();
        TimeManager.instance.SetTimeScale(1, float.MaxValue);
    }

    IEnumerator Start()
    {
        m_curentBotCount = ObscuredPrefs.GetInt("BotCount", 0);

        AudioSaveManager.LoadAudioPreferences();
        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_SplashScreen_01", 0);
        TimeManager.instance.SetDefaultTimeScale(1);

        // Collectible index 2 is read as the fuel barrel here. In the daily challenge,
        // InstanciateSpecifiquePattern replaces index 2 with 6.
        m_fuelPerBarrel = Patterns.CollectibleList[2].GetComponent<Fuel_Barrel>().FuelAmount;

        var wait = new WaitForEndOfFrame();

        var camObj = GameObject.FindGameObjectWithTag("CameraRoot");
        // Checks again at the end of every frame until the tagged object exists. There is no time
        // limit.
        while (camObj == null)
        {
            yield return wait;
            camObj = GameObject.FindGameObjectWithTag("CameraRoot");
        }
        m_cameraRoot = camObj.GetComponent<CameraRoot>();
        m_cameraRoot.transform.position = CameraSpawn.position;
        m_cameraRoot.SetTarget(CameraSpawn, CameraTriggerType.Target, Vector3.zero);
        m_worldPosition = CameraSpawn.position;


        // The tutorial loads world 7. Other states load world 1 with parallax that enables itself.
        if (State == LevelState.Tuto)
        {
            CreateWorld(7);
        }
        else
        {
            CreateWorld(1);
            m_cameraRoot.CurrentWorld.AutoEnableParalax = true;
            m_cameraRoot.CurrentWorld.ActivateParalax(true);
        }

        m_cameraRoot.CurrentWorld.OpenSkinAction = m_cameraRoot.Skins.Open;
        m_cameraRoot.CurrentWorld.Ambiant.SetActive(true);
        m_cameraRoot.CurrentWorld.GlobalBG.SetActive(true);

        m_cameraRoot.CurrentWorld.ActivateParalax(true);

        m_player = Instantiate(PlayerPrefab, LaunchPoint.position, Quaternion.identity);
        this.HyperJumpAsteroidManager.State = State;


        // Must run before the wave loop, which reads m_player.Charac.
        m_player.Initialise(this);

        foreach (var wave in Waves)
        {
            wave.Initialise(m_player.Charac.GetPowerCount());
        }

        var date = DateTime.Today;
        var utcDate = DailyChallengeManager.GetUTC7Date();
        _dailyChallengeRandom = new System.Random(utcDate.DayOfYear);
        // The daily wave is built on every Start, whatever the state, and its collectible total is
        // copied to the player.
        DailyChallengeWave.Initialise(_dailyChallengeRandom, Patterns);
        m_player.DailyCollectibleTotalCount = this.DailyChallengeWave.CollectibleCount;

        DailyChallengeManager.Initialize(m_player);
        m_cameraRoot.Initialise(m_player, State);

        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(0, Waves[0].Difficulties.Count);

        m_AllPlanets = new List<Planet>();

        // vSync is turned off because Unity ignores targetFrameRate while vSyncCount is non-zero.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;

        // Created after m_player exists, so once Update sees a non-null list it can safely use the
        // player.
        m_patterns = new List<PatternInfo>();

        m_spawnPosition = FirstSpawn.transform.position;
        if (s_openShopOnLoad)
        {
            m_cameraRoot.ShopRoot.OpenShop();
            s_openShopOnLoad = false;
        }

        LocalSaveData.instance.Build();
    }

    void CreateWorld(int id)
    {
        // The id is padded to two digits: 7 gives "World/World07" and 99 gives "World/World99".
        var worldPath = "World/World" + string.Format("{0:D2}", (id));
        var world = Resources.Load<World>(worldPath);
        CreateWorld(world);
    }

    /// <summary>
    /// Instantiates at m_worldPosition and hands the world to the camera root. The bot counter
    /// shows four digits, so a count of 42 reads "0042".
    /// </summary>
    public void CreateWorld(World world)
    {
        var worldObject = Instantiate<World>(world, m_worldPosition, Quaternion.identity);
        if (worldObject.BotCounter != null)
        {
            worldObject.BotCounter.text = string.Format("{0:D4}", ObscuredPrefs.GetInt("BotCount", 0));
        }

        if (worldObject.DailyButton != null)
        {
            worldObject.DailyButton.Initialise(this);
        }

        m_cameraRoot.SetWorld(worldObject);
    }

    /// <summary>
    /// In the daily challenge the wave index itself is the world id (98 after StartFirstJump).
    /// Otherwise it is wave + 1 clamped to 1..7, so wave 2 gives world 3 and wave 9 gives world 7.
    /// </summary>
    public void ChangeWorld()
    {
        if (State == LevelState.DailyChallenge)
        {
            CreateWorld(m_currentWaveCount);
        }
        else
        {
            CreateWorld(Mathf.Clamp(m_currentWaveCount + 1, 1, 7));
        }
    }

    public List<Planet> GetAllPlanet() { return m_AllPlanets; }

    public void OnPrepareFirstJump()
    {
        m_cameraRoot.OnGameStart();
    }
    /// <summary>
    /// Treats worldTargetMax waves as two halves each and picks a half from Percent. For example,
    /// worldTargetMax 3 and Percent 0.5 give step 6 and targetedStep 3. That makes wave 1 with
    /// offset 1, so the run starts at half of wave 1's difficulty count. Percent 1 is capped at
    /// step 5 (second half of wave 2), because 6 would point past the last wave.
    /// </summary>
    public IEnumerator StartFirstJump(float Percent, float worldTargetMax)
    {
        float step = worldTargetMax * 2;
        int targetedStep = (int)(step * Percent);
        if (Percent == 1)
            targetedStep = (int)Math.Max(worldTargetMax * 2 - 1, 0);

        int targetWave = targetedStep / 2;
        int targetPartternOffset = targetedStep - 2 * targetWave;

        // Needs m_player, which Start creates.
        BuildAvailablePowerUp();

        m_currentWaveCount = targetWave;
        m_currentPatternCount = targetPartternOffset * Waves[targetWave].Difficulties.Count / 2;
        if (State == LevelState.DailyChallenge)
        {
            GoToSpecificWorld = 98;
        }
        if (GoToSpecificWorld > 0)
        {
            m_currentWaveCount = GoToSpecificWorld;
            m_currentPatternCount = 0;
        }
        m_resolvedPatternCount = m_currentPatternCount;

        // Starting past wave 0 lifts the first spawn point 150 above FirstSpawn instead of 100.
        float spawnBoost = 0;
        if (m_currentWaveCount > 0)
        {
            spawnBoost += 50;
        }

        m_spawnPosition += new Vector3(0, 100f + spawnBoost, 0);

        if (State == LevelState.DailyChallenge)
        {
            m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, DailyChallengeWave.Difficulties.Count);
        }
        else
        {
            m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[m_currentWaveCount].Difficulties.Count);
        }

        m_worldPosition = m_spawnPosition;

        // Loads the world whose textures planets in new patterns use, clamped to 1..3 (wave 0
        // gives World01, wave 5 gives World03). PatternWorld is only set once the load finishes,
        // so this coroutine must complete before patterns with textured planets spawn.
        var worldPath = "World/World" + string.Format("{0:D2}", Mathf.Clamp(m_currentWaveCount + 1, 1, 3));
        var request = Resources.LoadAsync<World>(worldPath);

        while (!request.isDone)
            yield return new WaitForEndOfFrame();

        m_cameraRoot.PatternWorld = request.asset as World;
    }

    void BuildAvailablePowerUp()
    {
        m_availablePowerups = m_player.Charac.GetAvailablePowerUP();
    }

    /// <summary>
    /// Debug returns the fixed debug type. Otherwise it picks uniformly from the types still
    /// available, and returns None when the list is empty.
    /// </summary>
    public PowerUpType GetNextPowerUp()
    {
        if (State == LevelState.Debug) return DebugPowerType;

        if (m_availablePowerups.Count == 0) return PowerUpType.None;
        int rand = (int)(UnityEngine.Random.value * m_availablePowerups.Count);
        return m_availablePowerups[rand];
    }

    /// <summary>
    /// Removes one occurrence, so that type is not drawn again until StartFirstJump rebuilds the
    /// list.
    /// </summary>
    public void ConsumePowerup(PowerUpType type)
    {
        m_availablePowerups.Remove(type);
    }

    /// <summary>
    /// The power-up pattern is spawned first and read back as m_patterns[0], which relies on the
    /// list being empty here. It stays hidden unless a type was chosen, and the daily challenge
    /// never chooses one. Normal and daily runs then add three regular patterns, Debug adds the
    /// debug pattern, and the tutorial adds the debug pattern followed by a ship.
    /// </summary>
    void BuildEntryGame()
    {
        m_defaultPowerUpType = State == LevelState.DailyChallenge ? PowerUpType.None : PowerUpManager.instance.GetPowerUpToSpawn(m_player);
        InstanciateSpecifiquePattern(Patterns.PowerUpPattern, BonusType.POWERUP);
        m_defaultPowerUp = m_patterns[0];
        m_defaultPowerUp.gameObject.SetActive(false);
        if (m_defaultPowerUpType != PowerUpType.None)
        {
            m_defaultPowerUp.gameObject.SetActive(true);
            PowerUpGift gift = m_defaultPowerUp.GetComponentInChildren<PowerUpGift>();
            gift.IsHardSpawned = true;
            gift.SetPowerUpType(m_defaultPowerUpType);
        }

        if (State == LevelState.Normal || State == LevelState.DailyChallenge)
        {
            for (int i = 0; i < 3; i++)
            {
                InstanciatePattern();
            }
        }

        if (State == LevelState.Debug)
        {
            InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
        }
        if (State == LevelState.Tuto)
        {
            InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
            InstanciateShip();
        }

        HyperJumpAsteroidManager.BG.SetActive(true);
    }

    /// <summary>
    /// Moves the spawn point 50 above the player. When starting past wave 0, it loads that wave's
    /// world first so the first patterns sit inside it.
    /// </summary>
    public void FirstJump()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 50, 0);
        m_worldPosition = m_spawnPosition;
        if (m_currentWaveCount > 0)
        {
            ChangeWorld();
        }
        BuildEntryGame();
    }

    /// <summary>
    /// Chooses what to spawn next from State and m_currentPatternCount. Every path that places a
    /// pattern or ship moves m_spawnPosition up and adds the result to m_patterns.
    /// </summary>
    void InstanciatePattern()
    {
        if (State == LevelState.Debug || State == LevelState.Tuto)
        {
            if (m_player.GetPowerType() == PowerUpType.None)
            {
                InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
            }
            else
            {
                InstanciateSpecifiquePattern(DebugInfo_powerUp, BonusType.NONE);
            }
        }
        else if (State == LevelState.DailyChallenge)
        {
            // In the daily challenge nothing spawns once the count has passed the difficulty
            // count. At exactly the count, a ship spawns; InstanciateShip does not increment the
            // counter, so it is incremented here.
            if (DailyChallengeWave.Difficulties.Count < m_currentPatternCount)
                return;

            int minDifficulty = 0; // inclusif
            if (m_currentPatternCount < DailyChallengeWave.Difficulties.Count)
            {
                DailyChallengeDifficultyRange difficultyRange = DailyChallengeWave.Difficulties[m_currentPatternCount];
                minDifficulty = _dailyChallengeRandom.Next(difficultyRange.MinDifficulty, difficultyRange.MaxDifficulty + 1);
            }

            PatternInfo pattern = null;
            BonusType bonusForTheNextPattern = BonusType.NONE;
            // The index is clamped to the last difficulty, so this call is still made at the step
            // that spawns the ship.
            pattern = DailyChallengeWave.GetNextPatternID(UnityEngine.Mathf.Min(m_currentPatternCount, DailyChallengeWave.Difficulties.Count - 1));
            UnityEngine.Debug.LogWarning("Pattern to spawn = " + pattern.name);

            if (DailyChallengeWave.Difficulties.Count == m_currentPatternCount)
            {
                InstanciateShip();
                m_currentPatternCount++;
            }
            else
            {
                InstanciateSpecifiquePattern(pattern, bonusForTheNextPattern);
            }
        }
        else
        {
            // A regular pattern spawns while the wave has difficulties left, or at any count while
            // the player has an active power-up. Past the end, difficulty stays 0.
            if (Waves[m_currentWaveCount].Difficulties.Count > m_currentPatternCount || m_player.GetPowerType() != PowerUpType.None)
            {
                int difficulty = 0;
                if (m_currentPatternCount < Waves[m_currentWaveCount].Difficulties.Count)
                {
                    difficulty = Waves[m_currentWaveCount].Difficulties[m_currentPatternCount];
                }

                PatternInfo pattern = null;
                BonusType bonusForTheNextPattern = BonusType.NONE;

                if (m_player.GetPowerType() == PowerUpType.None)
                {
                    bonusForTheNextPattern = Waves[m_currentWaveCount].GetNextPatternBonus(Mathf.Min(m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count - 1));
                    // The last pattern of a wave, and anything after it, never carries a bonus.
                    if (m_currentPatternCount >= Waves[m_currentWaveCount].Difficulties.Count - 1) bonusForTheNextPattern = BonusType.NONE;

                    //Powerup Hack
                    if (bonusForTheNextPattern == BonusType.POWERUP)
                    {
                        // A power-up bonus is dropped when the player has nothing to spawn or the
                        // available list is empty.
                        if (m_player.GetPowerTypeToSpawn() == PowerUpType.None || m_availablePowerups.Count == 0) bonusForTheNextPattern = BonusType.NONE;
                    }

                    if (bonusForTheNextPattern == BonusType.NONE)
                    {
                        pattern = Patterns.GetRandomPattern(difficulty, m_player.GetPowerType());
                    }
                    else
                    {
                        pattern = Patterns.GetRandomPattern(difficulty, bonusForTheNextPattern);
                    }
                }
                else
                {
                    pattern = Patterns.GetRandomPattern(difficulty, m_player.GetPowerType());
                }


                InstanciateSpecifiquePattern(pattern, bonusForTheNextPattern);
            }
            else
            {
                // At exactly the difficulty count, a ship spawns; the last wave spawns the meteor
                // pattern instead. Beyond that count nothing spawns, but the count still rises.
                // With 10 difficulties, counts 0..9 spawn patterns and count 10 spawns the ship,
                // leaving 11. The meteor path rises by two, because InstanciateSpecifiquePattern
                // also increments.
                if (Waves[m_currentWaveCount].Difficulties.Count == m_currentPatternCount)
                {
                    if (m_currentWaveCount != Waves.Count - 1)
                    {
                        InstanciateShip();
                    }
                    else
                    {
                        InstanciateSpecifiquePattern(Patterns.MeteorPattern, BonusType.NONE);
                    }
                }
                m_currentPatternCount++;
            }
        }
    }

    /// <summary>
    /// Instantiates the pattern at m_spawnPosition and may mirror it. It then replaces the marker
    /// objects, moves m_spawnPosition to the pattern's EndTarget and hooks the end trigger to
    /// NeedNewPattern, which keeps the chain going.
    /// </summary>
    void InstanciateSpecifiquePattern(PatternInfo info, BonusType bonus = BonusType.NONE)
    {
        PatternInfo go = Instantiate<PatternInfo>(info, m_spawnPosition, Quaternion.identity);

        go.transform.position = m_spawnPosition;

        float flipSign = 1;

        // Flippable patterns are mirrored half the time, using the unseeded Unity random. The
        // daily challenge never mirrors, so its layout depends only on its seeded picks.
        // Mathf.Sign returns 1 for 0, so a value of exactly 0.5 keeps the pattern unmirrored.
        if (info.Flippable && State != LevelState.DailyChallenge) flipSign = Mathf.Sign(UnityEngine.Random.value - 0.5f);

        if (flipSign < 0)
        {
            // Negating x on each direct child mirrors the pattern around its root, and deeper
            // objects move with their parents.
            for (int child = 0; child < go.transform.childCount; child++)
            {
                Vector3 pos = go.transform.GetChild(child).localPosition;
                pos.x *= flipSign;
                go.transform.GetChild(child).localPosition = pos;
            }
        }

        m_cameraRoot.CurrentWorld.SpawnPattern(go);

        PlanetInfo[] infos = go.PlanetRoot.GetComponentsInChildren<PlanetInfo>();
        for (var i = 0; i < infos.Length; ++i)
        {
            var currentInfo = infos[i];
            // An ID outside the planet list, or a null entry, is logged and skipped, and its
            // marker is left in place.
            if (currentInfo.ID >= Patterns.PlanetList.Count || Patterns.PlanetList[currentInfo.ID] == null)
            {
                Debug.LogError(currentInfo.ID + " : " + info.name);
                continue;
            }

            // The planet is parented to the pattern root and takes the marker's local position.
            // When mirrored, its x and z rotation are negated and BreakAngle is flipped to match.
            Planet go2 = Instantiate<Planet>(Patterns.PlanetList[currentInfo.ID], go.transform);
            m_AllPlanets.Add(go2);

            Vector3 pos = currentInfo.transform.localPosition;
            pos.x *= flipSign;
            go2.transform.localPosition = pos;

            Vector3 rot = currentInfo.transform.rotation.eulerAngles;
            rot.z *= flipSign;
            go2.transform.rotation = Quaternion.Euler(rot);

            go2.ApplyCameraEffect = false;
            if (flipSign < 0)
            {
                go2.BreakAngle *= -1;
            }

            go2.CameraTargettable = currentInfo.SetCameraTargetable;
            go2.CameraZoom = currentInfo.CameraZoom;
            go2.DistanceWeigt = currentInfo.DistanceModifier;
            // A targetable zoom above 20 is logged but still applied.
            if (currentInfo.SetCameraTargetable && currentInfo.CameraZoom > 20)
            {
                Debug.LogError(currentInfo.CameraZoom);
            }

            // A negative TextureID keeps the prefab's sprite. Any other value reads from
            // PatternWorld, which StartFirstJump or StartHyperjump must have set.
            if (go2.TextureID >= 0)
                go2.SetSprite(m_cameraRoot.PatternWorld.GetTextureId(go2.TextureID));

            Destroy(currentInfo.gameObject);
        }

        if (go.MobRoot != null)
        {
            List<BaseEnemy> enemies = new List<BaseEnemy>();
            // Unity defers Destroy to the end of the frame. So re-querying the markers on each
            // pass returns the same array, and index i stays valid.
            for (int i = 0; i < go.MobRoot.GetComponentsInChildren<MobModuleInfo>().Length; i++)
            {
                MobModuleInfo mobinfo = go.MobRoot.GetComponentsInChildren<MobModuleInfo>()[i];
                BaseEnemy mobgo = Instantiate<BaseEnemy>(Patterns.EnemyList[mobinfo.ID], go.transform);
                enemies.Add(mobgo);

                Vector3 pos = mobinfo.transform.localPosition;
                pos.x *= flipSign;
                mobgo.transform.localPosition = pos;

                Vector3 rot = mobinfo.transform.localRotation.eulerAngles;
                rot.z *= flipSign;
                mobgo.transform.localRotation = Quaternion.Euler(rot);

                mobgo.Initialise(m_player, mobinfo.PatternID, mobinfo.MobID);
                Destroy(mobinfo.gameObject);
            }

            // Each enemy is built only after all enemies of the pattern exist, and receives the
            // complete list.
            foreach (var e in enemies)
            {
                e.Build(enemies);
            }
        }

        if (go.CoinRoot != null)
        {
            for (int i = 0; i < go.CoinRoot.GetComponentsInChildren<PatternModuleInfo>().Length; i++)
            {
                PatternModuleInfo info2 = go.CoinRoot.GetComponentsInChildren<PatternModuleInfo>()[i];
                int spawnID = info2.ID;
                if (State == LevelState.DailyChallenge && spawnID == 2) spawnID = 6; //Yeah change it...
                GameObject go2 = Instantiate<GameObject>(Patterns.CollectibleList[spawnID], go.transform);

                Vector3 pos = info2.transform.localPosition;
                pos.x *= flipSign;
                go2.transform.localPosition = pos;

                Destroy(info2.gameObject);
            }

            // Holds the highest CoinID for each coin group, PatternID 0..9. For example, a group
            // with coins 0, 1 and 2 records 2, and only coin 2 is initialised with the flag set.
            // Coins with a negative PatternID are ignored here and always get false.
            int[] currentMulticoinPower = new int[10];
            for (int i = 0; i < go.CoinRoot.GetComponentsInChildren<CoinModuleInfo>().Length; i++)
            {
                CoinModuleInfo info2 = go.CoinRoot.GetComponentsInChildren<CoinModuleInfo>()[i];
                if (info2.PatternID >= 0)
                {
                    currentMulticoinPower[info2.PatternID] = Mathf.Max(currentMulticoinPower[info2.PatternID], info2.CoinID);
                }
            }

            for (int i = 0; i < go.CoinRoot.GetComponentsInChildren<CoinModuleInfo>().Length; i++)
            {
                CoinModuleInfo info2 = go.CoinRoot.GetComponentsInChildren<CoinModuleInfo>()[i];
                GameObject go2 = Instantiate<GameObject>(Patterns.CollectibleList[info2.ID], go.transform);

                Vector3 pos = info2.transform.localPosition;
                pos.x *= flipSign;
                go2.transform.localPosition = pos;
                Coin c = go2.GetComponent<Coin>();
                bool ok = info2.PatternID >= 0 && info2.CoinID == currentMulticoinPower[info2.PatternID];
                c.Initialise(info2.CoinID, info2.PatternID, ok, GetCoinMultiplicator);

                Destroy(info2.gameObject);
            }
        }

        // The next pattern starts where this one ends.
        m_spawnPosition = go.EndTarget.position;

        if (go.GetComponentInChildren<EndPatterTrigger>() != null)
        {
            go.GetComponentInChildren<EndPatterTrigger>().OnCollidCallback = NeedNewPattern;
        }

        m_patterns.Add(go);

        // Runs before the count is incremented, so the death range it looks up belongs to this
        // pattern.
        GetPreviousDeath();

        m_currentPatternCount++;
    }

    /// <summary>
    /// Converts the current pattern's index into a meter range and places a dead-bot marker in the
    /// newest pattern for each saved death in that range. Each marker sits at a random fraction of
    /// the vector from the pattern origin to its EndTarget. The daily challenge returns early,
    /// which also avoids indexing Waves with its wave index of 98.
    /// </summary>
    void GetPreviousDeath()
    {
        if (State == LevelState.DailyChallenge)
            return;

        int beginMeter = PlanetTools.MeterfromPattern(m_currentWaveCount, m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count);
        int endMeter = PlanetTools.MeterfromPattern(m_currentWaveCount, m_currentPatternCount + 1, Waves[m_currentWaveCount].Difficulties.Count);
        List<int> meters = LocalSaveData.instance.GetDeathPositionBetween(beginMeter, endMeter);

        foreach (var meter in meters)
        {
            var bot = Instantiate(Resources.Load("LocalData/Deadbot"), m_patterns[m_patterns.Count - 1].transform) as GameObject;
            var botScript = bot.GetComponent<Deadbot>();
            botScript.Visual.sprite = m_player.GetSkin().DeathSprite;

            Vector3 localEnd = m_patterns[m_patterns.Count - 1].EndTarget.localPosition;
            bot.transform.localPosition = UnityEngine.Random.value * localEnd;
        }
    }

    static void SetCameraInfo(Planet p, PatternInfo Pattern)
    {
        p.ApplyCameraEffect = true;
        p.OverrideDefault = true;
    }

    /// <summary>
    /// Places the ship pattern at m_spawnPosition without mirroring and without touching
    /// m_currentPatternCount. Marker ID 100 becomes the Ship, and the other markers become planets.
    /// After the loop, the world position moves to the new spawn point and spawning continues 5
    /// units higher.
    /// </summary>
    void InstanciateShip()
    {
        PatternInfo go = Instantiate<PatternInfo>(Patterns.ShipPattern);
        go.transform.position = m_spawnPosition;

        float maxHeigt = 150;

        for (int i = 0; i < go.PlanetRoot.GetComponentsInChildren<PlanetInfo>().Length; i++)
        {
            PlanetInfo info2 = go.PlanetRoot.GetComponentsInChildren<PlanetInfo>()[i];
            Planet go2 = null;

            if (info2.ID != 100)
            {
                go2 = Instantiate<Planet>(Patterns.PlanetList[info2.ID], go.transform);
            }
            else
            {
                float launchShipBonus = 30 + 55;
                // The next pattern starts 150 + 85 = 235 above the ship marker.
                m_spawnPosition = info2.transform.position + new Vector3(0, maxHeigt + launchShipBonus, 0);
                // A Ship is stored as a Planet, so it is tracked in m_AllPlanets like the other
                // planets.
                go2 = Instantiate<Ship>(Patterns.Ship, go.transform);

                if (State != LevelState.DailyChallenge)
                {
                    HyperJumpAsteroidManager.BG.SetActive(false);
                    // Outside the daily challenge, the asteroid belt starts 30 above the ship,
                    // using the current wave's meteor, fuel, belt and gold settings.
                    HyperJumpAsteroidManager.transform.position = go.transform.position + info2.transform.localPosition + Vector3.up * 30;
                    HyperJumpAsteroidManager.gameObject.SetActive(true);
                    HyperJumpAsteroidManager.AsteroidBySquare = Waves[m_currentWaveCount].MeteorPerLine;
                    StartCoroutine(HyperJumpAsteroidManager.SpawnAsteroids(m_currentWaveCount, Waves[m_currentWaveCount].FuelRemovedPerAsteroid, Waves[m_currentWaveCount].BeltCount, Waves[m_currentWaveCount].GoldPerLine));
                    HyperJumpAsteroidManager.gameObject.SetActive(true);
                }
            }

            m_AllPlanets.Add(go2);

            Vector3 pos = info2.transform.localPosition;
            go2.transform.localPosition = pos;

            go2.transform.rotation = info2.transform.rotation;

            go2.ApplyCameraEffect = false;
            go2.CameraTargettable = info2.SetCameraTargetable;
            go2.CameraZoom = info2.CameraZoom;
            Destroy(info2.gameObject);
        }

        m_patterns.Add(go);

        m_worldPosition = m_spawnPosition;
        m_spawnPosition += new Vector3(0, 5f, 0);
    }

    /// <summary>
    /// In the daily challenge, reaching the ship ends the run as a win. Otherwise it records story
    /// progress of at least 1, clears every pattern except the ship and moves to the next wave,
    /// capped at the last one.
    /// </summary>
    public void LandOnShip()
    {
        if (State == LevelState.DailyChallenge)
        {
            m_player.RunInformation.DeathrReason = RunInformation.GetDailyFinished();
            OnGameOver(true);
            return;
        }

        m_cameraRoot.PlayerUI.MeterRoot.SetAddPattern(false);

        if (State == LevelState.Tuto)
        {
            TutoCanvas tutoCanvas = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
            tutoCanvas.Tips.text = "TUTO_ASTEROID";
            tutoCanvas.Appears(true, true);
        }

        int currentStoryProgression = ObscuredPrefs.GetInt("StoryProgression", 0);
        SaveManager.SetInt("StoryProgression", Mathf.Max(currentStoryProgression, 1));
        // Walks down from the second-to-last index, so removals do not shift the indexes still to
        // visit and the newest pattern (the ship) is kept. With five patterns it removes 3, 2, 1
        // and 0.
        for (int i = m_patterns.Count - 2; i >= 0; i--)
        {
            RemovePattern(i);
        }
        this.HyperJumpAsteroidManager.BG.transform.localPosition = Vector3.zero;
        m_resolvedPatternCount = 0;
        m_currentWaveCount = Mathf.Min(m_currentWaveCount + 1, Waves.Count - 1);
        m_currentPatternCount = 0;

        m_cameraRoot.PlayerUI.OnEnterShip();
    }


    /// <summary>
    /// Runs after LandOnShip has advanced the wave. It previews that wave's world (clamped to 1..3)
    /// and spawns two patterns above the ship.
    /// </summary>
    public void StartHyperjump()
    {
        var worldPath = "World/World" + string.Format("{0:D2}", Mathf.Clamp(m_currentWaveCount + 1, 1, 3));
        var worldToPreview = Resources.Load<World>(worldPath);

        this.HyperJumpAsteroidManager.gameObject.SetActive(true);
        m_cameraRoot.PatternWorld = worldToPreview;
        CreatePattern();
        CreatePattern();
    }

    public void OnEnterAthmosphere()
    {
        SetMeterRootInfo();
        // The wave index is clamped for the lookup, but the unclamped value is still passed to
        // OnWaveChange.
        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[Mathf.Min(m_currentWaveCount, Waves.Count - 1)].Difficulties.Count);
    }

    public void SetMeterRootInfo()
    {
        m_cameraRoot.PlayerUI.MeterRoot.SetAddPattern(true);
    }

    /// <summary>
    /// Restores the normal time scale, saves the asteroid manager's state, then hides it.
    /// </summary>
    public void EnterHyperSafeArea()
    {
        TimeManager.instance.SetDefaultTimeScale(1f);

        HyperJumpAsteroidManager.Save();
        HyperJumpAsteroidManager.OnHyperjumpFinished();
        HyperJumpAsteroidManager.gameObject.SetActive(false);
        m_cameraRoot.PlayerUI.OnSafeArea();
        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[m_currentWaveCount].Difficulties.Count);
    }

    public int GetCurrentWave()
    {
        return m_currentWaveCount;
    }

    /// <summary>
    /// For example, maxFuel 2 with 15 fuel per barrel gives 2 × 15 × 3 = 90.
    /// </summary>
    public float GetWaveFuelMax()
    {
        return Waves[m_currentWaveCount].maxFuel * m_fuelPerBarrel * 3;
    }

    /// <summary>
    /// Once more than six patterns exist, the oldest is dropped before the next is spawned, so the
    /// list settles at seven.
    /// </summary>
    public void NeedNewPattern()
    {
        m_resolvedPatternCount++;
        if (m_patterns.Count > 6)
        {
            RemovePattern(0);
        }

        PowerUpManager.instance.OnPatternFinished();
        CreatePattern();
    }

    public int GetProgression()
    {
        return m_cameraRoot.PlayerUI.MeterRoot.GetBestScore();
    }

    /// <summary>
    /// minHeight is the EndTarget height of the first active pattern ending above the player.
    /// Because the list is in spawn order, this is the nearest one. It stays 0 when there is none.
    /// </summary>
    public void Update()
    {
        if (m_patterns == null) return;

        float minHeight = 0;

        for (int i = 0; i < m_patterns.Count; i++)
        {
            if (!m_patterns[i].gameObject.activeInHierarchy) continue;

            if (m_patterns[i].EndTarget.transform.position.y > m_player.transform.position.y)
            {
                minHeight = m_patterns[i].EndTarget.transform.position.y;
                break;
            }
        }

        if (m_player.IsinGame() && m_curentBotCount > 0)
        {
            m_cameraRoot.PlayerUI.SetProgressionInformation(m_currentWaveCount, m_resolvedPatternCount, m_player.transform.position.y, minHeight, m_player.DailyCollectibleCount);
        }

        if (m_cameraRoot.IsGameStarted() && m_player.IsAlive())
        {
            m_player.RunInformation.AdvanceLocalPlayTime(Time.deltaTime);
        }
    }

    void CreatePattern()
    {
        InstanciatePattern();
    }

    /// <summary>
    /// Takes the pattern's planets out of m_AllPlanets before destroying it. Callers that remove
    /// several patterns go from high index to low.
    /// </summary>
    void RemovePattern(int id)
    {
        var planets = m_patterns[id].GetComponentsInChildren<Planet>();
        for (int i = 0; i < planets.Length; i++)
        {
            m_AllPlanets.Remove(planets[i]);
        }
        Destroy(m_patterns[id].gameObject);
        m_patterns.RemoveAt(id);
    }

    public void DestroyPlanet(Planet planet)
    {
        m_AllPlanets.Remove(planet);
        Destroy(planet.gameObject);
    }

    /// <summary>
    /// Fuel bonuses from patterns before the current count are treated as already paid.
    /// </summary>
    public void ReviveSetup()
    {
        m_startPowerUpPatternID = m_currentPatternCount;
    }

    /// <summary>
    /// Restarts the chain at the player's position plus offset. It removes all patterns, steps the
    /// count back by two, pays out pending fuel bonuses and spawns three fresh patterns. With an
    /// active power type, fuel accounting restarts three patterns back: a count of 8 gives a start
    /// of 5 and a count of 6.
    /// </summary>
    public void OnStartPowerUp(Player player, Vector3 offset)
    {
        m_spawnPosition = player.transform.position + offset;

        int removedPatternCount = 3;
        if (player.GetPowerType() != PowerUpType.None)
        {
            m_startPowerUpPatternID = m_currentPatternCount - removedPatternCount;
        }

        int patternCount = m_patterns.Count;

        HyperJumpAsteroidManager.gameObject.SetActive(false);
        for (int i = m_patterns.Count - 1; i >= 0; i--)
        {
            RemovePattern(i);
        }

        // Subtracts 2, because the right-hand side is evaluated first.
        m_currentPatternCount -= removedPatternCount - 1;
        m_resolvedPatternCount += 1;

        PowerUpFinishedToFuel();

        m_cameraRoot.PlayerUI.MeterRoot.AddMeters(50);
        // Clamped so that InstanciatePattern reaches the end-of-wave step at exactly the
        // difficulty count.
        m_currentPatternCount = Mathf.Min(m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count);
        for (int i = 0; i < removedPatternCount; i++)
        {
            InstanciatePattern();
        }
    }

    /// <summary>
    /// Only pays out when no power-up is active. Each pattern index from the start marker to the
    /// current count whose wave bonus is FUEL adds 3. Two such patterns give 6, which is multiplied
    /// by the fuel amplifier, and six batteries are spawned (based on the unamplified total).
    /// </summary>
    public void PowerUpFinishedToFuel()
    {
        if (m_player.GetPowerType() == PowerUpType.None)
        {
            float finalFuel = 0;
            for (int i = m_startPowerUpPatternID; i < m_currentPatternCount; i++)
            {
                if (Waves[m_currentWaveCount].GetNextPatternBonus(Mathf.Min(i, Waves[m_currentWaveCount].Difficulties.Count)) == BonusType.FUEL)
                {
                    finalFuel += 3;
                }
            }
            m_player.Tanker.AddFuel(finalFuel * m_player.Charac.GetFuelAmplificator());
            m_startPowerUpPatternID = m_currentPatternCount;

            for (int i = 0; i < finalFuel; i++)
            {
                m_player.Tanker.SpawnBattery(m_player, m_player.transform.position);
            }
        }
    }

    /// <summary>
    /// Spawns collectible 0 at a world position, with no parent.
    /// </summary>
    public GameObject SpawnCoin(Vector3 position)
    {
        return Instantiate(Patterns.CollectibleList[0], position, Quaternion.identity);
    }

    /// <summary>
    /// Schedules notifications when the app is paused and cancels them on resume. The pause menu
    /// only opens during a live run.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (m_cameraRoot.IsGameStarted() && m_player.IsAlive())
            {
                m_cameraRoot.PauseUI.Open();
            }

            NotificationManager.CalculateAndPushNotifications();
        }
        else
        {
            NotificationManager.CancelNotifications();
        }
    }

    void OnApplicationQuit()
    {
        NotificationManager.CalculateAndPushNotifications();
    }

    /// <summary>
    /// Respawns the chain 50 above the player. Daily challenge: among the last three patterns, each
    /// FUEL pattern lowers the collected count by three minus the daily collectibles still inside
    /// it, so a pattern with one left lowers it by 2. The count is then stepped back by three, to
    /// no less than 1. Other modes step back by two, clamped to the difficulty count. In every
    /// mode, three patterns follow.
    /// </summary>
    public void OnContinue()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 50, 0);

        int patternToPop = 3;
        int patternCount = m_patterns.Count;

        for (int i = m_patterns.Count - 1; i >= 0; i--)
        {
            if (State == LevelState.DailyChallenge && i >= patternCount - patternToPop) //3 last pattern contains a fuelbarrel each
            {
                if (m_patterns[i].Bonus == BonusType.FUEL)
                {
                    int dailyCollectibleInPattern = m_patterns[i].GetComponentsInChildren<Daily_Collectible>().Length;
                    m_player.DailyCollectibleCount -= (patternToPop - dailyCollectibleInPattern);
                }
            }
            RemovePattern(i);
        }
        // Invoked whether or not the count changed, so listeners refresh their display.
        m_player.OnDailyCollectiblePick.Invoke();

        if (State == LevelState.DailyChallenge)
        {
            m_currentPatternCount -= patternToPop;
            m_currentPatternCount = Mathf.Max(1, m_currentPatternCount);
        }
        else
        {
            m_currentPatternCount -= 2;
            m_currentPatternCount = Mathf.Min(m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count);
        }


        for (int i = 0; i < patternToPop; i++)
        {
            InstanciatePattern();
        }
    }

    /// <summary>
    /// In the daily challenge it keeps the better score and awards stars. A win gives 1 star.
    /// Collecting more than half the collectibles adds 1, using integer division, so 7 collectibles
    /// need at least 4. Collecting all of them adds another. A loss gives 0 stars.
    /// </summary>
    public void OnGameOver(bool win = false)
    {
        this.HyperJumpAsteroidManager.Save();

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_ReportBox_On_01", Vector3.zero);

        if (State == LevelState.DailyChallenge)
        {
            DisplayGameOverView(win);

            int previousBestScore = DailyChallengeManager.CurrentDailyChallengeData.Score;
            DailyChallengeManager.CurrentDailyChallengeData.Score = GetProgression() > previousBestScore ? GetProgression() : previousBestScore;

            int starCount = win ? 1 : 0;
            if (win)
            {
                if (m_player.DailyCollectibleCount > DailyChallengeWave.CollectibleCount / 2)
                {
                    ++starCount;
                }
                if (m_player.DailyCollectibleCount >= DailyChallengeWave.CollectibleCount)
                {
                    ++starCount;
                }
            }

            DailyChallengeManager.CurrentDailyChallengeData.StarCount = starCount;
            DailyChallengeManager.Save();
        }
        else
        {
            DisplayGameOverView(false);
        }

        m_cameraRoot.PlayerUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// A daily win disables continuing before the daily animation plays. Other modes record a death
    /// at the current progression.
    /// </summary>
    public void DisplayGameOverView(bool win = false)
    {
        m_cameraRoot.GameOverCanvas.gameObject.SetActive(true);
        m_cameraRoot.GameOverCanvas.Initialise(m_player);

        if (State == LevelState.DailyChallenge)
        {
            if (win)
            {
                m_player.RunInformation.CanContinue = false;
            }
            m_cameraRoot.GameOverCanvas.PlayGameOverAnimation_Daily(this, m_player.RunInformation.GetRunGold(), m_player.Charac.CurrentGold, m_player.RunInformation.DeathrReason, m_player, DailyChallengeWave.CollectibleCount, win);
        }
        else
        {
            m_cameraRoot.GameOverCanvas.PlayGameOverAnimation(this, GetProgression(), m_player.RunInformation.GetRunGold(), m_player.Charac.CurrentGold, m_player.RunInformation.DeathrReason, m_player);
            LocalSaveData.instance.AddDeath(GetProgression()); // This must be the last thing to be executed.
        }

        StringBuilder builder = new StringBuilder();
        foreach (var pattern in m_patterns)
        {
            builder.Append(pattern.name.Split('(')[0] + ",");
        }
    }

    /// <summary>
    /// Loads world 99 15 above the player and enables it with parallax.
    /// </summary>
    public void LoadEndWorld()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 15, 0);
        m_worldPosition = m_spawnPosition;
        CreateWorld(99);
        m_cameraRoot.CurrentWorld.EnableWorld();
        m_cameraRoot.CurrentWorld.ActivateParalax(true);
    }

    /// <summary>
    /// Uses the normal pattern path, so the credits pattern also increments the count and hooks its
    /// end trigger.
    /// </summary>
    public void SetCreditPattern()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 45, 0);
        InstanciateSpecifiquePattern(Patterns.CreditPattern);
    }

    /// <summary>
    /// The character is reloaded first, so the camera and UI update from the new data.
    /// </summary>
    public void OnModeSwap()
    {
        m_player.LoadCharac();

        m_cameraRoot.ChangeType(State);
        m_cameraRoot.PlayerUI.CharacChanged();
    }
}

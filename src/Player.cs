/*
 * Runs the bot the player controls for a whole run: it spawns from a launch pad, circles planets,
 * jumps, flies, spends reactor charges to pull itself toward the best-ranked planet, hyperjumps
 * between worlds, carries power-ups and dies. Update reads m_state each frame and hands work to
 * one Update* handler. Physics callbacks and public entry points called by other objects (Land,
 * LandOnShip, CollidWithMonster, the power-up and mega meteor methods) change that state. SetState
 * passes each change to OnStateChange, which ReloadSkin binds to the current skin; WaitBumper,
 * TakeOffRoutine and OnContinue assign m_state directly and skip that call. Initialise must supply
 * the LevelControler and find the CameraRoot before the first active Update, which does nothing
 * until SpawnCoroutine sets _isReadyForFirstLaunch.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Animator parameter hashes are computed once and shared by all instances, so SetBool calls
    /// avoid hashing strings every time.
    /// </summary>
    protected static readonly int IsJumpingHash = Animator.StringToHash("IsJumping");
    protected static readonly int OnStopHash = Animator.StringToHash("OnStop");
    protected static readonly int OnHyperJump = Animator.StringToHash("IsHyperJumping");

    /// <summary>
    /// Layer indices are stored in statics and filled in Awake; Kill moves the bot onto
    /// NoCollisionLayer so it stops colliding after death.
    /// </summary>
    protected static int DefaultCollision;
    protected static int NoCollisionLayer;
    
    public PlayerStatistique Charac;
    public ChallengeManager ChallengeManager;
    
    [HideInInspector] public Transform LaunchPoint;
    [HideInInspector] public int life;
    
    [Header("Debug")] 
    public float setAngle;
    private float m_lastAngle;
    public bool forceRotation;
    
    /// <summary>
    /// Planet the bot last landed on; Land sets it and Kill clears it. GetNearestPlanet ranks it
    /// four times lower so the bot prefers a new target.
    /// </summary>
    [HideInInspector] public Planet m_planet;
    /// <summary>
    /// Replaced by each GetNearestPlanet call and sorted best-first; UseReactor, UpdateGrappin and
    /// the marker code read element 0 as the current target.
    /// </summary>
    private List<Planet> m_nearestPlanets = new List<Planet>();
    /// <summary>
    /// Target that the reactor marker and mini UI show now; PointNearestPlanet compares against it
    /// so a new pooled marker is spawned only when the best target changes.
    /// </summary>
    private Planet m_nearestPlanet;
    

    [Header("Visual")] public SpriteRenderer Renderer;
    public SpriteRenderer EyesRenderer;
    public Transform VisualRoot;
    public GameObject VisualShadow;

    public Collider2D Collider;

    public GameObject Visor;

    [Header("Rotation")]
    public float initial_speed;
    /// <summary>
    /// Added to the sum of the planet and bot radii in Land when the bot is placed on the surface;
    /// a negative value sinks it slightly into the planet.
    /// </summary>
    public float OrbitOffset = -0.1f;
    /// <summary>
    /// Drag given to the body at the start of a jump; UpdateFlying lowers it to 0.2 and then to 0
    /// as the speed drops below SpeedDragCancel and half of it.
    /// </summary>
    public float InitialDrag = 0.3f;
    /// <summary>
    /// Seconds the bot stays in StartJump after a normal jump before UpdateJumping switches it to
    /// Flying.
    /// </summary>
    public float NoGravityDuration = 0.15f;

    public float SpeedDragCancel = 10;

    [Header("Magnetor")] 
    public Magnetor DefaultMagnetor;

    [Header("Jump")]
    public float force_jump;

    [HideInInspector]
    public float forceJumpBonus;

    public PadLauncher Launcher;
    
    [Header("Hyperjump")] 
    public float force_hyperjump = 25f;

    [Header("Reactor")] 
    public MicroReactor Reactor;

    public GameObject reactorTarget;
    private ReactorTarget m_currentReactorTarget;

    public ReactorUIPastille m_miniReactorUI;

    [Header("Bottle")] 
    public OxygenBottle Bottle;

    [Header("Fuel")] 
    public FuelTanker Tanker;

    public GameObject WorldUIPrefab;
    
    [Header("Bonus")] 
    public JumperShield Shield;

    public CashMachine CashMachine;

    [Header("Skin")] 
    public EyeRoot Eyes;
    public List<string> SkinName;

    [Header("Feedback")]
    public GameObject JumpFeedback;
    public GameObject HyperJumpFeedback;
    public GameObject HyperLandFeedback;
    public PlayerTrail PlayerTrail;
    public Transform FeetPosition;
    public GameObject[] HitFeedbacks;
    public GameObject Death_Particle;
    public ParticleSystem[] OverpowerFX;
    public ParticleSystem[] TakeOffFX;
    public GameObject PowerUpBurstFX;
    public CoinPerfectFeedback PerfectFeedback;

    public delegate void StateChangeAction(PlayerState state);

    public StateChangeAction OnStateChange;
    public System.Action OnMeteorEnter;
    public System.Action<ItemConsumeType> OnConsumeItem;

    /// <summary>
    /// Read through m_level, so it is only valid after Initialise.
    /// </summary>
    public int GetCoinMultiplicator => m_level.GetCoinMultiplicator;

    private PlayerState m_state;
    /// <summary>
    /// Countdown for StartJump; only UpdateJumping lowers it, so the very large values set
    /// elsewhere keep the bot in StartJump until another call changes the state.
    /// </summary>
    private float m_startJumpTimer;
    /// <summary>
    /// Copied from initial_speed at the start of each active Update; SetRotation(Transform) sets
    /// the sign of initial_speed, which picks the orbit direction.
    /// </summary>
    private float m_speed;
    private Rigidbody2D _rigidbody;
    private Animator _animator;
    private TrailRenderer _trail;
    private FMOD.Studio.EventInstance m_hyperFlyEvt;

    private bool _isWaitingForLaunch;
    private bool _isReadyForFirstLaunch;
    private Vector3 _initialLaunchPosition;
    /// <summary>
    /// Degrees turned around the current planet since landing, always added as a positive amount;
    /// it drives the 45 degree marker refresh and the break angle of bursting planets.
    /// </summary>
    private float m_rotatedAngle = 0f;
    /// <summary>
    /// Lowered by scaled delta time every active frame and starts at -1; Kill refuses to run and
    /// the shield refuses to absorb hits while it is above zero.
    /// </summary>
    private float m_invulnerabiltyTimer = -1;
    private LevelControler m_level = null;
    private CameraRoot m_cameraRoot;

    private Vector3 m_viewportPosition;
    private Vector3 m_previousPosition;
    private BasePowerUP m_powerup = null;

    /// <summary>
    /// In OnShip, taps are ignored until this reaches zero; LandOnShip sets it to 1 second and a
    /// valid tap sets it to float.MaxValue so the hyperjump cannot start twice.
    /// </summary>
    private float m_stateTimer = 0;
    /// <summary>
    /// Rolling window of the most recent distances to the grapple target; UpdateGrappin uses it to
    /// see when the bot has stopped getting closer.
    /// </summary>
    private List<float> m_previousDistToGrappin = null;

    public RunInformation RunInformation;

    /// <summary>
    /// While true, taps cannot jump or fire the reactor and the power-up chrono is not updated.
    /// </summary>
    private bool m_lockInput;

    public int DailyCollectibleCount;
    public int DailyCollectibleTotalCount;
    public System.Action OnDailyCollectiblePick;


    /// <summary>
    /// Exactly three markers created in Awake; UpdateTurning points them at up to three nearby
    /// planets and Jump hides them all.
    /// </summary>
    private List<ReactorUIPastille> m_planetePastille;
    private Skin m_curentSkin;

    /// <summary>
    /// Builds runtime helpers and loads the skin. SetState(OnStart) runs before ReloadSkin binds
    /// OnStateChange, so no callback fires there; ReloadSkin sends OnStart to the new skin itself.
    /// </summary>
    private void Awake()
    {
        Bottle.gameObject.SetActive(true);

        m_planetePastille = new List<ReactorUIPastille>();
        // The count of three matches the fixed loop in UpdateTurning, which indexes
        // m_planetePastille[0..2].
        for (int i = 0; i < 3; ++i)
        {
            m_planetePastille.Add(Instantiate(m_miniReactorUI));
            m_planetePastille[i].gameObject.SetActive(false);
        }
        
        RunInformation = new RunInformation();
        // Perfect events reported by the run statistics play the coin-perfect feedback.
        RunInformation.OnPerfect = PerfectFeedback.PlayFeedback;
        
        ChallengeManager.Initialise();
        
        SetState(PlayerState.OnStart);

        _rigidbody = GetComponentInChildren<Rigidbody2D>();
        _animator = GetComponent<Animator>();
        _trail = GetComponent<TrailRenderer>();

        DefaultCollision = LayerMask.NameToLayer("Default");
        NoCollisionLayer = LayerMask.NameToLayer("NoCollision");
        
        DefaultMagnetor.Initialise(this);
        PlayerTrail.ChangeTrailStat(0);

        if (_trail)
        {
            _trail.Clear();
        }

        ReloadSkin();
        ChangeEyes();
    }

    /// <summary>
    /// Passes the sprite index to the current skin; ReloadSkin must already have created
    /// m_curentSkin.
    /// </summary>
    public void AnimationSpriteChange(int spriteIndex)
    {
        m_curentSkin.SetSpriteIndex(spriteIndex);
    }

    /// <summary>
    /// Needs m_level, so it runs from Initialise. A daily challenge resets statistics instead of
    /// loading saved ones, and each gameplay component then reads its values for that mode.
    /// </summary>
    public void LoadCharac()
    {
        if (m_level.State == LevelState.DailyChallenge)
        {
            Charac.ResetForDailyChallenge();
        }
        else
        {
            Charac.LoadStatistics();
        }

        Reactor.LoadCharac(this, m_level.State);
        // Bottle capacity must be set before Bottle.Initialise below, which runs after it.
        Bottle.MaxFillAmount = Charac.GetBottleCapacity();
        Tanker.OnLoadCharac(this, m_level.State);
        // Refills with MaxReactorCharge * 100 units, after Reactor.LoadCharac has set that maximum
        // for the current mode.
        Reactor.Refill(Reactor.MaxReactorCharge * 100);
        Bottle.Initialise();
        CashMachine.LoadCharac(this, m_level.State);

        Shield.LoadCharac(this, m_level.State);
    }


    /// <summary>
    /// With no saved EyeID the last eye in the list is used, and the second argument is true
    /// exactly when that last eye is chosen; with five eyes and no save, id 4 is passed with true.
    /// </summary>
    public void ChangeEyes()
    {
        int eyeID = ObscuredPrefs.GetInt("EyeID", Eyes.Eyes.Count-1);
        Eyes.SetEye(eyeID, eyeID == Eyes.Eyes.Count - 1);
    }

    public Skin GetSkin()
    {
        return m_curentSkin;
    }
    
    /// <summary>
    /// Rebuilds the skin from Resources, rebinds OnStateChange to it and replays the pad spawn
    /// sequence; each call also reinitialises the Launcher and starts a new SpawnCoroutine.
    /// </summary>
    public void ReloadSkin()
    {
        if (m_curentSkin != null)
        {
            Destroy(m_curentSkin);
        }
        
        int key =  ObscuredPrefs.GetInt("SkinID", 0);

        // A stored SkinID of 100 picks a random skin from those unlocked; skin 0 is always in the
        // pool and others join when their SkinName entry is stored as true.
        if (key == 100)
        {
            List<int> unlockedSkins = new List<int>();
            unlockedSkins.Add(0);
            for (int i = 1; i < SkinName.Count; ++i)
            {
                bool unlocked = i == 0 || ObscuredPrefs.GetBool(SkinName[i]);
                if (unlocked)
                {
                    unlockedSkins.Add(i);
                }
            }

            key = unlockedSkins[Random.Range(0, unlockedSkins.Count)];
        }

        // The key is padded to three digits, so key 7 loads the Skin007 resource under the Skin
        // folder, created as a child of the bot.
        m_curentSkin = Instantiate(Resources.Load<Skin>("Skin/Skin"+ string.Format("{0:D3}", key)), transform);

        m_curentSkin.Initialise(Renderer, Eyes);
        m_curentSkin.OnStateChange(PlayerState.OnStart);
        // Assigning rather than adding means only the newest skin gets state changes.
        OnStateChange = m_curentSkin.OnStateChange;
        PlayerTrail.ChangeTrailColor(m_curentSkin.TrailGradient, m_curentSkin.GlowColor);
        
        Launcher.Initialise(this);
        StartCoroutine(SpawnCoroutine(Launcher.PadElements));
    }
    
    /// <summary>
    /// Must run before the first active Update: it stores the level, loads stats through LoadCharac
    /// (which reads m_level.State) and finds the CameraRoot that Update, IsUIClic and most handlers
    /// use.
    /// </summary>
    public void Initialise(LevelControler level)
    {
        m_level = level;
        
        LoadCharac();

        m_cameraRoot = FindObjectOfType<CameraRoot>();
        m_cameraRoot.PlayerUI.EnableChrono(false);
        
        Reactor.Initialise();

        PerfectFeedback.Initialise(this, m_cameraRoot.PlayerUI);
    }

    /// <summary>
    /// m_miniReactorUI is moved to the scene root so it no longer follows the bot's transform when
    /// the bot turns.
    /// </summary>
    private void Start()
    {
        Visor.SetActive(false);
        m_speed = 0.0f;
        _isWaitingForLaunch = true;
        m_miniReactorUI.gameObject.SetActive(false);
        m_miniReactorUI.transform.parent = null;
        
    }

    /// <summary>
    /// Hides the bot, waits half a real second, opens the pad door, fades the eyes in at 6 per
    /// second (about 0.17 s), then the body at 4 per second (0.25 s), closes the door and finally
    /// allows Update to run. Real-time waits keep it going whatever the time scale.
    /// </summary>
    private IEnumerator SpawnCoroutine(PadElements padElements)
    {
        Renderer.enabled = false;
        EyesRenderer.enabled = false;
        yield return new WaitForSecondsRealtime(0.5f);
        
        if (padElements != null)
        {
            yield return StartCoroutine(padElements.PadDoor.OpenCoroutine());
        }
        
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Color endColor = m_curentSkin.EyeColor;
        Color startColor = new Color(endColor.r, endColor.g, endColor.b, 0);

        EyesRenderer.enabled = true;
        for (float lerp = 0; lerp < 1; lerp += Time.unscaledDeltaTime * 6)
        {
            EyesRenderer.color = Color.Lerp(startColor, endColor, lerp);
            yield return wait;
        }
        
        // The loop stops as soon as lerp reaches 1 without drawing that step, so the final colour
        // is set here.
        EyesRenderer.color = endColor;
        
        endColor = Color.white;
        startColor = new Color(endColor.r, endColor.g, endColor.b, 0);
        
        Renderer.enabled = true;
        for (float lerp = 0; lerp < 1; lerp += Time.unscaledDeltaTime * 4)
        {
            Renderer.color = Color.Lerp(startColor, endColor, lerp);
            yield return wait;
        }

        Renderer.color = endColor;

        if (padElements != null)
        {
            yield return StartCoroutine(padElements.PadDoor.CloseCoroutine());
        }
        
        _isReadyForFirstLaunch = true;
    }

    /// <summary>
    /// Handlers are plain ifs in sequence, so a handler that changes m_state lets the next matching
    /// handler run in the same frame; for example UpdateJumping switching to Flying is followed at
    /// once by UpdateFlying.
    /// </summary>
    private void Update()
    {
        if (!_isReadyForFirstLaunch)
            return;

        m_invulnerabiltyTimer -= Time.deltaTime;

        m_viewportPosition = m_cameraRoot.mainCamera.WorldToViewportPoint(transform.position);

        if (m_state == PlayerState.Flying)
        {
            // Leaving the viewport (outside 0..1 on either axis) while Flying stores a space death
            // reason, holds the camera on the bot in cinematic mode and skips every state handler
            // for that frame.
            if (m_viewportPosition.x < 0 || m_viewportPosition.x > 1 || m_viewportPosition.y < 0 || m_viewportPosition.y > 1)
            {
                RunInformation.DeathrReason = RunInformation.GetKillReason(KillReason.SPACE);
                m_cameraRoot.SetCinematiqueMode(true);
                m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, Vector3.zero, true);
                StartCoroutine(ResetCameraRoutine());
                return;
            }
        }

        m_speed = initial_speed;

        if (m_powerup != null && !m_lockInput)
        {
            m_cameraRoot.PlayerUI.UpdateChrono(m_powerup.Duration);
        }

        // The visor shows only while the bot sits on a planet or waits on a bumper.
        Visor.SetActive(m_state == PlayerState.Turning || m_state == PlayerState.BumperWait);

        if (m_state == PlayerState.Grappin)
        {
            UpdateGrappin();
        }

        if (m_state == PlayerState.StartJump)
        {
            UpdateJumping();
        }

        if (m_state == PlayerState.Turning)
        {
            UpdateTurning();
        }

        if (m_state == PlayerState.Flying)
        {
            UpdateFlying();
        }

        if (m_state == PlayerState.OnShip)
        {
            UpdateShip();
        }

        if (m_state == PlayerState.OnStart)
        {
            UpdateStart();
        }

        if (m_state == PlayerState.HyperJump || m_state == PlayerState.HyperJumpAthmosphere)
        {
            UpdateHyperJump();
        }
        
        if(m_state == PlayerState.BumperWait)
        {
            UpdateBumper();
        }
        
        // Stored after the handlers; UpdateFlying uses it for the facing direction and
        // SetRotation(Transform) for the orbit direction on the next landing.
        m_previousPosition = transform.position;
    }

    /// <summary>
    /// Leaves the cinematic camera on for one scaled second after the bot leaves the screen.
    /// </summary>
    private IEnumerator ResetCameraRoutine()
    {
        yield return new WaitForSeconds(1);
        m_cameraRoot.SetCinematiqueMode(false);
    }

    /// <summary>
    /// Assumes m_planet is a JumperBumper, as WaitBumper sets the state only for a bumper. The bot
    /// keeps the bumper's up axis, so Jump launches along it with the bumper's own force when the
    /// player taps outside the UI.
    /// </summary>
    private void UpdateBumper()
    {
        JumperBumper bumper = m_planet as JumperBumper;

        transform.up = m_planet.transform.up;

        if (Input.GetMouseButtonDown(0) && !IsUIClic())
        {
            bumper.Bump(this);
            Jump(bumper.JumpForce);
        }
    }

    private void SetState(PlayerState state)
    {
        m_state = state;
        
        if (OnStateChange != null)
        {
            OnStateChange.Invoke(m_state);
        }
    }
    
    /// <summary>
    /// The current world updates the hyperjump every frame. Fuel running out kills only in
    /// HyperJump; HyperjumpSafeArea moves the bot to HyperJumpAthmosphere, which skips this check.
    /// </summary>
    private void UpdateHyperJump()
    {
        m_cameraRoot.CurrentWorld.UpdateHyperJump(this);
        
        if (m_state == PlayerState.HyperJump && Tanker.CurrentFuelCharge <= 0)
        {
            m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);
            // The death text gets destroyed asteroids and remaining ones for the current wave,
            // read at index wave - 1; with BeltCount 20 and 12 collided lines, 8 remain.
            RunInformation.DeathrReason = TranslationBase.Instance.GetTranslationFor("Kill_Fuel",new string[]{LocalSaveData.instance.AsteroidDestroyCount.ToString(),(m_level.Waves[m_level.GetCurrentWave()-1].BeltCount - LocalSaveData.instance.AsteroidLineCollide).ToString()});
            LocalSaveData.instance.AsteroidRemainingCount = m_level.Waves[m_level.GetCurrentWave()-1].BeltCount - LocalSaveData.instance.AsteroidLineCollide;
            Kill("Death_Explode");
            RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Asteroid_Death_01");
            m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(0, 0.25f);
        }
    }

    public void SetHyperjumpParameters()
    {
        Tanker.SetHyperjumpParameters();
    }

    /// <summary>
    /// Audio progression is set one above the current wave index, and a small upward force is
    /// applied on entry.
    /// </summary>
    public void OnEnterAthmosphere()
    {
        AudioControler.instance.SetProgression(m_level.GetCurrentWave() + 1);
        m_level.OnEnterAthmosphere();
        _rigidbody.AddForce(new Vector2(0, 10));
    }

    /// <summary>
    /// Marks the tanker safe and moves to HyperJumpAthmosphere, which stops the fuel check and
    /// makes the next Land call run OnHyperLand.
    /// </summary>
    public void HyperjumpSafeArea()
    {
        m_level.EnterHyperSafeArea();
        Tanker.Safe = true;
        _rigidbody.AddForce(new Vector2(0, 10));
        SetState(PlayerState.HyperJumpAthmosphere);
    }

    /// <summary>
    /// When the no-gravity countdown ends, SetFlyingState informs the bottle before switching to
    /// Flying.
    /// </summary>
    private void UpdateJumping()
    {
        m_startJumpTimer -= Time.deltaTime;
        if (m_startJumpTimer < 0)
        {
            SetFlyingState();
        }
    }

    /// <summary>
    /// Grapple target is element 0 from the GetNearestPlanet call made before UseReactor; it is not
    /// recomputed here. Once ten distances are stored, the planet's OnCollid is forced when the
    /// current distance is not smaller than any of them; with the last ten all 3.0 and the current
    /// 3.0, the bot has stalled and collides.
    /// </summary>
    private void UpdateGrappin()
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, Vector3.zero, false);

        if (m_nearestPlanets.Count == 0)
        {
            return;
        }
        
        float dist = (transform.position - m_nearestPlanets[0].transform.position).magnitude;

        if (m_previousDistToGrappin == null) m_previousDistToGrappin = new List<float>();

        if (m_previousDistToGrappin.Count >= 10)
        {
            foreach(float val in m_previousDistToGrappin)
            {
                if(val > dist)
                {
                    // Returning right after adding means the foreach never carries on over the
                    // changed list.
                    m_previousDistToGrappin.Add(dist);
                    if (m_previousDistToGrappin.Count > 10)
                        m_previousDistToGrappin.RemoveAt(0);

                    return;
                }
            }

            m_nearestPlanets[0].OnCollid(this);
        }

        // After a forced collision the distance is still appended without trimming, so the window
        // can hold eleven entries.
        m_previousDistToGrappin.Add(dist);
    }

    /// <summary>
    /// Each frame: oxygen is checked first, then the active power-up's input, then normal reactor
    /// taps, then the target marker, drag and facing are updated.
    /// </summary>
    private void UpdateFlying()
    {
        // The bottle is told whether reactor charges remain; a false result means the shield saves
        // the bot or it dies in space.
        if (!Bottle.UpdateBottle(Reactor.ChargeCount() > 0))
        {

            if (Shield.gameObject.activeInHierarchy && m_powerup == null)
            {
                Shield.OnConsume(this);
                OnConsumeItem.Invoke(ItemConsumeType.BONUS_SHIELD);

                // A shield save grapples toward the best planet within 200 units and grants half a
                // second of invulnerability.
                if (m_state == PlayerState.Flying || m_state == PlayerState.StartJump && !m_lockInput)
                {
                    m_previousDistToGrappin = new List<float>();

                    GetNearestPlanet(transform.position, 200);
                    UseReactor();

                    m_invulnerabiltyTimer = 0.5f;
                }
            }
            else
            {
                RunInformation.DeathrReason = RunInformation.GetKillReason(KillReason.SPACE);
                Kill("Death");
            }
            return;
        }

        // Propulsor flight uses heavy drag 12, and each tap is a 60-unit upward impulse.
        if (m_powerup != null && m_powerup.PowerType == PowerUpType.Propulsor)
        {
            _rigidbody.drag = 12;
            if(Input.GetMouseButtonDown(0))
            {
                _rigidbody.AddForce(Vector2.up * 60, ForceMode2D.Impulse);
                (m_powerup as Propulsor).OnTap();
            }
        }
        else if (m_powerup != null && m_powerup.PowerType == PowerUpType.esquivator)
        {
            if (Input.GetMouseButtonDown(0) && !IsUIClic())
            {
                (m_powerup as Esquivator).Switch(this);
            }

            // The camera is offset 6 units sideways, positive x when the Esquivator reports
            // OnLeft, and 12 units up, and is snapped there at once.
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3((((m_powerup as Esquivator).OnLeft ? 1 : -1) * 6), 12, 0), false);
            m_cameraRoot.SetPosition(transform.position + new Vector3((((m_powerup as Esquivator).OnLeft ? 1 : -1) * 6), 12, 0));
        }
        else if (Input.GetMouseButtonDown(0) && !IsUIClic() && m_nearestPlanets.Count > 0 && !m_lockInput)
        {
            if (Reactor.ChargeCount() > 0)
            {
                // Line-of-sight checks are skipped only with the Eclator power-up, so blockers do
                // not hide targets then.
                bool checkRaycast = m_powerup == null || (m_powerup.PowerType != PowerUpType.Eclator);
                
                GetNearestPlanet(transform.position, 40, checkRaycast);
                if (m_nearestPlanets.Count > 0)
                {
                    UseReactor();
                    ChallengeManager.OnReactorConsume();
                    Reactor.UseCharge();
                    return;
                }
            }
            else
            {
                Reactor.OnNoCharge();
            }
        }

        PointNearestPlanet();

        // Two drag steps: below SpeedDragCancel drag is 0.2, below half of it drag is 0. With the
        // default 10, a speed of 7 gets 0.2 and a speed of 3 ends at 0.
        if (_rigidbody.velocity.magnitude < SpeedDragCancel)
        {
            _rigidbody.drag = 0.2f;
        }

        if (_rigidbody.velocity.magnitude < SpeedDragCancel / 2.0f)
        {
            _rigidbody.drag = 0;
        }

        // Negated movement since last frame; displacements of 0.015 or less are ignored so a
        // nearly still bot keeps its last facing.
        Vector3 currentDirection = -(transform.position - m_previousPosition);

        if (currentDirection.magnitude > 0.015f)
        {
            SetRotation(currentDirection);
        }
    }

    public void Freeze()
    {
        _rigidbody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Works only from Flying or StartJump and reads m_nearestPlanets[0], so the list must hold a
    /// target. Velocity is cleared before the impulse, so the pull toward the planet is always
    /// exactly ReactorForce.
    /// </summary>
    private void UseReactor()
    {
        if (m_state != PlayerState.Flying && m_state != PlayerState.StartJump)
            return;
            
        SetState(PlayerState.Grappin);

        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Reactor_Tap_01");

        _rigidbody.velocity = Vector2.zero;
        _rigidbody.AddForce(
            (m_nearestPlanets[0].transform.position - transform.position).normalized * Reactor.ReactorForce,
            ForceMode2D.Impulse);
        SetRotation(-(m_nearestPlanets[0].transform.position - transform.position).normalized);

        Bottle.OnUseReactor();

        m_previousDistToGrappin = new List<float>();
        SetState(PlayerState.Grappin);
        m_startJumpTimer = 0.15f+20; //Long value for meteor
        _rigidbody.drag = 0;
    }

    /// <summary>
    /// Refreshes the reactor marker for the best target within 40 units. A changed target closes
    /// the old marker and takes a new one from the pool; when no target is left, the marker and
    /// mini UI are removed once.
    /// </summary>
    private void PointNearestPlanet(bool activeReactor = true)
    {
        m_nearestPlanets.Clear();

        GetNearestPlanet(transform.position, 40);

        if (m_nearestPlanets.Count > 0)
        {
            if (m_nearestPlanet != m_nearestPlanets[0])
            {
                m_nearestPlanet = m_nearestPlanets[0];
                ResetReactorTarget(false);
                m_currentReactorTarget = PoolManager.instance.GetObject(reactorTarget, m_nearestPlanet.transform.position, Quaternion.identity).GetComponent<ReactorTarget>();
                m_miniReactorUI.gameObject.SetActive(true);
            }

            m_miniReactorUI.SetTarget(m_nearestPlanet.transform, transform, m_cameraRoot.mainCamera);
        }
        else if (m_nearestPlanet != null)
        {
            ResetReactorTarget(false);
            m_nearestPlanet = null;
            m_miniReactorUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies every level planet and sorts by distance * 100 / weight, where the planet last landed
    /// on has its weight multiplied by 0.25. That planet at distance 10 scores 4000, while another
    /// at distance 30 with weight 1 scores 3000 and comes first. Then planets that are not
    /// targetable or lie beyond margin (raw distance) are removed.
    /// </summary>
    void GetNearestPlanet(Vector3 centerPosition, float margin = 30, bool checkRaycast = false)
    {
        m_nearestPlanets = new List<Planet>(m_level.GetAllPlanet());
        m_nearestPlanets.Sort((t1, t2) => ((t1.transform.position - centerPosition).magnitude * 100.0f / (t1.DistanceWeigt * (t1 == m_planet ? 0.25f : 1))).CompareTo((t2.transform.position - centerPosition).magnitude * 100.0f / (t2.DistanceWeigt * (t2 == m_planet ? 0.25f : 1))));

        // Walks backwards so RemoveAt never shifts entries that have not been visited yet.
        for (int i = m_nearestPlanets.Count - 1; i >= 0; --i)
        {
            Planet planet = m_nearestPlanets[i];
            if (!planet.Targetable || (planet.transform.position - centerPosition).magnitude > margin)
            {
                m_nearestPlanets.RemoveAt(i);
            }

            else if(checkRaycast)
            {
                // Mask with only the Default layer's bit, the same as 1 shifted left by that layer
                // index.
                int layerMask = (int)Mathf.Pow(2, LayerMask.NameToLayer("Default"));
                // Cast from the bot, not from centerPosition, toward each planet. Hits are checked
                // in the order returned: a Pickmob hit drops the planet, and a Planet or Bumper
                // hit ends the check and keeps it.
                foreach (RaycastHit2D hit in Physics2D.RaycastAll(transform.position, planet.transform.position - transform.position, margin, layerMask))
                {
                    if (hit.collider != null)
                    {

                        if (hit.collider.tag == "Pickmob")
                        {
                            m_nearestPlanets.RemoveAt(i);
                            break;
                        }
                        else if (hit.collider.tag == "Planet" || hit.collider.tag == "Bumper")
                        {
                            break;
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Before the first launch only the pad launcher is advanced, using scaled time.
    /// </summary>
    private void UpdateStart()
    {
        Launcher.Advance(Time.deltaTime);
    }

    public void SkipJump()
    {
        m_level.OnPrepareFirstJump();
    }

    /// <summary>
    /// When the pad has a reactor, waits for it to open with the start-jump data before telling
    /// challenges and the level that the first jump is being prepared.
    /// </summary>
    public IEnumerator OnChargeTakeOffCoroutine()
    {
        if (Launcher.PadElements != null && Launcher.PadElements.activateReactor)
        {
            yield return StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.OpenCoroutine(Charac.GetStartJumpData()));
        }

        ChallengeManager.OnJumpStart();
        m_level.OnPrepareFirstJump();
    }

    public void OnCancelJump()
    {
        Launcher.Cancel();
        m_cameraRoot.OnJumpCancel();
    }

    /// <summary>
    /// Starts the run: fly sound, 1.3 seconds of invulnerability for the takeoff, TakeOffRoutine,
    /// then run stats, shield and tanker first-jump hooks, and saves the character statistics.
    /// </summary>
    public void OnPadTakeOff(float percent)
    {
        m_cameraRoot.OnJumpConfirm();

        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Cosmobot_01");
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_LaunchBase_01");
        m_hyperFlyEvt = RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
        m_hyperFlyEvt.start();
        
        m_invulnerabiltyTimer = 1.3f;

        StartCoroutine(TakeOffRoutine(percent));

        RunInformation.OnStartRun();
        Shield.FirstJump(this);
        Tanker.FirstJump(this);
        Charac.SaveStatistics();
    }

    /// <summary>
    /// The booleans from the reactor and cash machine first-jump calls are not used. After the
    /// first wave, hyperjump visuals start, and the level's FirstJump follows one scaled second
    /// later.
    /// </summary>
    public void ConsumeItems()
    {
        if (Reactor.FirstJump(this))
        {
        }

        if (CashMachine.FirstJump(this))
        {
        }

        if (m_level.GetCurrentWave() > 0)
        {
            m_cameraRoot.HyperJumpRoot.StartHyperJump();
            m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1, 0.25f);
        }

        StartCoroutine(TakeOffToSpace());
    }

    private IEnumerator TakeOffToSpace()
    {
        yield return new WaitForSeconds(1f);
        m_level.FirstJump();
    }

    /// <summary>
    /// A pad percent above 0.97 counts as a perfect start. After 1.2 s the level runs its
    /// first-jump sequence, then the bot jumps with 2.05 times force_jump.
    /// </summary>
    private IEnumerator TakeOffRoutine(float percent)
    {
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            PlayerTrail.ChangeTrailStat(0);
        }

        if (percent > 0.97f)
        {
            m_cameraRoot.PlayerUI.PlayPerfect();
            ChallengeManager.OnPerfectStart();
            if (Launcher.PadElements != null && Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0 && Launcher.PadElements.activateReactor)
            {
                StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.CloseCoroutine(percent, true));
            }
        }
        else
        {
            if (Launcher.PadElements != null && Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0 && Launcher.PadElements.activateReactor)
            {
                StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.CloseCoroutine(percent, false));
            }
        }
        
        yield return new WaitForSeconds(1.2f);

        ChallengeManager.OnTakeOff();
        yield return m_level.StartFirstJump(percent, Charac.GetStartJumpData());
        Instantiate(HyperJumpFeedback, FeetPosition.position, FeetPosition.rotation);
        Jump(force_jump * 2.05f);

        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            PlayerTrail.ChangeTrailStat(0);
        }
        
        _rigidbody.drag = 0;

        Bottle.ConsumeOxygen = false;
        // Set without SetState, so the skin is not notified; this state makes the next Land call
        // run OnHyperLand.
        m_state = PlayerState.HyperJumpAthmosphere;

        yield return new WaitForSecondsRealtime(0.95f);
    }

    public void OnhitPinata(PadPunchingBag padPunchingBag)
    {
        StartCoroutine(padPunchingBag.AddContent(Launcher.GetValue()));
    }

    /// <summary>
    /// After LandOnShip's one second delay, a tap outside the UI starts the fly sound, readies the
    /// tanker and runs HyperjumpRoutine.
    /// </summary>
    private void UpdateShip()
    {
        m_stateTimer -= Time.deltaTime;
        if (Input.GetMouseButtonDown(0) && m_stateTimer < 0 && !IsUIClic())
        {
            m_hyperFlyEvt = RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
            m_hyperFlyEvt.start();
            
            m_stateTimer = float.MaxValue;
            SetHyperjumpParameters();
            StartCoroutine(HyperjumpRoutine());
        }
    }
    
    /// <summary>
    /// Slows time to 0.05 for 2.5 real seconds while the camera zooms out and overpower effects
    /// play, then enters HyperJump, restarts the fly sound and launches along up with
    /// force_hyperjump. After 0.1 scaled seconds the level changes world.
    /// </summary>
    private IEnumerator HyperjumpRoutine()
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperLauch_01");
        m_level.StartHyperjump();
        m_cameraRoot.SetTarget(this.transform, CameraTriggerType.Player, new Vector3(0, 5, 0), false);
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 15, 0.3f).UnscaledTime = true;
        VisualShadow.SetActive(false);
        m_startJumpTimer = 0.15f;
        FXsUtilities.Play(OverpowerFX);

        TimeManager.instance.SetTimeScale(0.05f, 2.5f);

        yield return new WaitForSecondsRealtime(2.5f);

        SetState(PlayerState.HyperJump);

        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1,0.25f);

        _animator.SetBool(OnHyperJump, true);

        TimeManager.instance.SetTimeScale(1, float.MaxValue);

        Instantiate(HyperJumpFeedback, FeetPosition.position, FeetPosition.rotation);

        // The older fly instance is stopped and released before a new one is made, so only one
        // loop keeps playing.
        m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);
        m_hyperFlyEvt.release();
        m_hyperFlyEvt = RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
        m_hyperFlyEvt.start();
        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.drag = 0;
        _rigidbody.AddForce(transform.up * force_hyperjump, ForceMode2D.Impulse);
        PlayerTrail.ChangeTrailStat(3);

        yield return new WaitForSeconds(0.1f);

        TimeManager.instance.SetTimeScale(0f, 0.2f);

        m_level.ChangeWorld();

        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 15, 0.8f);
        m_cameraRoot.SetTarget(this.transform, CameraTriggerType.Player, new Vector3(0, 10, 0), false);
    }

    /// <summary>
    /// Runs from Land on the first landing after a hyperjump. Time slows, input locks and is
    /// released after 1.25 real seconds except in the tutorial, where it stays locked until
    /// LockInput is called.
    /// </summary>
    private void OnHyperLand()
    {
        EnableWorldParalax();
        m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);

        Instantiate(HyperLandFeedback, VisualRoot.position, VisualRoot.rotation);
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_FirstLanding_01");

        AudioControler.instance.SetProgression(m_level.GetCurrentWave() + 1);

        m_level.SetMeterRootInfo();

        TimeManager.instance.SetTimeScale(0.05f, 1);
        m_lockInput = true;
        if (m_level.State != LevelState.Tuto)
        {
            StartCoroutine(LockInputRoutine(false, 1.25f));
        }

        m_cameraRoot.CurrentWorld.EnteredAthmospher = true;
        m_cameraRoot.CurrentWorld.GlobalBG.GetComponent<ParalaxRoot>().enabled = true;

        int maxindex = ObscuredPrefs.GetInt("StoryProgression", 0);
        if (m_level.GetCurrentWave() > 0)
        {
            // Story progression is raised to at least 3 and never lowered.
            SaveManager.SetInt("StoryProgression", Mathf.Max(maxindex,3));
            m_cameraRoot.HyperJumpRoot.StopHyperJump();
        }

        // Outside daily challenges and after wave 0, a new best wave gets the dialogue and any
        // other wave the world banner. SetBestWave runs afterwards, so the comparison sees the old
        // best.
        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge && m_level.GetCurrentWave() > 0)
        {
            if (Charac.GetBestWave() < m_level.GetCurrentWave())
            {
                m_cameraRoot.Dialogue.OnNewWave(m_level.GetCurrentWave());
            }
            else
            {
                StartCoroutine(NewWorldUI());
            }
        }
        
        Charac.SetBestWave(m_level.GetCurrentWave());
    }

    /// <summary>
    /// Shows the world entry banner for the current wave; wave 0 shows nothing.
    /// </summary>
    private IEnumerator NewWorldUI()
    {
        if (m_level.GetCurrentWave() == 0)
        {
            yield break;
        }
        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUp_New_01");
        GameObject tutoCanvas = Instantiate(WorldUIPrefab);
        WorldEnterRoot enterRoot = tutoCanvas.GetComponentInChildren<WorldEnterRoot>();

        enterRoot.Initialise(m_level.GetCurrentWave());
        yield return new WaitForSeconds(0.3f);
    }
    public void LockInput(bool Locked)
    {
        m_lockInput = Locked;
    }

    /// <summary>
    /// The unlock uses real time. Calls are not cancelled, so an earlier pending routine can unlock
    /// before a later duration ends.
    /// </summary>
    public void LockInputFor(float duration)
    {
        LockInput(true);
        StartCoroutine(LockInputRoutine(false, duration));
    }

    private IEnumerator LockInputRoutine(bool lockInput, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        m_lockInput = lockInput;
    }
    private void EnableWorldParalax()
    {
        m_cameraRoot.CurrentWorld.ActivateParalax(true);
    }

    /// <summary>
    /// Taps in the top or bottom 5% of the screen count as UI, so viewport y 0.97 returns true;
    /// otherwise any event-system hit on the UI or LoadingScene layer does.
    /// </summary>
    public bool IsUIClic()
    {
        PointerEventData clicData = new PointerEventData(EventSystem.current);
        clicData.position = Input.mousePosition;

        Vector3 position = m_cameraRoot.mainCamera.ScreenToViewportPoint(Input.mousePosition);
        if (position.y > 0.95f || position.y < 0.05f)
        {
            return true;
        }

        List<RaycastResult> raycasts = new List<RaycastResult>();

        EventSystem.current.RaycastAll(clicData, raycasts);
        foreach (RaycastResult ray in raycasts)
        {
            if (ray.gameObject.layer == LayerMask.NameToLayer("UI") || ray.gameObject.layer == LayerMask.NameToLayer("LoadingScene"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stops orbiting but still lets UpdateTurning accept a tap to jump.
    /// </summary>
    public void StopRotation()
    {
        _isWaitingForLaunch = true;
    }
    
    /// <summary>
    /// The jump tap is checked before the waiting and null-planet guards, so a bot that does not
    /// orbit can still jump.
    /// </summary>
    private void UpdateTurning()
    {
        if (!IsUIClic() && !m_lockInput && Input.GetMouseButtonDown(0))
        {
            Jump(force_jump + forceJumpBonus);
            return;
        }

        if (_isWaitingForLaunch)
            return;

        if (m_planet == null)
            return;
        if (forceRotation)
        {
            transform.RotateAround(m_planet.transform.position, Vector3.forward, setAngle - m_lastAngle);
            m_lastAngle = setAngle;
        }
        else
        {
            // Turns by m_speed * dt / planet scale degrees, so larger planets turn slower; speed
            // 90 on a scale-3 planet gives 30 degrees per second. The bot's up is then pointed
            // away from the planet centre.
            transform.RotateAround(m_planet.transform.position, Vector3.forward,
                m_speed * Time.deltaTime / m_planet.transform.localScale.x);
            transform.up = transform.position - m_planet.transform.position;
        }

        m_rotatedAngle += Mathf.Abs(m_speed * Time.deltaTime / m_planet.transform.localScale.x);

        // After 45 degrees, each frame points the three markers at the best planets within 50
        // units of the current planet and hides markers with no planet.
        if (m_rotatedAngle > 45)
        {

            GetNearestPlanet(m_planet.transform.position, 50);
            for (int i = 0; i < 3; ++i)
            {
                if (m_nearestPlanets.Count > i)
                {
                    m_planetePastille[i].SetTarget(m_nearestPlanets[i].transform, m_planet.transform, m_cameraRoot.mainCamera);
                }
                else
                {
                    m_planetePastille[i].gameObject.SetActive(false);
                }
            }

        }


        // A bursting planet's burst display follows the turned angle; going past the absolute
        // BreakAngle throws the bot off and destroys the planet.
        if (m_planet.PlanetStyle == PlanetType.Bursting)
        {
            m_planet.SetBurstAngle(m_rotatedAngle);
            if (m_rotatedAngle > Mathf.Abs(m_planet.BreakAngle))
            {
                Jump(force_jump);
                DestroyPlanet();
                RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_PlanetBomb_Explode_01");
            }
        }
    }

    public void SetRotation(Vector3 LookDirection)
    {
        VisualRoot.transform.rotation = Quaternion.Euler(0, 0, MelleriaTools.GetAngle(LookDirection));
    }

    /// <summary>
    /// Launches along transform.up. The markers are hidden and the planet is told first; the body
    /// turns Dynamic with InitialDrag and the bot enters StartJump for NoGravityDuration.
    /// </summary>
    private void Jump(float jumpForce)
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Dash_01");

        DefaultMagnetor.OnJump();

        foreach (ReactorUIPastille pastille in m_planetePastille)
        {
            pastille.gameObject.SetActive(false);
        }
        
        if (m_planet != null)
        {
            m_planet.OnJump();
        }

        VisualShadow.SetActive(false);
        
        PlayerTrail.ChangeTrailStat(2);

        Instantiate(JumpFeedback, VisualRoot.position, VisualRoot.rotation);

        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.drag = InitialDrag;
        _rigidbody.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);

        _animator.SetBool(IsJumpingHash, true);

        // Outside OnStart the camera follows only when there is no planet or the planet allows
        // camera targeting; the first launch uses a higher offset of 8.
        if (m_state != PlayerState.OnStart)
        {
            if (m_planet == null || m_planet.CameraTargettable)
            {
                m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 5, 0), false);
            }
        }
        else
        {
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 8, 0), false);
        }

        SetState(PlayerState.StartJump);
        m_startJumpTimer = NoGravityDuration;

        if (m_powerup != null && m_powerup.PowerType == PowerUpType.Destructor)
        {
            m_startJumpTimer = 0.15f + 20;//Long value for meteor
        }
    }

    /// <summary>
    /// Unlike Jump, this clears velocity first and skips the sound, feedback and planet hooks;
    /// StartJump then lasts 0.5 s.
    /// </summary>
    public void Addforce(float jumpForce)
    {
        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.drag = InitialDrag;
        _animator.SetBool(IsJumpingHash, true);

        _rigidbody.velocity = Vector2.zero;
        _rigidbody.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);
        SetState(PlayerState.StartJump);
        m_startJumpTimer = 0.5f;
    }

    /// <summary>
    /// Lands on the collider's planet: resets the turn angle, refills oxygen and reactor, and
    /// places the bot on the surface. Callers must pass a non-null collider, since it is used
    /// before the null check.
    /// </summary>
    public void Land(CircleCollider2D planetCollider)
    {
        m_rotatedAngle = 0;

        DefaultMagnetor.OnDefaultLand();

        ResetReactorTarget(false);

        m_miniReactorUI.gameObject.SetActive(false);

        PlayerTrail.ChangeTrailStat(1);

        Bottle.Refill();

        RunInformation.OnLand();

        // The first landing after a hyperjump runs OnHyperLand; other non-bumper landings play a
        // squash tween from scale 0.15 to 1 over 0.25 s.
        if (m_state == PlayerState.HyperJumpAthmosphere)
        {
            OnHyperLand();
        }
        else
        {
            var jumper = planetCollider.gameObject.GetComponent<JumperBumper>();
            if (jumper == null)
            {
                var walk = new List<Keyframe>();
                walk.Add(new Keyframe(0, 0, 0, 0));
                walk.Add(new Keyframe(1, 1, 2, 0));
                TweenScaleTime.AddTween(gameObject, 0.15f, 1.0f, 0.25f, walk.ToArray());
            }
        }
        
        if (!planetCollider)
            return;

        m_rotatedAngle = 0;
        SetState(PlayerState.Turning);

        VisualShadow.SetActive(true);

        _rigidbody.velocity = Vector2.zero;
        // Kinematic so physics stops moving the bot while UpdateTurning drives its position.
        _rigidbody.bodyType = RigidbodyType2D.Kinematic;
        Vector3 direction = transform.position - planetCollider.transform.position;

        // Distance from centre is planet radius * scale + bot radius * 0.1 + OrbitOffset; a planet
        // radius of 0.5 at scale 4, a bot radius of 2 and the -0.1 offset give 2.1.
        float size = planetCollider.radius * planetCollider.transform.lossyScale.x;
        float botSize = GetComponentInChildren<CircleCollider2D>().radius * 0.1f;

        transform.position = planetCollider.transform.position + (direction.normalized * (size + botSize + OrbitOffset));
        _animator.SetBool(IsJumpingHash, false);
        _animator.SetBool(OnHyperJump, false);

        m_planet = planetCollider.gameObject.GetComponent<Planet>();

        // Uses the approach direction from the last frame to set the orbit sense before the up
        // axis is changed.
        SetRotation(planetCollider.transform);
        transform.up = transform.position - planetCollider.transform.position;

        if (m_planet)
        {
            if (m_planet.PlanetStyle != PlanetType.Bumper)
            {
                ChallengeManager.OnLand();
            }

            if (m_planet != null && m_planet.CameraTargettable)
            {
                m_cameraRoot.SetTarget(m_planet.transform, CameraTriggerType.Target, new Vector3(0, 5, 0), false);
                float zoom = m_planet.CameraZoom;

                // When PlanetTools.IsIphoneX returns true, the zoom is 4 units larger.
                if (PlanetTools.IsIphoneX())
                {
                    zoom += 4.0f;
                }

                TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, zoom, 0.8f).UnscaledTime = true;
            }

            
            // Reactor refill is the planet's charge times the character's amplifier, truncated to
            // an int.
            Reactor.Refill((int)(m_planet.GiveCharge() * Charac.GetReactorAmpli()));
            if (m_planet.PlanetStyle == PlanetType.Simple || m_planet.PlanetStyle == PlanetType.Bursting)
            {
                Instantiate(HitFeedbacks[0], VisualRoot.position, VisualRoot.rotation);

                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Landing_01");

                if (m_planet.PlanetStyle == PlanetType.Bursting)
                {
                    RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Landing_01");
                }

                m_planet.PlayImpact(transform.position);
            }
        }

        if(m_powerup != null)
        {
            m_powerup.OnLand(m_planet);
        }
    }

    /// <summary>
    /// Assigned directly, so the skin gets no state change for BumperWait.
    /// </summary>
    public void WaitBumper()
    {
        _animator.SetBool(IsJumpingHash, true);
        m_state = PlayerState.BumperWait;
    }

    /// <summary>
    /// JustBump lasts 0.05 scaled seconds and then becomes Flying only if nothing else changed the
    /// state meanwhile.
    /// </summary>
    public void OnAutoBump()
    {
        SetState(PlayerState.JustBump);
        StartCoroutine(AutoBumpRoutine());
    }

    private IEnumerator AutoBumpRoutine()
    {
        yield return new WaitForSeconds(0.05f);
        if(m_state == PlayerState.JustBump)
        {
            SetState(PlayerState.Flying);
        }
    }

    /// <summary>
    /// The level removes the planet before it bursts.
    /// </summary>
    private void DestroyPlanet()
    {
        m_level.DestroyPlanet(m_planet);
        m_planet.Burst();
    }

    /// <summary>
    /// Keeps the bot at the destroyed planet's position, aims it at the best planet within 80 units
    /// and drops one coin.
    /// </summary>
    public void DestructorDestroyPlanet()
    {
        if(m_powerup != null && m_powerup.PowerType == PowerUpType.Destructor)
            ChallengeManager.OnPlanetDestroyed();
        
        Vector3 position = m_planet.transform.position;
        DestroyPlanet();
        RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_PowerUp_Planet_Explode_01");
        transform.position = position;
        _animator.SetBool(IsJumpingHash, true);

        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 5, 0), false);
        
        GetNearestPlanet(transform.position, 80);
        if (m_nearestPlanets.Count > 0)
        {
            transform.up = (m_nearestPlanets[0].transform.position - transform.position).normalized;
        }

        for (int i = 0; i < 1; ++i)
        {
            GivePieces(transform.position, false, true);
        }
    }

    /// <summary>
    /// Direction comes from a random point in a unit square, normalised onto the circle.
    /// </summary>
    public void GivePieces(Vector3 SpawnPosition, bool instant = false, bool timeScaled = true, int coinMultiplier = -1)
    {
        Vector3 randomNormalized = new Vector3((Random.value - 0.5f), (Random.value - 0.5f), 0).normalized;  
        
        GivePiecesOffset(SpawnPosition,randomNormalized, instant, timeScaled, coinMultiplier);
    }

    /// <summary>
    /// Spawns a coin 3 units along offset. A multiplier of -1 uses the level's value. An instant
    /// coin credits gold and challenges now and carries 0 value, so collecting it does not count it
    /// twice.
    /// </summary>
    public void GivePiecesOffset(Vector3 SpawnPosition, Vector3 offset,bool instant, bool timeScaled, int coinMultiplyer = -1)
    {
        GameObject newCoin = m_level.SpawnCoin(SpawnPosition + offset * 3);
        Coin coin = newCoin.GetComponent<Coin>();

        int multiplicator = coinMultiplyer == -1 ? GetCoinMultiplicator : coinMultiplyer;

        if (instant)
        {
            RunInformation.ModifyGold(multiplicator);
            ChallengeManager.OnCoinCollected(multiplicator);
            multiplicator = 0;
        }
        
        coin.Initialise(-1, -1, false, multiplicator);

        coin.ScaleTime = timeScaled;
        coin.SetRepulse(offset, this);
    }

    /// <summary>
    /// Clears asteroid counters, ends any power-up, lands, then switches to OnShip. Land leaves the
    /// bot in Turning first, so the skin sees Turning and then OnShip.
    /// </summary>
    public void LandOnShip(CircleCollider2D collider)
    {
        LocalSaveData.instance.AsteroidLineCollide = -1;
        LocalSaveData.instance.AsteroidDestroyCount = 0;
        LocalSaveData.instance.AsteroidRemainingCount = 0;

        if (m_powerup)
        {
            SetFlyingState();
            forceJumpBonus = 0;
            Destroy(m_powerup.gameObject);
            m_powerup = null;
            m_level.PowerUpFinishedToFuel();
        }
        Land(collider);

        if (Tanker.Consume(this))
        {
            OnConsumeItem(ItemConsumeType.BONUS_FUEL);
        }

        _isWaitingForLaunch = true;
        PlayerTrail.ChangeTrailStat(0);
        SetState(PlayerState.OnShip);
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0;
        _animator.SetBool(OnStopHash, true);
        transform.rotation = Quaternion.identity;
        VisualRoot.transform.rotation = Quaternion.identity;
        m_level.LandOnShip();

        m_cameraRoot.SetCinematiqueMode(false);
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 20, 0), false);
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 30, 0.4f);
        m_cameraRoot.HyperJumpRoot.StartHyperJump();
        m_stateTimer = 1.0f;
    }

    /// <summary>
    /// The z of the cross product between the planet direction now and last frame tells which way
    /// the bot curved in. A negative value sets a positive speed and mirrors the visual; otherwise
    /// the speed is negative, so the bot keeps circling the way it arrived.
    /// </summary>
    private void SetRotation(Transform current)
    {
        VisualRoot.localRotation = Quaternion.identity;
        initial_speed = -Mathf.Abs(initial_speed);

        Vector3 currentDirection = current.position - transform.position;
        Vector3 previousDirection = current.position - m_previousPosition;
        float val = Vector3.Cross(currentDirection, previousDirection).z;

        if (val < 0)
        {
            VisualRoot.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            initial_speed = Mathf.Abs(initial_speed);
        }
    }

    /// <summary>
    /// Three outcomes: the Eclator destroys the enemy and drops a coin; otherwise an active shield,
    /// with no power-up and no invulnerability, absorbs the hit and grapples to the best planet
    /// within 100; otherwise Kill runs.
    /// </summary>
    public void CollidWithMonster(BaseEnemy monster, bool stopframe = true)
    {
        if (GetPowerType() == PowerUpType.Eclator)
        {
            for (int i = 0; i < 1; ++i)
            {
                Vector3 randomNormalized =
                    new Vector3((Random.value - 0.5f), (Random.value - 0.5f), 0).normalized;
                GameObject newCoin = m_level.SpawnCoin(transform.position + randomNormalized * 3);
                Coin coin = newCoin.GetComponent<Coin>();
                coin.Initialise(-1, -1, false, GetCoinMultiplicator);
                coin.SetRepulse(randomNormalized, this);
            }

            monster.Explode();
            ChallengeManager.OnMineDestroy();
            
            Eclator eclator = m_powerup as Eclator;
            
            Shield.OnMonsterExplode
                (this, monster, eclator.BurstRadius);
        }
        else if (m_powerup == null 
                 && Shield.gameObject.activeInHierarchy 
                 && m_invulnerabiltyTimer < 0)
        {
            if (monster.DestroyOnHit)
            {
                monster.Explode();
            }

            Shield.OnMonsterExplode(this, monster, Shield.BurstRadius);
            
            RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_General_Explosion_01");
            if (Shield.OnConsume(this))
            {
                OnConsumeItem(ItemConsumeType.BONUS_SHIELD);
            }

            if (m_state == PlayerState.Flying || m_state == PlayerState.StartJump)
            {
                GetNearestPlanet(transform.position, 100);
                UseReactor();
            }
        }
        else
        {
            RunInformation.DeathrReason = RunInformation.GetKillReason(monster.KillReason);
            // Kill returns false during invulnerability or with a power-up, in which case the
            // camera slowdown and burst effect are skipped.
            if (Kill(monster.death_Trigger))
            {
                m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, Vector3.zero, false);
                TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,
                    m_cameraRoot.mainCamera.orthographicSize, 8, 0.2f);
                TimeManager.instance.SetTimeScale(0.1f, 1.5f);
                Instantiate(monster.BurstFX, transform.position, Quaternion.identity);

                if (monster.DestroyOnHit)
                {
                    monster.Explode();
                }
            }
        }
    }

    /// <summary>
    /// Returns false with no effect while invulnerable; otherwise it sets 0.2 s invulnerability so
    /// the same impact cannot kill twice. An active power-up is removed instead of dying, and false
    /// is returned.
    /// </summary>
    public bool Kill(string deathTrigger, bool immediate = false)
    {
        if (m_invulnerabiltyTimer > 0)
            return false;

        m_invulnerabiltyTimer = 0.2f;

        if (m_powerup != null)
        {
            m_powerup.RemovePowerUp(false);
            m_cameraRoot.PlayerUI.EnableChrono(false);
            return false;
        }
        else
        {
            m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);
        }

        // Only Death_Explode also blocks continuing; a trigger matching no case, such as an empty
        // string, plays no death sound.
        switch (deathTrigger)
        {
            case "Death":
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                break;
            case "Death_Explode":
                RunInformation.CanContinue = false;
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                break;
            case "Death_Laser":
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                break;
            case "Death_Ennemy":
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                break;
        }

        ChallengeManager.OnBotKilled();

        RunInformation.OnStopRun();
        VisualShadow.SetActive(false);
        // Outside the mega meteor the camera goes cinematic on the bot; during it, continuing is
        // blocked and the bot stops under a fixed camera.
        if (m_state != PlayerState.MegaMeteor)
        {
            m_cameraRoot.SetCinematiqueMode(true);
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, Vector3.zero, true);
        }
        else
        {
            RunInformation.CanContinue = false;
            _rigidbody.velocity = Vector2.zero;
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix, Vector3.zero, true);
        }
        CashMachine.DestroyVisual();
        Tanker.DestroyDrink();
        ResetReactorTarget(true);
        SetState(PlayerState.Dead);

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            SaveManager.SetInt("BotCount", ObscuredPrefs.GetInt("BotCount", 0) + 1);
        }

        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_GameOver_01");

        // Run gold is doubled when PurchaseSaver.HasGoldBoot returns true.
        int coef = PurchaseSaver.HasGoldBoot() ? 2 : 1;
        int gold = RunInformation.GetRunGold();

        Charac.AddGold(coef * gold);

        LootboxManager.instance.OnRunEnded();
        // The collider is switched off and the layer moved to NoCollisionLayer so the dead bot
        // touches nothing; drag at or below 0.3 is raised to 2 to slow it.
        Collider.enabled = false;
        Bottle.Refill();
        _animator.SetTrigger(deathTrigger);

        if (_rigidbody.drag <= 0.3f)
            _rigidbody.drag = 2f;
        gameObject.layer = NoCollisionLayer;
        m_planet = null;
        VisualRoot.localRotation = new Quaternion(0, 0, 0, 1);

        Analytics.CustomEvent("gameOver",
            new Dictionary<string, object>
            {
                {"BotCount", ObscuredPrefs.GetInt("BotCount", 0).ToString()},
                {"gold", Charac.CurrentGold},
                {"level", Charac.GetBestWave()},
                {"cost", Charac.GetBestWave()},
                {"Distance", m_level.GetProgression()},
                {"BestDistance", ObscuredPrefs.GetFloat("BestRun")},
                {"DeathReason", deathTrigger}
            });
        
        // The game-over UI waits 1.5 scaled seconds unless immediate is set.
        StartCoroutine(ShowDeathUI(immediate));

        return true;
    }

    /// <summary>
    /// Continues a run after death: the collider is restored and the bot is launched straight up
    /// with force_hyperjump in HyperJump, facing down, with the shield consume event raised.
    /// </summary>
    public void OnContinue()
    {
        RunInformation.OnContinue();
        m_cameraRoot.PlayerUI.gameObject.SetActive(true);
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 15, 0.2f).UnscaledTime = true;

        m_cameraRoot.SetCinematiqueMode(false);
        _isReadyForFirstLaunch = true;
        _rigidbody.velocity = Vector2.zero;

        m_level.OnContinue();

        GetNearestPlanet(transform.position, 200);
        m_state = PlayerState.Flying;
        _animator.SetTrigger("OnStop");
        OnConsumeItem(ItemConsumeType.BONUS_SHIELD);
        Collider.enabled = true;
        PlayerTrail.ChangeTrailStat(3);
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.AddForce(new Vector2(0, force_hyperjump), ForceMode2D.Impulse);
        SetRotation(-Vector3.up);
        SetState(PlayerState.HyperJump);
        m_startJumpTimer = 0.15f + 20; //Long value for meteor
        _rigidbody.drag = 0;
    }

    public bool IsDead()
    {
        return m_state == PlayerState.Dead;
    }

    /// <summary>
    /// Calls game over and then records the progression as the best run.
    /// </summary>
    private IEnumerator ShowDeathUI(bool immediate)
    {
        if (immediate == false)
        {
            yield return new WaitForSeconds(1.5f);
        }
        m_level.OnGameOver();
        Charac.SetBestRun(m_level.GetProgression());
    }

    public bool IsAlive()
    {
        return m_state != PlayerState.Dead;
    }

    /// <summary>
    /// False before the first launch as well as after death.
    /// </summary>
    public bool IsinGame()
    {
        return m_state != PlayerState.Dead && m_state != PlayerState.OnStart;
    }

    /// <summary>
    /// Applies while Flying inside a Gravity trigger, which must be a CircleCollider2D. AutoSnap
    /// fields grapple at once and are destroyed; others refill oxygen and push an impulse toward
    /// the centre, or away when Reject is set.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        if (m_state == PlayerState.Flying && collider.CompareTag("Gravity"))
        {
            CircleCollider2D circleCollider = collider as CircleCollider2D;
            float size = circleCollider.radius * collider.transform.lossyScale.x;

            PlanetGravity planetGravity = collider.GetComponent<PlanetGravity>();
            if (planetGravity.AutoSnap)
            {
                UseReactor();
                Destroy(collider.gameObject);
                return;
            }

            Bottle.Refill();

            Vector3 dir = planetGravity.Reject
                ? transform.position - collider.transform.position
                : collider.transform.position - transform.position;

            // Normalised distance is (distance - scale) / (radius * scale); radius 5 at scale 2
            // gives size 10, so a bot 12 units away gets (12 - 2) / 10 = 1.0.
            float distance = (dir.magnitude - collider.transform.lossyScale.x) / size;

            float gravity = planetGravity.GetGravity(distance);

            _rigidbody.AddForce(dir.normalized * gravity, ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Both trigger overlaps and solid collisions pass the bot to any IJumperCollider on the other
    /// object.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        IJumperCollider pickup = collider.GetComponent<IJumperCollider>();
        if (pickup != null)
        {
            pickup.OnCollid(this);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        IJumperCollider pickup = collision.collider.GetComponent<IJumperCollider>();
        if (pickup != null)
        {
            pickup.OnCollid(this);
        }
    }

    /// <summary>
    /// Value is scaled by the cash machine and truncated; 3 coins at 1.5 give 4.
    /// </summary>
    public void OnCollectGold(int i, bool isPerfect)
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Coin_PickUp_01");
        
        int value = (int) (i * CashMachine.Multiplicator);
        ChallengeManager.OnCoinCollected(value);
        RunInformation.ModifyGold(value, isPerfect);
    }

    public void FocusCamera()
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 2, 0), true);
    }

    /// <summary>
    /// Stops the bot, locks input and focuses the camera; FocusCamera runs last, so its offset
    /// replaces the zero offset set just before.
    /// </summary>
    public void EnterPowerUP()
    {
        if (m_state == PlayerState.HyperJumpAthmosphere)
            EnableWorldParalax();

        m_lockInput = true;

        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 0, 0),false);
        m_cameraRoot.SetCinematiqueMode(true);
        SetState(PlayerState.Flying);
        _rigidbody.velocity = Vector2.zero;
        FocusCamera();

        m_invulnerabiltyTimer = 0.5f;

        PlayerTrail.ChangeTrailStat(0);
    }

    /// <summary>
    /// Instantiates a copy of the power-up prefab and keeps that copy, while the manager is told
    /// the prefab's type. Invulnerability set to int.MaxValue lasts until AddPowerUp or
    /// RemovePowerUp sets a short value.
    /// </summary>
    public void StartPowerEffect(BasePowerUP powerUp)
    {
        ResetReactorTarget(true);
        SetState(PlayerState.Flying);
        
        m_invulnerabiltyTimer = int.MaxValue;
        m_lockInput = true;
        m_cameraRoot.HyperJumpRoot.StartBonusJump();
        BasePowerUP basePowerUp = Instantiate(powerUp);
        PowerUpManager.instance.OnCollectPowerUp(powerUp.PowerType, this);
        m_powerup = basePowerUp;

        m_powerup.transform.localPosition = transform.position;
        m_powerup.transform.rotation = transform.rotation;
        m_level.OnStartPowerUp(this, new Vector3(0, 125, 0));
        m_powerup.Initialise(this);

        if (powerUp.PowerType == PowerUpType.Magnetor)
        {
            ChallengeManager.OnMagnetorCollected();
        }
    }

    /// <summary>
    /// Relies on m_powerup from StartPowerEffect. Each type gets its own upward impulse, and camera
    /// types other than Propulsor, Esquivator and Invador leave the state unchanged.
    /// </summary>
    public void AddPowerUp(GameObject PUPTutoCanvas)
    {
        _animator.SetBool(IsJumpingHash, true);

        m_lockInput = true;
        PlayerTrail.ChangeTrailStat(3);
        _rigidbody.drag = 0;
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 8, 0), true);
        TweenCameraSize size = TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,
            m_cameraRoot.mainCamera.orthographicSize, 17f, 0.8f);
        size.UnscaledTime = true;

        Instantiate(PowerUpBurstFX, VisualRoot.position, Quaternion.identity);
        TimeManager.instance.SetTimeScaleDelayed(0.1f, 0.025f, 0.2f);
        
        m_miniReactorUI.gameObject.SetActive(false);
        transform.rotation = Quaternion.identity;
        VisualRoot.rotation = Quaternion.identity;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;

        if (m_hyperFlyEvt.isValid())
        {
            m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);
        }
        if (m_powerup.PowerType == PowerUpType.Propulsor)
        {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0, 20, 0), ForceMode2D.Impulse);
        }
        else if (m_powerup.PowerType == PowerUpType.esquivator)
        {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0, 30, 0), ForceMode2D.Impulse);

            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 20, 0), false);
            TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,
                m_cameraRoot.mainCamera.orthographicSize, 20f, 0.2f);
        }
        else if (m_powerup.PowerType == PowerUpType.invador)
        {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0, (m_powerup as Invador).Speed, 0), ForceMode2D.Impulse);

            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 20, 0), false);
            m_cameraRoot.SetCinematiqueMode(false);
            TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,
                m_cameraRoot.mainCamera.orthographicSize, 20f, 0.2f);
        }
        else
        {
            _rigidbody.AddForce(new Vector3(0, 40, 0), ForceMode2D.Impulse);
        }

        if (m_powerup.PowerType == PowerUpType.Propulsor || m_powerup.PowerType == PowerUpType.Meteor)
        {
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 10, 0), false);
        }

        _rigidbody.drag = 0;

        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUpWindow_On_01");

        StartCoroutine(PUpTutoRoutine(PUPTutoCanvas));

        // A StartJump timer of float.MaxValue and oxygen use turned off keep the bot flying
        // freely; invulnerability becomes 0.2 s.
        forceJumpBonus = m_powerup.JumpBonus;
        m_startJumpTimer = float.MaxValue;
        
        Bottle.Refill();
        Bottle.ConsumeOxygen = false;
        m_invulnerabiltyTimer = 0.2f;
        
        m_level.ConsumePowerup(m_powerup.PowerType);
    }

    /// <summary>
    /// After 0.3 scaled seconds shows the power-up tutorial, sets the duration from character
    /// stats, shows the chrono and unlocks input; the collider turns back on after 0.2 more
    /// seconds.
    /// </summary>
    private IEnumerator PUpTutoRoutine(GameObject TutoCanvas)
    {
        yield return new WaitForSeconds(0.3f);
        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUp_New_01");
        
        GameObject tutoCanvas = Instantiate(TutoCanvas);
        TutoPowerUpRoot tutoRoot = tutoCanvas.GetComponentInChildren<TutoPowerUpRoot>();

        tutoRoot.Initialise(m_powerup);
        
        m_powerup.SetDuration(Charac.GetPowerUpDuration(m_powerup));
        m_cameraRoot.PlayerUI.UpdateChrono(m_powerup.Duration);
        m_cameraRoot.PlayerUI.EnableChrono(true);
        m_lockInput = false;

        TimeManager.instance.SetTimeScale(0f, float.MaxValue);
        yield return new WaitForSeconds(0.2f);
        Collider.enabled = true;
        m_cameraRoot.SetCinematiqueMode(false);
    }

    public void OnRevive()
    {
        m_level.ReviveSetup();
        RemovePowerUp(false);
        m_cameraRoot.PlayerUI.EnableChrono(false);
    }

    /// <summary>
    /// Clears power-up state right away with 0.35 s invulnerability, then PowerUpRoutineClose
    /// relaunches the bot.
    /// </summary>
    public void RemovePowerUp(bool succes)
    {
        m_lockInput = true;
        m_cameraRoot.HyperJumpRoot.StopBonusJump();
        m_cameraRoot.PlayerUI.EnableChrono(false);

        m_invulnerabiltyTimer = 0.35f;
        
        ResetReactorTarget(true);
        m_miniReactorUI.gameObject.SetActive(false);

        Bottle.Refill();
        Bottle.ConsumeOxygen = false;
        m_cameraRoot.HyperJumpRoot.StopBonusJump();
        forceJumpBonus = 0;
        m_powerup = null;

        transform.rotation = Quaternion.identity;
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 5, 0), false);

        Instantiate(PowerUpBurstFX, VisualRoot.position, Quaternion.identity);
        StartCoroutine(PowerUpRoutineClose(succes));
    }

    /// <summary>
    /// Success drops ten coins and relaunches with force 40 under a brief slowdown; failure
    /// relaunches with force 20. Both end with input unlocked and oxygen use off.
    /// </summary>
    private IEnumerator PowerUpRoutineClose(bool succes)
    {
        TimeManager.instance.SetTimeScale(0.0f, float.MaxValue);
        yield return new WaitForSecondsRealtime(0.25f);

        SetFlyingState();

        if (succes)
        {
            for (int i = 0; i < 10; ++i)
            {
                Vector3 randomNormalized =
                    new Vector3((Random.value - 0.5f), (Random.value - 0.5f), 0).normalized;
                GivePiecesOffset(transform.position, randomNormalized, false, true);
            }

            yield return new WaitForSecondsRealtime(0.25f);

            m_level.OnStartPowerUp(this, new Vector3(0, 35, 0));

            transform.rotation = Quaternion.identity;
            VisualRoot.transform.rotation = Quaternion.identity;
            _rigidbody.velocity = Vector2.zero;
            transform.rotation = Quaternion.Euler(0, 1, 0);
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, new Vector3(0, 5, 0), false);

            Addforce(40); 
            _rigidbody.drag = 0;

            TimeManager.instance.SetTimeScale(0.1f, float.MaxValue);
            yield return new WaitForSecondsRealtime(0.5f);
            TimeManager.instance.SetTimeScale(1, float.MaxValue);
        }
        else
        {
            m_level.OnStartPowerUp(this, new Vector3(0, 15, 0));
            Addforce(20);
            _rigidbody.drag = 0;
        }

        m_startJumpTimer = float.MaxValue;
        TimeManager.instance.SetTimeScale(1, float.MaxValue);
        Bottle.ConsumeOxygen = false;
        m_lockInput = false;
    }

    /// <summary>
    /// Tells the bottle about the jump before the state becomes Flying.
    /// </summary>
    private void SetFlyingState()
    {
        Bottle.OnJump();
        SetState(PlayerState.Flying);
    }

    public PowerUpType GetPowerType()
    {
        if (m_powerup == null)
        {
            return PowerUpType.None;
        }

        return m_powerup.PowerType;
    }

    public PowerUpType GetPowerTypeToSpawn()
    {
        return m_level.GetNextPowerUp();
    }

    /// <summary>
    /// While orbiting the camera centres on the planet, which must be set then.
    /// </summary>
    public Vector3 GetCameraCenter()
    {
        if (m_state == PlayerState.Turning)
        {
            return m_planet.transform.position;
        }

        return transform.position;
    }

    /// <summary>
    /// Closes the current reactor marker and forgets it; the immediate flag is passed to Close.
    /// </summary>
    private void ResetReactorTarget(bool immediate)
    {
        if (m_currentReactorTarget != null)
        {
            m_currentReactorTarget.Close(immediate);
            m_currentReactorTarget = null;
        }
    }

    /// <summary>
    /// Launches along up with force_hyperjump in MegaMeteor state and may consume fuel.
    /// </summary>
    public void EnterMegaMeteor(MegaMeteor meteor)
    {
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 50, 2f);
        m_cameraRoot.HyperJumpRoot.StartBossJump();
        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1, 1f);
        VisualShadow.SetActive(false);
        _animator.SetBool(OnHyperJump, true);
        SetState(PlayerState.MegaMeteor);
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.drag = 0;
        _rigidbody.AddForce(transform.up * force_hyperjump, ForceMode2D.Impulse);
        if (Tanker.Consume(this))
        {
            OnConsumeItem(ItemConsumeType.BONUS_FUEL);
        }
        PlayerTrail.ChangeTrailStat(3);
    }
    
    /// <summary>
    /// The mega-meteor death reason is set first; failure kills with Death_Explode, while success
    /// replaces the reason, plays the credits music and starts the end routine.
    /// </summary>
    public void EndMegaMeteor(bool success)
    {
        TimeManager.instance.SetDefaultTimeScale(0.1f);
        TimeManager.instance.SetTimeScaleDelayed(1,1, float.MaxValue);

        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(0,1);

        RunInformation.DeathrReason = "MEGA_METOR_DEATH";

        TweenAlpha.AddTween(m_cameraRoot.PlayerUI.gameObject, 1, 0, 0.2f).UnscaledTime = true;
        
        if (!success)
        {
            Kill("Death_Explode");
        }
        else
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 100);
            RunInformation.DeathrReason = "MEGA_METOR_FINISHED";
            AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Credits_01");
            m_cameraRoot.PlayerUI.MeterRoot.FinishedGame();
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix, Vector3.zero,false);
            StartCoroutine(EndMegaMeteorRoutine());
        }
    }

    public void OnEndCredit()
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix, Vector3.zero, false);
        StartCoroutine(EndCreditRoutine());
    }
    
    /// <summary>
    /// Drives the bot up at 15 for 1.5 seconds, blocks continuing, then kills with an empty
    /// trigger, which plays no death sound.
    /// </summary>
    private IEnumerator EndCreditRoutine()
    {
        Vector2 forward = new Vector2(0, 15);
        _rigidbody.velocity = forward;
        yield return new WaitForSeconds(1.5f);
        RunInformation.CanContinue = false;
        Kill(string.Empty);
    }

    /// <summary>
    /// Loads the end world, then after 0.5 s zooms back to 15 and moves up at 10, slowing to 3
    /// after 2.5 s.
    /// </summary>
    private IEnumerator EndMegaMeteorRoutine()
    {
        m_level.LoadEndWorld();
        yield return new WaitForSeconds(0.5f);
        m_cameraRoot.HyperJumpRoot.StopBossJump();
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 15, 2f);
        m_cameraRoot.SetTarget(this.transform, CameraTriggerType.Player,Vector3.zero,false);
        m_level.SetCreditPattern();
        Vector2 forward = new Vector2(0, 10);
        _rigidbody.velocity = forward;
        yield return new WaitForSeconds(2.5f);
        forward = new Vector2(0, 3);
        _rigidbody.velocity = forward;
    }

    /// <summary>
    /// Velocity whose direction is not mostly upward (normalised y below 0.9) is replaced with 15
    /// straight up; (5, 5) has y 0.707 and is reset.
    /// </summary>
    public void NearMegaMeteor(MegaMeteor meteor, Vector3 offset)
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Target, offset, true);
        if (_rigidbody.velocity.normalized.y < 0.9f)
        {
            Vector2 forward = new Vector2(0, 15);
            _rigidbody.velocity = forward;
        }
    }

    public void CollideMegaMeteor()
    {
        _rigidbody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Fades out the fly loop and removes any active power-up without success.
    /// </summary>
    public void StopAllSounds()
    {
        m_hyperFlyEvt.stop(STOP_MODE.ALLOWFADEOUT);

        if (m_powerup != null)
        {
            m_powerup.RemovePowerUp(false);
        }
    }
}

/*
 * Camera rig that eases toward a target in each LateUpdate and passes game events on to the run's
 * UI canvases. Initialise hands the player and level state to the UI roots. OnGameStart,
 * OnJumpCancel and OnJumpConfirm forward to those roots and keep the started flag up to date.
 * SetWorld keeps one previous world, hiding it and destroying the one before it. SetTarget picks
 * fixed, player-centred or transform-following mode.
 */
using UnityEngine;

//The camera rig (tag "CameraRoot", scene "LevelComponent"): follows its target, holds the worlds and the UI roots of the run
public class CameraRoot : MonoBehaviour
{
    [Header("Cameras")]
    public Camera mainCamera;
    public Camera uiCamera;

    [Header("UI")]
    public PlayerUIRoot PlayerUI;
    public SplashCanvas Splash;
    public OptionUICanvas Options;
    public PauseUICanvas PauseUI;
    public ShopRoot ShopRoot;
    public SkinPanel Skins;
    public DialogueRoot Dialogue;
    public GameOverView GameOverCanvas;
    public HyperjumpRoot HyperJumpRoot;

    [Header("Follow")]
    public float FollowSpeed = 5f;

    [HideInInspector]
    public World CurrentWorld;
    [HideInInspector]
    public World PatternWorld;

    private World m_previousWorld;
    private Player m_player;
    private Transform m_target;
    private CameraTriggerType m_type = CameraTriggerType.Fix;
    private Vector3 m_offset;
    private bool m_cinematique;
    private bool m_gameStarted;

    /// <summary>
    /// This must run before Player mode is used, since GetTargetPosition reads m_player, which is
    /// set only here.
    /// </summary>
    public void Initialise(Player player, LevelState state)
    {
        m_player = player;
        PlayerUI.Initialise(player, state);
        ShopRoot.Initialise(player);
        Skins.Initialise(player);
        Splash.Initialise(player, state);
        Options.Initialise(player);
        PauseUI.Initialise(player);
    }

    public void SetTarget(Transform target, CameraTriggerType type, Vector3 offset, bool immediate = false)
    {
        m_target = target;
        m_type = type;
        m_offset = offset;

        // With immediate, the camera jumps at once instead of easing; a Fix target never moves the
        // camera.
        if (immediate && type != CameraTriggerType.Fix)
        {
            SetPosition(GetTargetPosition());
        }
    }

    public void SetPosition(Vector3 position)
    {
        // Keeps the rig's own z, so only x and y follow the target.
        position.z = transform.position.z;
        transform.position = position;
    }

    //In cinematique mode the camera keeps following while the time is slowed or frozen
    public void SetCinematiqueMode(bool cinematique)
    {
        m_cinematique = cinematique;
    }

    public void SetWorld(World world)
    {
        // Three worlds rotate: the one from two calls back is destroyed, the current one becomes
        // previous with its ambiance, background and parallax turned off, and the new one becomes
        // current.
        if (m_previousWorld != null)
        {
            Destroy(m_previousWorld.gameObject);
        }

        m_previousWorld = CurrentWorld;
        if (m_previousWorld != null)
        {
            m_previousWorld.Ambiant.SetActive(false);
            m_previousWorld.GlobalBG.SetActive(false);
            m_previousWorld.ActivateParalax(false);
        }

        CurrentWorld = world;
    }

    public void ChangeType(LevelState state)
    {
        PlayerUI.OnSwapMode(state);
        // The shop button and daily box are hidden during the daily challenge.
        Splash.ShopButton.gameObject.SetActive(state != LevelState.DailyChallenge);
        Splash.DailyBox.gameObject.SetActive(state != LevelState.DailyChallenge);
    }

    public bool IsGameStarted()
    {
        return m_gameStarted;
    }

    public void OnGameStart()
    {
        m_gameStarted = true;
        PlayerUI.OnGameStart();
        Splash.OnGameStart();
        Options.OnGameStart();
        PauseUI.OnGameStart();
    }

    public void OnJumpCancel()
    {
        // Cancelling clears the flag set by OnGameStart; OnJumpConfirm leaves the flag alone and
        // does not notify PauseUI.
        m_gameStarted = false;
        PlayerUI.OnJumpCancel();
        Splash.OnJumpCancel();
        Options.OnJumpCancel();
        PauseUI.OnJumpCancel();
    }

    public void OnJumpConfirm()
    {
        PlayerUI.OnJumpConfirm();
        Splash.OnJumpConfirm();
        Options.OnJumpConfirm();
    }

    private void LateUpdate()
    {
        if (m_type == CameraTriggerType.Fix || m_target == null)
            return;

        // Unscaled time keeps the camera following when Time.timeScale is slowed or zero. At
        // FollowSpeed 5 and 1/60 s a frame, the camera covers about 8% of the remaining gap each
        // frame.
        float deltaTime = m_cinematique ? Time.unscaledDeltaTime : Time.deltaTime;
        SetPosition(Vector3.Lerp(transform.position, GetTargetPosition(), FollowSpeed * deltaTime));
    }

    private Vector3 GetTargetPosition()
    {
        // Player mode aims at the player's camera centre rather than m_target's position, though
        // LateUpdate still needs m_target to be non-null.
        Vector3 center = m_type == CameraTriggerType.Player ? m_player.GetCameraCenter() : m_target.position;
        return center + m_offset;
    }
}

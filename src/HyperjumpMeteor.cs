/*
 * Runs a timed hit minigame on a meteor that drifts by Speed each frame. OnCollid stores the
 * player and shows the target sprites, which starts the loop in Update. Each frame, Update
 * measures the vertical gap between CollisionPoint and the player, then slides and recolors the
 * targets by band. A click is graded against SuccesThresolds and paid through GiveReward, and a
 * gap below zero counts as a fail. ResolveCollision then clears m_IsEnter, which ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HyperjumpMeteor : MonoBehaviour
{
    [Header("GameDesign")]
    public List<MeteorReward> SuccesThresolds;
    public Vector3 Speed;
    /// <summary>
    /// The gap range, above the perfect threshold, over which the targets travel between the two
    /// target positions. See the Lerp in Update.
    /// </summary>
    public float distanceDivider;

    public GameObject CollisionPoint;

    public SpriteRenderer MeteorVisual;
    public GameObject targetRoot;
    public SpriteRenderer[] targetSprites;
    public Transform[] targetTransforms;

    [Header("Feedback")]
    public GameObject CanvasRoot;
    public Text SuccesText;

    [SerializeField]
    [Header("FXs")]
    GameObject m_successFX;
    [SerializeField]
    GameObject m_failFX;
    [SerializeField]
    Transform fxRoot;
    [SerializeField]
    Transform fxTextRoot;

    [SerializeField]
    GameObject m_perfectTimeFX;
    [SerializeField]
    GameObject m_perfectTextFX;
    [SerializeField]
    GameObject m_goodTextFX;
    [SerializeField]
    GameObject m_okTextFX;
    [SerializeField]
    GameObject m_failTextFX;

    /// <summary>
    /// True while FadeCoroutine runs. Update then skips UpdateColor so the fade's colors are not
    /// overwritten.
    /// </summary>
    bool m_fading;

    /// <summary>
    /// Set by OnCollid and cleared by ResolveCollision. It gates the whole timing loop in Update.
    /// </summary>
    bool m_IsEnter;

    Player m_player;

    /// <summary>
    /// Latches the first frame the gap drops under the perfect threshold, so m_perfectTimeFX spawns
    /// once.
    /// </summary>
    bool m_isPerfectTime = false;

    public void Start()
    {
        CanvasRoot.SetActive(false);
        SuccesText.color = new Color(0, 0, 0, 0);
        targetRoot.SetActive(false);
        m_isPerfectTime = false;
    }

    public void Update()
    {
        transform.position = transform.position + Speed * Time.deltaTime;

        if (m_IsEnter)
        {
            // Positive while the player is still below CollisionPoint. Zero or less means the
            // window has passed.
            float distanceToCollision = CollisionPoint.transform.position.y - m_player.transform.position.y;

            // Vector3.Lerp clamps t to 0..1. Example with Treshold[0] = 1 and distanceDivider = 4:
            // a gap of 3 gives t = 0.5 and a position of (0, 4.85, 0). A gap of 5 or more gives
            // (0, 10, 0), and a gap of 1 or less gives (0, -0.3, 0).
            Vector3 position =
                Vector3.Lerp(s_targetPositionStart, s_targetPositionEnd, (distanceToCollision - SuccesThresolds[0].Treshold) / distanceDivider);

            for (int i = 0; i < targetTransforms.Length; i++)
            {
                targetTransforms[i].localPosition = position;
            }

            if (distanceToCollision < SuccesThresolds[0].Treshold && !m_isPerfectTime)
            {
                m_isPerfectTime = true;
                Instantiate(m_perfectTimeFX, fxRoot.position, new Quaternion(0,0,0,1));
            }

            // No click landed before the gap went negative. The hit is graded as a fail and
            // GiveReward is not called.
            if (distanceToCollision < 0)
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Fail_01");

                SuccesText.text = "Fail";
                SuccesText.color = new Color(s_failColor.r, s_failColor.g, s_failColor.b, 0);

                Instantiate(m_failTextFX, fxTextRoot.position, new Quaternion(0, 0, 0, 1));
                Instantiate(m_failFX, fxRoot.position, new Quaternion(0, 0, 0, 1));

                // The running fade is stopped first so two fades never tint the targets at once.
                if (m_fadeCoroutine != null)
                {
                    StopCoroutine(m_fadeCoroutine);
                    m_fadeCoroutine = null;
                }
                // Speed 2 fades the targets out over 0.5 seconds of scaled time, then hides
                // targetRoot.
                m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_failColor, 2));

                ResolveCollision(1);
                ResolveCollision(-1);
            }
            else
            {
                if (!m_fading)
                {
                    UpdateColor(distanceToCollision);
                }

                // Bands are checked from best to worst. The first threshold the gap is under
                // decides the grade.
                if (Input.GetMouseButtonDown(0))
                {
                    float fuelWon = 0;
                    int gold = 0;

                    if (distanceToCollision < SuccesThresolds[0].Treshold)
                    {
                        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Perfect_01");

                        SuccesText.text = "PERFECT";
                        SuccesText.color = new Color(s_perfectColor.r, s_perfectColor.g, s_perfectColor.b, 0);

                        fuelWon += SuccesThresolds[0].Fuel;
                        gold += SuccesThresolds[0].Gold;

                        Instantiate(m_perfectTextFX, fxTextRoot.position, new Quaternion(0, 0, 0, 1));
                        Instantiate(m_successFX, fxRoot.position, new Quaternion(0, 0, 0, 1));

                        if (m_fadeCoroutine != null)
                        {
                            StopCoroutine(m_fadeCoroutine);
                            m_fadeCoroutine = null;
                        }
                        m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_perfectColor, 2));

                        // Each grade passes its own amount to ModifyHyperJumpFuel: 1 for perfect,
                        // 0.5 for good, 0 for ok.
                        ResolveCollision(1);
                    }
                    else if (distanceToCollision < SuccesThresolds[1].Treshold)
                    {
                        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Good_01");

                        SuccesText.text = "GOOD";
                        SuccesText.color = new Color(s_goodColor.r, s_goodColor.g, s_goodColor.b, 0);

                        fuelWon += SuccesThresolds[1].Fuel;
                        gold += SuccesThresolds[1].Gold;

                        Instantiate(m_goodTextFX, fxTextRoot.position, new Quaternion(0, 0, 0, 1));
                        Instantiate(m_successFX, fxRoot.position, new Quaternion(0, 0, 0, 1));

                        if (m_fadeCoroutine != null)
                        {
                            StopCoroutine(m_fadeCoroutine);
                            m_fadeCoroutine = null;
                        }
                        m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_goodColor, 2));

                        ResolveCollision(0.5f);
                    }
                    else if (distanceToCollision < SuccesThresolds[2].Treshold)
                    {
                        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Ok_01");

                        SuccesText.text = "OK";
                        SuccesText.color = new Color(s_okColor.r, s_okColor.g, s_okColor.b, 0);

                        fuelWon += SuccesThresolds[2].Fuel;
                        gold += SuccesThresolds[2].Gold;

                        Instantiate(m_okTextFX, fxTextRoot.position, new Quaternion(0, 0, 0, 1));
                        Instantiate(m_successFX, fxRoot.position, new Quaternion(0, 0, 0, 1));

                        if (m_fadeCoroutine != null)
                        {
                            StopCoroutine(m_fadeCoroutine);
                            m_fadeCoroutine = null;
                        }
                        m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_okColor, 2));

                        ResolveCollision(0);
                    }

                    // Runs on every click in the window. A click with the gap still above
                    // Treshold[2] matches no band, so it pays nothing, ResolveCollision is not
                    // called, and the loop continues.
                    GiveReward(fuelWon, gold);
                }
            }
        }
    }

    /// <summary>
    /// The tank gets fuel times the character's amplifier. Batteries come from the unscaled fuel
    /// truncated to an int, so 2.7 gives 2. Each battery flies in a random direction with y drawn
    /// from -0.25 to 0.75. Finally there is one GivePieces call per gold.
    /// </summary>
    void GiveReward(float fuel, int gold)
    {
        m_player.Tanker.AddFuel(fuel * m_player.Charac.GetFuelAmplificator());
        for(int i = 0; i < (int)fuel; i++)
        {
            m_player.Tanker.SpawnBattery(m_player, MeteorVisual.transform.position, new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.25f).normalized);
        }
        for (int i = 0; i < gold; i ++)
            { m_player.GivePieces(MeteorVisual.transform.position, false, true, -1); }
    }

    /// <summary>
    /// Uses the same bands and order as click grading, so the color shown is the grade a click
    /// would get this frame.
    /// </summary>
    void UpdateColor(float distanceToCollision)
    {
        if (distanceToCollision < SuccesThresolds[0].Treshold)
        {
            SetTargetColor(s_perfectColor);
        }
        else if (distanceToCollision < SuccesThresolds[1].Treshold)
        {
            SetTargetColor(s_goodColor);
        }
        else if (distanceToCollision < SuccesThresolds[2].Treshold)
        {
            SetTargetColor(s_okColor);
        }
        else
        {
            SetTargetColor(s_failColor);
        }
    }

    /// <summary>
    /// Clearing m_IsEnter stops the loop in Update, so nothing is graded twice. The meteor sprite
    /// fades out over 0.5 through TweenAlpha.
    /// </summary>
    void ResolveCollision(float fuelWon)
    {
        CanvasRoot.SetActive(true);
        m_IsEnter = false;
        m_player.Tanker.ModifyHyperJumpFuel(fuelWon);

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Asteroid_Crush_01");

        TimeManager.instance.SetTimeScale(0.1f, 0.5f);
        TweenAlpha.AddTween(MeteorVisual.gameObject, 1, 0, 0.5f);
        TimeManager.instance.SetTimeScaleDelayed(1, 0.5f, float.MaxValue);
    }

    void SetTargetColor(Color color)
    {
        for (int i = 0; i < targetSprites.Length; i++)
        {
            targetSprites[i].color = color;
        }
    }

    static Color s_failColor = new Color(1.0f, 0.1f, 0.0f, 1);
    static Color s_okColor = new Color(1.0f, 0.25f, 0.0f, 1);
    static Color s_goodColor = new Color(1.0f, 0.75f, 0.00f, 1);
    static Color s_perfectColor = new Color(1.00f, 1.00f, 0.75f, 1);

    static Vector3 s_targetPositionStart = new Vector3(0, -0.3f, 0);
    static Vector3 s_targetPositionEnd = new Vector3(0, 10, 0);

    Coroutine m_fadeCoroutine;

    /// <summary>
    /// Lerps the target sprites between zero and full alpha of the given color. f grows by
    /// Time.deltaTime * speed, so the fade lasts 1/speed scaled seconds: speed 8 gives 0.125 s.
    /// </summary>
    IEnumerator FadeCoroutine(bool fadeIn, Color color, float speed)
    {
        m_fading = true;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Color startColor;
        Color endColor;

        if(fadeIn)
        {
            startColor = new Color(color.r, color.g, color.b, 0);
            endColor = color;
        }
        else
        {
            startColor = color;
            endColor = new Color(color.r, color.g, color.b, 0);
        }

        float f = 0;
        while (f < 1)
        {
            Color currentColor = Color.Lerp(startColor, endColor, f);

            SetTargetColor(currentColor);

            yield return wait;
            f += Time.deltaTime * speed;
        }

        // The loop exits once f reaches 1, which is never drawn, so the end color is set
        // explicitly.
        SetTargetColor(endColor);

        if(!fadeIn)
            targetRoot.SetActive(false);

        m_fading = false;
        m_fadeCoroutine = null;
    }

    /// <summary>
    /// Targets start at the far end and fade in from a transparent fail color. m_player is stored
    /// for Update and GiveReward.
    /// </summary>
    public void OnCollid(Player player)
    {
        for (int i = 0; i < targetTransforms.Length; i++)
        {
            targetTransforms[i].localPosition = s_targetPositionEnd;
        }

        m_IsEnter = true;
        m_player = player;
        targetRoot.SetActive(true);

        if (m_fadeCoroutine != null)
        {
            StopCoroutine(m_fadeCoroutine);
            m_fadeCoroutine = null;
        }
        m_fadeCoroutine = StartCoroutine(FadeCoroutine(true, s_failColor, 8));

        TweenScaleTime.AddTween(gameObject, 0.5f, 0.3f, 0.2f);
        TimeManager.instance.SetTimeScaleDelayed(0.3f, 0.2f, float.MaxValue);
        TimeManager.instance.SetTimeScale(0.35f, float.MaxValue);
    }

    /// <summary>
    /// Touches none of this meteor's state, so it works independently of OnCollid.
    /// </summary>
    public void OnWarn(Player player)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_Warning_01");

        player.OnMeteorEnter.Invoke();
    }
}

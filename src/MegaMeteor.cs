/*
 * Runs the mega meteor encounter. Initialize loads the remaining life and starts SpawnRoutine,
 * which slides the meteor in and fades in the UI and life gauge before opening strikes. While
 * strikes are open, each click starts StrikeRoutine and fuel drains every frame. Running out of
 * fuel saves the remaining life and calls EndMegaMeteor(false). Reaching zero life deletes the
 * saved value and plays DeathCoroutine, which ends with EndMegaMeteor(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using FMODUnity;

public class MegaMeteor : MonoBehaviour
{
    public Transform rootTransform;
    public Vector3 CameraOffset;

    [Header("Intro")]
    public Vector3 StartPosition;
    public Vector3 EndPosition;
    public AnimationCurve SpawnAnimationCurve;
    public float SpawnDuration;

    [Header("Death")]
    public float FadeDuration;
    public float WaitEnd;
    public float SmallExplosionFrequency;
    public float SmallExplosionLimit;
    public float SmallExplosionSpawnRadius;
    public AnimationCurve DestructionAlphaCurve;
    public AnimationCurve DestructionTimeCurve;

    [Header("Visual")]
    public SpriteRenderer Visual;
    public Material BaseMaterial;
    public Material DeathMaterial;

    [Header("UI")]
    public GameObject HandRoot;
    public CanvasGroup Group;
    public Image lifeGauge;
    public float StrikeDelay;
    public int lifeLosePerStrike;

    [Header("FX")]
    public GameObject SmallExplosion;
    public ParticleSystem[] DestructionFX;
    public ParticleSystem[] StrikeFX;
    public Transform StrikeFXTransform;

    public StackableShakeController ShakeController;

    [Header("GD")]
    public int MaxMeteorLife = 500;
    public float FuelConsumeRate = 1;

    Player m_player;
    Camera m_Camera;
    bool m_canStrike;
    /// <summary>
    /// Carried across encounters through the MegaMeteor prefs key. It is saved when fuel runs out,
    /// deleted on death, and defaults to MaxMeteorLife when absent.
    /// </summary>
    int m_life;
    Transform m_transform;
    Transform m_playerTransform;
    Coroutine m_strikeCoroutine;
    Coroutine m_canStrikeRoutine;
    /// <summary>
    /// Built from StrikeDelay in Initialize, so later StrikeDelay changes apply only after the next
    /// Initialize.
    /// </summary>
    WaitForSeconds m_strikeWait;
    WaitForEndOfFrame waitEndOfFrame;
    /// <summary>
    /// Sets m_playerTransform, which Update reads. The object is activated only after every field
    /// is set.
    /// </summary>
    public void Initialize(Player player)
    {
        m_player = player;
        m_Camera = FindObjectOfType<CameraRoot>().mainCamera;
        m_canStrike = false;
        m_life = ObscuredPrefs.GetInt("MegaMeteor", MaxMeteorLife);
        Visual.material = BaseMaterial;
        lifeGauge.color = new Color(0, 0, 0, 1);
        Group.alpha = 0;
        HandRoot.SetActive(false);
        m_transform = transform;
        m_playerTransform = m_player.transform;
        m_transform.localPosition = StartPosition;
        m_strikeWait = new WaitForSeconds(StrikeDelay);
        waitEndOfFrame = new WaitForEndOfFrame();
        gameObject.SetActive(true);

        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        TweenCameraSize.AddTween(m_Camera.gameObject, m_Camera.orthographicSize, 20, 8);

        float f = 0;
        while (f < 1)
        {
            m_transform.localPosition = Vector3.Lerp(StartPosition, EndPosition, SpawnAnimationCurve.Evaluate(f));

            yield return waitEndOfFrame;
            f += Time.deltaTime / SpawnDuration;
        }

        m_transform.localPosition = EndPosition;

        f = 0;
        while (f < 1)
        {
            Group.alpha = f;

            yield return waitEndOfFrame;
            f += Time.deltaTime / 0.5f;
        }

        Group.alpha = 1;

        Color gaugeStartColor = lifeGauge.color;
        // The gauge's blue channel carries life over MaxMeteorLife, so 300 of 500 gives 0.6. The
        // gauge lerps red up to 1 and back to 0 while keeping that blue.
        Color gaugeEndColor = new Color(1, 0, (float)m_life / MaxMeteorLife, 1);
        Color gaugeEndColor2 = new Color(0, 0, gaugeEndColor.b, 1);

        f = 0;
        while (f < 1)
        {
            lifeGauge.color = Color.Lerp(gaugeStartColor, gaugeEndColor, f);

            yield return waitEndOfFrame;
            f += Time.deltaTime / 0.5f;
        }

        f = 0;
        while (f < 1)
        {
            lifeGauge.color = Color.Lerp(gaugeEndColor, gaugeEndColor2, f);

            yield return waitEndOfFrame;
            f += Time.deltaTime / 0.25f;
        }

        lifeGauge.color = gaugeEndColor2;

        yield return new WaitForSeconds(1);

        m_canStrikeRoutine = StartCoroutine(CanStrikeRoutine());
    }

    /// <summary>
    /// Drains FuelConsumeRate fuel per scaled second. If StrikeRoutine stops this routine on death,
    /// the save and EndMegaMeteor(false) below never run.
    /// </summary>
    IEnumerator CanStrikeRoutine()
    {
        HandRoot.SetActive(true);

        m_canStrike = true;

        while (m_player.Tanker.CurrentFuelCharge > 0)
        {
            yield return waitEndOfFrame;

            m_player.Tanker.RemoveFuel(FuelConsumeRate * Time.deltaTime);
        }

        m_canStrike = false;
        HandRoot.SetActive(false);

        TweenAlpha tweenAlpha = TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.25f);
        tweenAlpha.UnscaledTime = true;

        m_player.EndMegaMeteor(false);

        ObscuredPrefs.SetInt("MegaMeteor", m_life);
    }

    /// <summary>
    /// Update starts this only while m_strikeCoroutine is null, so the m_strikeWait in the
    /// surviving branch acts as the cooldown between strikes.
    /// </summary>
    IEnumerator StrikeRoutine()
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Boss_Shot_01");

        StrikeFXTransform.position = m_playerTransform.position;
        FXsUtilities.Play(StrikeFX);
        ShakeController.Shake(0);

        m_life -= lifeLosePerStrike;

        // Strikes close at once, and the stored life is deleted so the next Initialize starts from
        // MaxMeteorLife.
        if (m_life <= 0)
        {
            lifeGauge.color = new Color(0, 0, 0, 1);

            StartCoroutine(DeathCoroutine());

            ObscuredPrefs.DeleteKey("MegaMeteor");

            StopCoroutine(m_canStrikeRoutine);
            m_canStrike = false;
            HandRoot.SetActive(false);

            TweenAlpha tweenAlpha = TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.25f);
            tweenAlpha.UnscaledTime = true;
        }
        else
        {
            lifeGauge.color = new Color(0, 0, (float)m_life / MaxMeteorLife, 1);

            yield return m_strikeWait;
        }

        m_strikeCoroutine = null;
    }

    IEnumerator DeathCoroutine()
    {
        TweenCameraSize.AddTween(m_Camera.gameObject, m_Camera.orthographicSize, 40, 5);

        Visual.material = DeathMaterial;
        FXsUtilities.Play(DestructionFX);

        Color startColor = Visual.color;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);

        ShakeController.Shake(1);

        float smallExplosionTimer = 0;

        Transform localVisualTransform = Visual.transform;

        RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Boss_Explosion_01");

        float f = 0;
        // f advances by Time.deltaTime, which DestructionTimeCurve's time scale also shrinks. Low
        // curve values therefore stretch the sequence past FadeDuration in real time.
        while (f < 1)
        {
            TimeManager.instance.SetTimeScale(DestructionTimeCurve.Evaluate(f), 0.1f);

            Visual.color = Color.Lerp(startColor, endColor, DestructionAlphaCurve.Evaluate(f));

            smallExplosionTimer += Time.deltaTime;

            // Spawns at most one explosion per SmallExplosionFrequency seconds, and only before f
            // reaches SmallExplosionLimit. The radius grows with f: at f = 0.5 with
            // SmallExplosionSpawnRadius 4, the explosion sits 2 units from the visual's center,
            // parented to it.
            if (smallExplosionTimer > SmallExplosionFrequency && f < SmallExplosionLimit)
            {
                smallExplosionTimer = 0;

                float distance = f * SmallExplosionSpawnRadius;
                float angle = UnityEngine.Random.Range(0, Mathf.PI * 2f);
                Vector3 pos = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * distance;

                Transform go = Instantiate(SmallExplosion, localVisualTransform).transform;

                RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Boss_Explosion_FX_01");
                
                go.localPosition = pos;
            }

            yield return waitEndOfFrame;
            f += Time.deltaTime / FadeDuration;
        }

        Visual.color = endColor;
        Visual.material = BaseMaterial;

        yield return new WaitForSeconds(WaitEnd);

        m_player.EndMegaMeteor(true);
    }

    public void Update()
    {
        rootTransform.position = m_playerTransform.position;

        // A strike starts only while strikes are open and no strike or cooldown is running.
        if (m_canStrike && Input.GetMouseButtonDown(0) && m_strikeCoroutine == null)
        {
            m_strikeCoroutine = StartCoroutine(StrikeRoutine());
        }
    }
}

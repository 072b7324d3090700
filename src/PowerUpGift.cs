/*
 * Pickup that grants a power-up in stages. Start builds a type-to-object lookup from the inspector
 * list. The type to grant comes either from the player, queried in Update, or from SetPowerUpType
 * when hard-spawned. OnCollid starts a coroutine that freezes time and stores the player and
 * power-up. TakeOff and OnShuttleDestroy read that stored state, so they must follow it in that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerupToGO
{
    public PowerUpType Type;
    public BasePowerUP powerUpObj;
}

public class PowerUpGift : MonoBehaviour, IJumperCollider
{
    public List<PowerupToGO> PowerUps;

    public Animator CollectEffect;

    public GameObject TutoCanvas;

    [Header("HardProvider")]
    public bool IsHardSpawned = false;

    private bool m_collected = false;
    private Dictionary<PowerUpType, BasePowerUP> m_powerUps;
    private PowerUpType m_powerToSpawn;
    private Player m_player;
    private BasePowerUP m_powerUp;

    public void Start()
    {
        m_powerUps = new Dictionary<PowerUpType, BasePowerUP>();
        foreach (var item in PowerUps)
        {
            // Dictionary.Add throws if two list entries share the same Type.
            m_powerUps.Add(item.Type, item.powerUpObj);
        }
    }

    public void Update()
    {
        // Runs every frame until a Player component is found; hard-spawned pickups skip this and
        // rely on SetPowerUpType.
        if (!IsHardSpawned && m_player == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("Player");
            m_player = go.GetComponent<Player>();

            if (m_player == null)
                return;

            m_powerToSpawn = m_player.GetPowerTypeToSpawn();

            // When the player reports no power-up to spawn, the pickup removes itself.
            if (m_powerToSpawn == PowerUpType.NONE)
            {
                Destroy(gameObject);
                return;
            }
        }
    }

    public void SetPowerUpType(PowerUpType type)
    {
        m_powerToSpawn = type;
    }

    public void OnCollid(Player player)
    {
        // Detaches from the parent on every contact, even after collection.
        transform.parent = null;
        
        if (!m_collected)
        {
            m_collected = true;
            
            // Still marked collected, so a NONE pickup is consumed without granting anything.
            if (m_powerToSpawn == PowerUpType.NONE)
                return;

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUpMode_On_01");
            StartCoroutine(AddPowerUpCoroutine(player, m_powerToSpawn));
        }
    }

    IEnumerator AddPowerUpCoroutine(Player player, PowerUpType type)
    {
        if (player.IsDead())
            yield break;

        player.ChallengeManager.OnPowerupCollected();

        // The indexer throws if the type has no entry in PowerUps.
        var powerUp = m_powerUps[type];

        player.transform.position = transform.position;

        TimeManager.instance.SetTimeScale(0);
        CollectEffect.SetTrigger("Collect");
        // Time scale is 0 here, so the animator must run on unscaled time to play at all.
        CollectEffect.updateMode = AnimatorUpdateMode.UnscaledTime;

        m_player = player;
        m_powerUp = powerUp;
        
        m_player.EnterPowerUP();
    }

    public void TakeOff()
    {
        StartCoroutine(TakeOffRoutine());
    }

    IEnumerator TakeOffRoutine()
    {
        m_player.StartPowerEffect(m_powerUp);
        // Both objects rise 80 units in 1.5s on unscaled time: the pickup in local space, the
        // player in world space.
        TweenPosition.AddTween(gameObject, transform.localPosition, transform.localPosition + new Vector3(0, 80, 0), 1.5f, TweenTools.SoftInLinearOut()).UnscaledTime = true;
        TweenPosition.AddTween(m_player.gameObject, transform.position, transform.position + new Vector3(0, 80, 0), 1.5f, TweenTools.SoftInLinearOut()).UnscaledTime = true;

        yield return new WaitForSecondsRealtime(1.5f);

        CollectEffect.SetTrigger("Destroy");
    }

    public void OnShuttleDestroy()
    {
        TimeManager.instance.SetTimeScale(1);
        m_player.AddPowerUp(TutoCanvas);
        m_powerUp = null;
        // Time scale was just restored to 1, so this 0.5s delay elapses normally.
        Destroy(gameObject, 0.5f);
    }
}

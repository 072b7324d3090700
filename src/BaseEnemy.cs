/*
 * Base enemy that loses LifePoint through Hit and explodes once the value reaches zero or below.
 * Explode runs only once: it spawns a pooled death effect and destroys the object 0.25 s of scaled
 * time later. Initialise must run before any collision so that m_player is set for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseEnemy : MonoBehaviour, IJumperCollider
{
    public GameObject BurstFX;
    public GameObject DeathFX;
    public string death_Trigger = "Death_Ennemy";
    public bool DestroyOnHit = true;
    public float LifePoint = 10;
    [HideInInspector]
    public int MobId;
    [HideInInspector]
    public int PatternId;
    private bool m_dying;

    public KillReason KillReason;
    protected Player m_player;
    /// <summary>
    /// The first delayed collision sets this flag, so CollideRoutine reports this enemy to the
    /// player at most once; Initialise does not reset it.
    /// </summary>
    private bool m_hitted;

    public virtual void Initialise(Player player, int patternId, int mobID)
    {
        MobId = mobID;
        PatternId = patternId;
        m_player = player;
        m_dying = false;
    }

    public virtual void Explode()
    {
        if (m_dying == false)
        {
            m_dying = true;
            StartCoroutine(ExplodeCoroutine());
        }
    }

    public void OnCollid(Player player, float delay)
    {
        StartCoroutine(CollideRoutine(player, delay));
    }

    public void OnCollid(Player player)
    {
        player.CollidWithMonster(this, true);
    }

    private IEnumerator CollideRoutine(Player player, float delay)
    {
        if (m_hitted)
            yield break;
        m_hitted = true;

        // This is a realtime wait, so the delay still runs out while the time scale is zero.
        yield return new WaitForSecondsRealtime(delay);

        player.CollidWithMonster(this, false);
    }

    private IEnumerator ExplodeCoroutine()
    {
        PoolManager.instance.GetObject(DeathFX, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.25f);
        Destroy(gameObject, 0);

    }

    public virtual void Build(List<BaseEnemy> enemies)
    {
    }

    public void Hit(float strength)
    {
        LifePoint -= strength;

        if (LifePoint <= 0)
            Explode();
    }
}

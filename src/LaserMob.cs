/*
 * Enemy linked by a laser beam to the next mob of its pattern. Build finds the mob whose MobId is
 * one higher in the same PatternId, records the pair as son and parent, and stretches and rotates
 * the laser trigger between them. Explode spreads along the chain in both directions, and the
 * m_destroyed flag stops the recursion.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserMob : BaseEnemy
{
    public SpriteRenderer Eye;

    public GameObject LaserTrigger;

    private BaseEnemy m_son;
    private BaseEnemy m_parent;
    private bool m_destroyed;

    public virtual void Update()
    {
        Vector3 direction = m_player.transform.position - transform.position;
        Eye.transform.localPosition = direction.normalized * 0.15f;
    }

    public override void Build(List<BaseEnemy> enemies)
    {
        LaserTrigger.gameObject.SetActive(false);

        foreach (BaseEnemy enemy in enemies)
        {
            if (enemy.MobId == MobId + 1 && enemy.PatternId == PatternId)
            {
                m_son = enemy;
                (enemy as LaserMob).SetOther(this);
                LaserTrigger.gameObject.SetActive(true);

                Vector3 direction = (transform.position - enemy.transform.position);

                LineRenderer lr = LaserTrigger.GetComponentInChildren<LineRenderer>();

                lr.positionCount = 2;
                lr.SetPosition(0, transform.position);
                lr.SetPosition(1, enemy.transform.position);

                // The Y scale is set to the distance between the mobs; for example, mobs 4 units
                // apart give a scale of (1, 4, 1).
                LaserTrigger.transform.localScale = new Vector3(1, direction.magnitude, 1);
                LaserTrigger.transform.rotation = Quaternion.Euler(0, 0, NawakTools.GetAngle(direction));
            }
        }
    }

    private void SetOther(LaserMob laserMob)
    {
        m_parent = laserMob;
    }

    public override void Explode()
    {
        if (m_destroyed)
            return;
        m_destroyed = true;

        base.Explode();

        if (m_son != null)
            m_son.Explode();

        if (m_parent != null)
            m_parent.Explode();
    }
}

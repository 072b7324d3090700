/*
 * Enemy that shuttles between two waypoints. Build takes the positions of mobs 1 and 2 of its
 * pattern as endpoints and destroys every non-zero mob of that pattern. Update ping-pongs a 0–1
 * interpolation value along the path and shows only the reactors that face away from the motion.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobMoving : Pike
{
    public List<GameObject> Reactors;
    public new float Speed = 10f;
    private float m_lerpValue;
    private Vector3 m_firstSpot;
    private Vector3 m_secondSpot;

    public override void Build(List<BaseEnemy> enemies)
    {
        foreach (BaseEnemy enemy in enemies)
        {
            if (enemy.PatternId == PatternId)
            {
                if (enemy.MobId == 1)
                {
                    m_firstSpot = enemy.transform.position;
                }
                if (enemy.MobId == 2)
                {
                    m_secondSpot = enemy.transform.position;
                }

                if (enemy.MobId != 0)
                    Destroy(enemy.gameObject);
            }
        }

        // The starting fraction is the distance from the first spot divided by the span; for
        // example, 3 units along a 12-unit span starts at 0.25.
        m_lerpValue = (transform.position - m_firstSpot).magnitude / (m_firstSpot - m_secondSpot).magnitude;
    }

    public override void Update()
    {
        // Speed is a fraction of the path per second, and its sign flips at each end.
        m_lerpValue += Speed*Time.deltaTime;
        if (m_lerpValue > 1)
        {
            m_lerpValue = 1;
            Speed *= -1;
        }
        if (m_lerpValue < 0)
        {
            m_lerpValue = 0;
            Speed *= -1;
        }

        Vector3 oldPos = transform.position;

        transform.position = Vector3.Lerp(m_firstSpot, m_secondSpot, m_lerpValue);

        var dir = transform.position - oldPos;
        
        for (int i = 0; i < Reactors.Count; ++i)
        {
            var dirToActor = (Reactors[i].transform.position - transform.position).normalized;

            var dotDir = Vector3.Dot(dirToActor, dir.normalized);

            // A reactor is shown only when it is more than 120 degrees from the direction of
            // motion, that is, behind the mob.
            if (dotDir < -0.5f)
                Reactors[i].SetActive(true);
            else
                Reactors[i].SetActive(false);

        }
    }
}

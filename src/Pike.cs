/*
 * Enemy whose eye sprite sits 0.15 units from its centre and points toward the player every frame.
 */
using UnityEngine;

public class Pike : BaseEnemy
{
    public SpriteRenderer Eye;

    public virtual void Update()
    {
        Vector3 direction = m_player.transform.position - transform.position;
        Eye.transform.localPosition = direction.normalized * 0.15f;
    }
}

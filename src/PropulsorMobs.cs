/*
 * Pike that bounces horizontally between -MaxXDist and MaxXDist in local space while drifting
 * vertically, then runs the base Update to aim its eye at the player.
 */
using UnityEngine;

public class PropulsorMobs : Pike
{
    [Header("propulsorMob")]
    public float MaxXDist;
    public new float Speed = 10f;
    public float VerticalSpeed = 10f;
    public float Direction = -1;

    public override void Update()
    {
        var localPos = transform.localPosition;

        localPos.x += Direction * Speed * Time.deltaTime;
        localPos.y += VerticalSpeed * Time.deltaTime;

        if (localPos.x * Direction > MaxXDist)
        {
            localPos.x = Direction * MaxXDist;
            Direction *= -1;
        }

        transform.localPosition = localPos;

        base.Update();
    }
}

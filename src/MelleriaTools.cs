using UnityEngine;

public static class MelleriaTools
{
    //Z angle in degrees (-180..180) that turns the up axis toward direction
    public static float GetAngle(Vector3 direction)
    {
        return -Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
    }
}

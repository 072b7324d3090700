/*
 * One grading band: the gap limit, plus the fuel and gold paid when a click falls under it.
 */
using UnityEngine;

[System.Serializable]
public class MeteorReward
{
    public float Treshold;
    public float Fuel;
    public int Gold;
}

/*
 * Adds only a configurable burst radius, default 1, to the base power-up.
 */
using UnityEngine;

public class Eclator : BasePowerUP
{
      public float BurstRadius = 1f;
}

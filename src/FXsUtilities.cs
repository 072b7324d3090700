/*
 * Starts every particle system in the given array.
 */
using UnityEngine;

public static class FXsUtilities
{
    public static void Play(ParticleSystem[] particles)
    {
        foreach (ParticleSystem particle in particles)
        {
            particle.Play();
        }
    }
}

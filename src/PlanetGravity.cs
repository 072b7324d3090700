/*
 * Holds gravity settings. GetGravity returns NearGravityIntensity at lerp 0 and GravityIntensity
 * at lerp 1, with lerp clamped to that range.
 */
using UnityEngine;

public class PlanetGravity : MonoBehaviour
{
	public bool Reject = false;
	[Header("AutoSnap")]
	public bool AutoSnap;
	public float GravityIntensity = 1f;
	public float NearGravityIntensity = 1f;

	public float GetGravity(float lerp)
	{
		return Mathf.Lerp(NearGravityIntensity, GravityIntensity, lerp);
	}
}

using UnityEngine;

/// <summary>
/// Liste les informations d'un emplacement PlanetModule
/// </summary>
public class PlanetInfo : PatternModuleInfo
{
	/*
    Les planetes
     * */
	[Header("info")]
	public bool SetCameraTargetable = true; //Si on force la camera a être target
	public float CameraZoom = 15f; //Le zoom que applique la camera au start pattern
	public float DistanceModifier = 100f;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Radius is 5 times the world x scale, e.g. 10 at scale 2.
		Gizmos.DrawWireSphere(this.transform.position, 5f * this.transform.lossyScale.x);
	}


}

using UnityEngine;

/// <summary>
/// Informations communes d'un emplacement de module
/// </summary>
public class PatternModuleInfo : MonoBehaviour
{
	/// <summary>
	/// PlanetInfo inherits this ID.
	/// </summary>
	public int ID;
}

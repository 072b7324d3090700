using UnityEngine;

/// <summary>
/// Liste les informations d'un emplacement MobModule
/// </summary>
public class MobModuleInfo : MonoBehaviour
{
	public int ID; //Id de Module

	/// <summary>
	/// Defaults to -1, as does PatternID.
	/// </summary>
	public int MobID = -1; //L'id du mob qu'il contient

	public int PatternID = -1;
}

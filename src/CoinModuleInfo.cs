using UnityEngine;

/// <summary>
/// Liste les informations d'un emplacement CollectibleModule
/// </summary>
public class CoinModuleInfo : MonoBehaviour
{
	//Les collectibles 

	public int ID;

	/// <summary>
	/// Defaults to -1, as does PatternID.
	/// </summary>
	public int CoinID = -1; //L'id du collectible qu'il contient

	public int PatternID = -1;

	void OnDrawGizmos()
	{
	}
}

using UnityEngine;

/// <summary>
/// Liste les informations d'un pattern
/// </summary>
public class PatternInfo : MonoBehaviour
{
	public Transform EndTarget;

	public GameObject MobRoot;
	public GameObject CoinRoot;
	public GameObject PlanetRoot;

	//Tags
	[Header("Tags")]
	public int Difficulty;
	public BonusType Bonus;
	public PowerUpType PowerType;
	public bool Flippable = true;

	/// <summary>
	/// Empty. Unity creates MonoBehaviours itself, so setup belongs in Awake or Start.
	/// </summary>
	public PatternInfo()
	{

	}
}

/*
 * A body the player lands on: OnCollid lands the player on its circle collider. Awake gives each
 * instance a sequential Id from a static counter. Bursting planets grow a charge effect as the
 * angle approaches BreakAngle, play a charge sound on impact and can spawn a burst effect. Burst
 * and OnJump stop that sound, and OnJump also restores the effect's scale. GiveCharge hands out
 * FillCharge once.
 */
using UnityEngine;

public class Planet : MonoBehaviour, IJumperCollider
{
	/// <summary>
	/// Shared by all planets and never reset here, so Ids keep increasing for as long as the class
	/// stays loaded.
	/// </summary>
	private static int ID = 0;

	private int _id;

	public int Id { get { return _id; } }

	[Header("Tags")]
	public PlanetType PlanetStyle;
	public bool Targetable;

	[Header("Bursting")]
	public float BreakAngle;
	public GameObject ChargeEffect;
	public GameObject BurstFX;

	private Vector3 InitialSize;

	#region Reactor

	[Header("Reactor")]
	public int FillCharge = 20;
	public float DistanceWeigt = 100f;
	#endregion

	#region Adjustment lors Gen

	[HideInInspector]
	public bool OverrideDefault;
	[HideInInspector]
	public Transform CameraTarget;
	[HideInInspector]
	public float CameraZoom;
	[HideInInspector]
	public bool CameraTargettable;

	#endregion

	#region Refs

	private SpriteRenderer m_renderer;

	[HideInInspector]
	public Planet NextPlanet;

	#endregion

	FMOD.Studio.EventInstance m_ImpactSound;

	[Header("Visual")]
	public int TextureID = -1;

	Animator m_planetAnimator;

	[HideInInspector]
	public bool ApplyCameraEffect = true;

	public virtual void OnCollid(Player player)
	{
		player.Land(this.GetComponent<CircleCollider2D>());
	}

	void Awake()
	{
		_id = ID++;
		if (this.PlanetStyle == PlanetType.Bursting)
		{
			// InitialSize is recorded only for Bursting planets, which therefore need ChargeEffect
			// assigned.
			InitialSize = this.ChargeEffect.transform.localScale;
		}

		m_planetAnimator = this.GetComponentInChildren<Animator>();
	}


	public void SetSprite(Sprite sprite)
	{
		m_renderer = GetComponentInChildren<SpriteRenderer>();
		m_renderer.sprite = sprite;
	}

	public int GiveCharge()
	{
		// Returns the current charge and zeroes it, so a second call returns 0.
		var tmp = FillCharge;
		FillCharge = 0;
		return tmp;
	}

	public void PlayImpact(Vector3 transformPosition)
	{
		if (this.PlanetStyle == PlanetType.Bursting)
		{
			if (m_planetAnimator != null)
			{
				m_planetAnimator.SetTrigger("Collid");
			}
			// Stops any earlier charge sound with a fade before starting a new one, so repeated
			// impacts do not stack. release() lets FMOD free the instance once it stops; StopSound
			// checks isValid before using the handle.
			m_ImpactSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			m_ImpactSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Enemy/SFX_Enemy_PlanetBomb_Charge_01");
			m_ImpactSound.start();
			m_ImpactSound.release();
		}
	}

	public void SetBurstAngle(float angle)
	{
		// r is the fraction of BreakAngle reached, with the sign ignored. Vector3.Lerp clamps it
		// to 0–1, so at half of BreakAngle the scale sits midway between InitialSize and 2.
		float r = System.Math.Abs(angle / this.BreakAngle);
		this.ChargeEffect.transform.localScale = Vector3.Lerp(this.InitialSize, new Vector3(2f, 2f, 2f), r);
	}

	public void Burst()
	{
		if (this.BurstFX != null)
		{
			Instantiate(this.BurstFX, this.transform.position, Quaternion.identity);
		}

		//DOUBLE SECURITE
		this.StopSound();
	}

	public void OnJump()
	{
		//DOUBLE SECURITE
		this.StopSound();

		if (m_planetAnimator != null)
		{
			m_planetAnimator.SetTrigger("Leave");
		}

		//Arrêter le animation de charge
		if (this.ChargeEffect != null)
		{
			this.ChargeEffect.transform.localScale = InitialSize;
		}
	}

	public void StopSound()
	{
		// isValid is false before the first impact and after the released instance has been freed,
		// so the stop call is skipped in those cases.
		if (this.m_ImpactSound.isValid())
		{
			this.m_ImpactSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		}
	}
}

/*
 * Handles one pooled asteroid in a belt row. Initialise places it by its slot in its
 * HyperJumpAsteroidSquare and picks a random sprite, the destroyed sprite or the gold visual.
 * Update scrolls it at the row's speed and shifts its renderer by the row's full width once it
 * leaves the camera view. OnCollid either charges fuel or pays out pieces. Each line reacts to
 * only one collision in a row, tracked through LocalSaveData.AsteroidLineCollide. The Destroyed
 * flag feeds the row's save string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class HyperJumpAsteroid : MonoBehaviour {
	

	public List<Sprite> RandomSprites;
	public Sprite DestoyedSprite;
	private float _rotationSpeed;
	public GameObject ImpactFX;
	public SpriteRenderer _asteroidVisual;
	public GameObject GoldVisual;
	public HyperJumpAsteroidSquare Square;
	[HideInInspector]
	public bool Destroyed;
    HyperJumpAsteroidManager m_manager;
    CameraRoot m_cameraRoot;
    SpriteRenderer m_renderer;

	private int m_line;

	/// <summary>
	/// m_type is the value that gets saved; m_localType chooses the visuals and collision
	/// behaviour, and the manager forces it to NORMAL in the tutorial.
	/// </summary>
	private ASTEROID_TYPE m_type;
	private ASTEROID_TYPE m_localType;
    
    public void Initialise(HyperJumpAsteroidManager manager, bool destroyed, int line, ASTEROID_TYPE type = ASTEROID_TYPE.NORMAL, ASTEROID_TYPE localType = ASTEROID_TYPE.NORMAL)
    {
        m_cameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
        m_renderer = GetComponentInChildren<SpriteRenderer>();

        m_manager = manager;
	    _asteroidVisual = GetComponent<SpriteRenderer>();
	    Destroyed = destroyed;

        if (!destroyed)
        {
            _asteroidVisual.sprite = RandomSprites[Random.Range(0, RandomSprites.Count)];
            GetComponent<Collider2D>().enabled = true;

        }
        else
        {
            GetComponent<Collider2D>().enabled = false;
            _asteroidVisual.sprite = DestoyedSprite;
        }

	    // Asteroids sit 5 units apart. AddAsteroid appends before calling Initialise, so the third
	    // asteroid sees a count of 3 and lands at x = 15 + XOffset on the row's Y.
	    transform.localPosition = new Vector3(Square.AsteroidCount()*5+Square.XOffset, Square.GetY(), 0);

	    m_line = line;

	    m_type = type;
	    m_localType = localType;


		if (m_localType == ASTEROID_TYPE.NORMAL)
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f)));
			_asteroidVisual.enabled = true;
			GoldVisual.SetActive(false);
		}
		else
		{
			_asteroidVisual.enabled = false;
			GoldVisual.SetActive(true);
		}

		_asteroidVisual.color = Color.white;
    }

	void Update ()
	{

	    if (!Square.Ready)
	        return;

	    transform.position += new Vector3(Square.XSpeed * Time.deltaTime, 0, 0);

        // A viewport x above 1.05 means the sprite is fully past the right edge. Shifting it by
        // count*5, the row's full width, keeps the row continuous; for example, 10 asteroids shift
        // by 50 units.
        if (m_cameraRoot.mainCamera.WorldToViewportPoint(m_renderer.bounds.min).x > 1.05f)
        {
            Vector3 pos = m_renderer.transform.position;
            pos -= new Vector3(Square.AsteroidCount() *5, 0, 0);
            m_renderer.transform.position = pos;
        }

        if (m_cameraRoot.mainCamera.WorldToViewportPoint(m_renderer.bounds.max).x < -0.05f)
        {
            Vector3 pos = m_renderer.transform.position;
            pos += new Vector3(Square.AsteroidCount()*5, 0, 0);
            m_renderer.transform.position = pos;
        }
    
    }

	public void OnCollid(Player player) {
		// Repeat hits on the same line are ignored until a different line is hit.
		if (LocalSaveData.instance.AsteroidLineCollide == m_line)
			return;

		LocalSaveData.instance.AsteroidLineCollide = m_line;
		switch (m_localType)
		{
			case ASTEROID_TYPE.NORMAL :
                OnCollidNormal(player);
				break;
			case ASTEROID_TYPE.GOLD :
				OnCollidGold(player);
				break;
		}
   }

	private void OnCollidGold(Player player)
	{
		Instantiate(ImpactFX, _asteroidVisual.transform.position, player.transform.rotation);

		
		for (int i = 0; i < 15; i++)
		{
			player.GivePieces(transform.position + new Vector3(0, 2, 0), true);
		}

		// Time slows for the impact, and scale 1 is restored after a delay.
		TimeManager.instance.SetDefaultTimeScale(0.1f);
		TimeManager.instance.SetTimeScale(0, 0.1f);
		StartCoroutine(DeactivateCoroutine());
		Destroyed = true;
        TimeManager.instance.SetTimeScaleDelayed(1f, 0.3f);
    }

	private void OnCollidNormal(Player player) {
		// Fuel is removed before the check. A hit that brings the charge to zero or below leaves
		// the asteroid intact, and time is restored after 1 s instead of 0.3 s.
		player.Tanker.RemoveFuel(m_manager.FuelPerAsteroid);

		TimeManager.instance.SetDefaultTimeScale(0.1f);
		TimeManager.instance.SetTimeScale(0, 0.1f);

		if (player.Tanker.CurrentFuelCharge > 0)
		{
			LocalSaveData.instance.AsteroidDestroyCount++;
			Instantiate(ImpactFX, _asteroidVisual.transform.position, player.transform.rotation);
			FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Asteroid_Crush_01");
            for (int i = 0; i < 3; i++)
			{
				player.GivePieces(transform.position + new Vector3(0, 2, 0), true);
            }
            StartCoroutine(DeactivateCoroutine());
            Destroyed = true;

            player.ChallengeManager.OnAsteroidDestroy();
			TimeManager.instance.SetTimeScaleDelayed(1f, 0.3f);
        }
		else
		{
			TimeManager.instance.SetDefaultTimeScale(0.1f);
			TimeManager.instance.SetTimeScaleDelayed(1f, 1f);
		}
	}

	IEnumerator DeactivateCoroutine()
	{

		// Fades the visual out over 0.75 s, then deactivates the object so the pool can reuse it.
		TweenAlpha.AddTween(_asteroidVisual.gameObject, 0.75f, 0, 0.75f);
		yield return new WaitForSeconds(0.75f);
		gameObject.SetActive(false);
	}

	public int GetAsteroidType() {
		return (int) m_type;
	}
}

/*
 * Builds and persists the asteroid belts for a hyperjump. A pool of asteroid objects is created up
 * front. SpawnAsteroids fills the AsteroidCountBySquare grid, either from the ObscuredPrefs string
 * saved for the current wave or from a new random layout. EnableAsteroidRoutine then turns each
 * row into a HyperJumpAsteroidSquare fed from the pool. Save writes the surviving asteroid types
 * back. OnHyperjumpFinished deactivates the pool and clears the rows so the next SpawnAsteroids
 * rebuilds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HyperJumpAsteroidManager : MonoBehaviour
{
    private const string PrefKeyBase = "HyperJumpAsteroids";
    public GameObject AsteroidPrefab;
    private List<HyperJumpAsteroidSquare> Squares = new List<HyperJumpAsteroidSquare>();

    private List<GameObject> _pooledAsteroids = new List<GameObject>();

    [HideInInspector] public int CurrentWave;
    [Header("BG")]
    public GameObject BG;
    public int AsteroidBySquare =10;
    [HideInInspector]
    public LevelState State;

    /// <summary>
    /// Holds one list per belt with one code per asteroid. EnableAsteroidRoutine reads a code below
    /// 0.5 as destroyed, above 1.5 as gold, and anything else as normal.
    /// </summary>
    private List<List<int>> AsteroidCountBySquare;
    [HideInInspector]
    public float FuelPerAsteroid;

    private int m_beltCount = 10;
    private bool m_needRebuild = true;

    public string PrefKey
    {
        get { return string.Concat(PrefKeyBase, CurrentWave); }
    }


    private void Start ()
	{
        CreateAsteroids();
        gameObject.SetActive(false);
    }

    private bool m_asteroidCreated = false;
    public void CreateAsteroids()
    {
        if (m_asteroidCreated)
            return;
        m_asteroidCreated = true;
        // Pool size is belts times asteroids per belt; for example, 10 x 10 gives 100 objects.
        int asteroidCount = (int) (GetSquareCount() * AsteroidBySquare);
        CreateAsteroidCount(asteroidCount);
    }

    private void CreateAsteroidCount(int asteroidsCount)
    {
        for (int i = 0; i < asteroidsCount; i++)
        {
            GameObject newObject = Instantiate(AsteroidPrefab, transform);
            newObject.SetActive(false);
            _pooledAsteroids.Add(newObject);
        }
    }

	public void OnHyperjumpFinished()
	{
		m_needRebuild = true;
		for (int i = 0; i < _pooledAsteroids.Count; i++)
		{
			_pooledAsteroids[i].SetActive(false);
		}

		Squares.Clear();
	}

    public GameObject GetPooledAsteroid()
    {
        if (!m_asteroidCreated)
            CreateAsteroids();

        for (int i = 0; i < _pooledAsteroids.Count; i++)
        {
            if (_pooledAsteroids[i].activeInHierarchy == false)
            {
                return _pooledAsteroids[i];
            }
        }
        // if no pooled object are avaible create then return it
        CreateAsteroidCount(10);
        // After 10 objects are added, the first new one sits at Count - 10 and is still inactive.
        return _pooledAsteroids[_pooledAsteroids.Count - 10];
    }


    public IEnumerator SpawnAsteroids(int world, float fuelRemovedPerAsteroid, int beltCount, int goldCount)
	{

        // Only one build runs per hyperjump; OnHyperjumpFinished sets m_needRebuild again.
        if (!m_needRebuild)
            yield break;

	    m_needRebuild = false;

	    m_beltCount = beltCount;

		CurrentWave = world;
		FuelPerAsteroid = fuelRemovedPerAsteroid;
		AsteroidCountBySquare = new List<List<int>>();

	    if (ObscuredPrefs.HasKey(PrefKey))
	    {
	        var previousCount = ObscuredPrefs.GetString(PrefKey).Split(';').ToList();
	        // A saved layout is discarded and rebuilt from scratch through the recursive call if
	        // it has fewer belts than requested, or if any belt has fewer than AsteroidBySquare
	        // entries.
	        if (previousCount.Count < beltCount)
	        {
	            m_needRebuild = true;
	            ObscuredPrefs.DeleteKey(PrefKey);
	            yield return SpawnAsteroids(world, fuelRemovedPerAsteroid, beltCount, goldCount);
	            yield  break;
	        }

            foreach (var squareString in previousCount)
	        {
	            var subList = squareString.Split(',').ToList();
	            if (subList.Count < AsteroidBySquare)
	            {
	                m_needRebuild = true;
	                ObscuredPrefs.DeleteKey(PrefKey);
	                yield return SpawnAsteroids(world, fuelRemovedPerAsteroid, beltCount, goldCount);
	                yield  break;
	            }

	            var subInts = subList.ConvertAll(int.Parse);
                AsteroidCountBySquare.Add(subInts);
	        }
	    }
	    else
	    {
	        // goldList starts with every column index. The goldCount columns removed at random
	        // become gold (code 2) in every belt, and the rest are normal (1); for example, 10
	        // columns with goldCount 2 give two gold columns.
	        List<int> goldList = new List<int>();
	        for (int i = 0; i < AsteroidBySquare; i++)
	        {
	            goldList.Add(i);
	        }

	        for (int i = 0; i < goldCount && goldList.Count > 0; i++)
	        {
	            goldList.RemoveAt(Random.Range(0, goldList.Count));
	        }

	        for (int i = 0; i < GetSquareCount(); i++)
	        {
	            List<int> subList = new List<int>();
	            for (int j = 0; j < AsteroidBySquare; j++)
	            {
	                subList.Add(goldList.Contains(j) ? 1 : 2);
	            }
                AsteroidCountBySquare.Add(subList);
            }
	    }

		yield return EnableAsteroidRoutine();
	}

	private IEnumerator EnableAsteroidRoutine()
	{
		for (int j = 0; j < AsteroidCountBySquare.Count; j++)
		{
			HyperJumpAsteroidSquare hyperJumpAsteroidSquare = new HyperJumpAsteroidSquare(j, this);
			Squares.Add(hyperJumpAsteroidSquare);

			//Random the speed
			hyperJumpAsteroidSquare.XSpeed = -(5 + Random.value * 20) * (j % 2 - 0.5f);
			// The offset range widens with the wave; for wave 2 it is ±50 units, (3 + 2) * 20 / 2.
			hyperJumpAsteroidSquare.XOffset = (Random.value - 0.5f) * (3 + CurrentWave) * 20;

            List<int> asteroidCount = AsteroidCountBySquare[j];

			// Asteroid Update does nothing until Ready is set, so a row stays still while it is
			// being filled.
			hyperJumpAsteroidSquare.Ready = false;
			int astaroidSpawned = 0;

			for (int i =  0; i < AsteroidCountBySquare[j].Count; i++)
			{
				astaroidSpawned++;
				// astaroidSpawned is 1 at this check on every pass, so each asteroid waits 0.03 s
				// and a 10-asteroid row takes 0.3 s.
				if (astaroidSpawned >= 1)
				{
					yield return new WaitForSeconds(0.03f);
					astaroidSpawned = 0;
				}

				GameObject go = GetPooledAsteroid();
				go.SetActive(true);
				ASTEROID_TYPE type = AsteroidCountBySquare[j][i] > 1.5f ? ASTEROID_TYPE.GOLD : ASTEROID_TYPE.NORMAL;
				ASTEROID_TYPE localtype = type;

				if (State == LevelState.Tuto)
				{
					localtype = ASTEROID_TYPE.NORMAL;
				}
                hyperJumpAsteroidSquare.AddAsteroid(go.GetComponent<HyperJumpAsteroid>(), AsteroidCountBySquare[j][i] < 0.5f, j, type, localtype);
			}
			hyperJumpAsteroidSquare.Ready = true;


		}
	}

	private float GetSquareCount() {       
		return m_beltCount;
	}

	public void Save()
	{
		if (Squares.Count <= 0)
			return;

		string squareString = string.Empty;
		foreach (HyperJumpAsteroidSquare hyperJumpAsteroidSquare in Squares)
		{
            squareString += hyperJumpAsteroidSquare.ToSave();
            squareString += ";";
        }

		// Drops the trailing ';' separator.
		squareString = squareString.Remove(squareString.Length - 1);

        ObscuredPrefs.SetString(PrefKey, squareString);
    }
}

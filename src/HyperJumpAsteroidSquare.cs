/*
 * Represents one belt row of asteroids. It owns the list that gives each asteroid its x slot and
 * sets the row width. It holds the row's shared speed, offset and Ready flag. It also serialises
 * its asteroids into a comma-separated type string for the manager's save.
 */
using System.Collections.Generic;
using UnityEngine;

public class HyperJumpAsteroidSquare
{

    private int _index;
    public float XSpeed = 0;
    public float XOffset;

    [HideInInspector]
    public bool Ready;

	HyperJumpAsteroidManager m_manager;

    private List<HyperJumpAsteroid> _asteroids = new List<HyperJumpAsteroid>();

    public HyperJumpAsteroidSquare(int index, HyperJumpAsteroidManager manager)
    {
		m_manager = manager;
        _index = index;

    }

    public void AddAsteroid(HyperJumpAsteroid asteroid, bool destroyed, int line, ASTEROID_TYPE type, ASTEROID_TYPE localType)
    {
        _asteroids.Add(asteroid);
        asteroid.Square = this;
        asteroid.Initialise(m_manager, destroyed, line, type, localType);
    }
    public int AsteroidCount()
    {
        return _asteroids.Count;
    }

	public string ToSave()
	{
		string asteroidString = string.Empty;
		foreach (var asteroid in _asteroids)
		{		
			if (!string.IsNullOrEmpty(asteroidString)) {
				asteroidString+=",";
			}

			// Destroyed or missing asteroids are saved as 0.
			asteroidString += ((asteroid!=null)&&(!asteroid.Destroyed))?asteroid.GetAsteroidType():0;
			}

		return asteroidString;
	}


    public float GetY()
    {
        // Rows are 8 units apart starting at y = -10; for example, row 0 is at -10 and row 2 is at
        // 6.
        return (_index * 8) - 10;
    }
}

/*
 * OnClick swaps the ship to its launch object and starts a timer; Update loads SceneName once 0.5
 * s of scaled time has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
    private bool GoTimer;
    private float Timer;

    public GameObject Ship_Idle;
    public GameObject Ship_GO;
    public string SceneName;

    public void Update()
    {
        if (GoTimer ==true)
        {
            Timer += Time.deltaTime;
        }

        if (Timer >= 0.5)
        {
            SceneManager.LoadScene(SceneName);
        }
    }

    public void OnClick()
    {
        GoTimer = true;
        Ship_GO.SetActive(true);
        Ship_Idle.SetActive(false);

        
    }
}

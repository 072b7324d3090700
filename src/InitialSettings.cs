/*
 * Startup step that stores the running app version in obscured preferences when it differs from
 * the stored one, loads audio preferences, and then switches to the SplashScreen scene after 0.2
 * seconds of real time.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
public class InitialSettings : MonoBehaviour
{
    public string SceneName;
    // Start is called before the first frame update
    void Start()
    {
        if (ObscuredPrefs.GetString("Version", "0") != Application.version)
        {
            ObscuredPrefs.SetString("Version", Application.version);
        }

        //Init all datas
        AudioSaveManager.LoadAudioPreferences();

        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        SceneManager.LoadScene("SplashScreen");
    }
}

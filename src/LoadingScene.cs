/*
 * Shows a loading overlay during a scene switch. LoadScene picks a random illustration and
 * description, fades the canvas group in, starts a repeating indicator spin and launches the load
 * coroutine. That coroutine switches the scene, then fades the overlay out and stops the spin. The
 * single instance is created from a Resources prefab on first access and kept across scene loads,
 * so the coroutine outlives the SceneManager.LoadScene call it makes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    public CanvasGroup Group;
    public Text Label;

    public Image Illu;
    public Text Desc;

    public GameObject LoadIndicator;

    public List<LoadingData> Datas;

    private static LoadingScene m_instance;

    private int m_currentAngle;

    public static LoadingScene instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Instantiate<LoadingScene>(Resources.Load<LoadingScene>("Scene/LoadingScene"));
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return LoadingScene.m_instance;
        }
    }

    void Awake()
    {
        // Starts invisible; LoadScene fades it in.
        Group.alpha = 0;
    }

    public void LoadScene(string sceneName, string loadText = "UI_LOADING")
    {
        // The integer Random.Range excludes its max, so any entry of Datas can be picked. Datas
        // must hold at least one entry.
        var id = Random.Range(0, Datas.Count);

        Illu.sprite = Datas[id].Illu;
        Desc.text = Datas[id].Description;

        this.Label.text = "--" + TranslationBase.Instance.GetTranslationFor(loadText)+"--";
        this.Group.blocksRaycasts = true;

        TweenAlpha.AddTween(Group.gameObject, 0f, 1f, 0.3f).UnscaledTime = true;
        this.StartCoroutine(this.LoadSceneRoutine(sceneName));

        // Turns the indicator 30 degrees every 0.2 s until the coroutine cancels the repeat.
        this.InvokeRepeating("TurnIndicator",0f,0.2f);
    }

    public void TurnIndicator()
    {
        this.m_currentAngle += 30;
        this.LoadIndicator.transform.localRotation = Quaternion.Euler(0f, 0f, this.m_currentAngle);
    }

    private IEnumerator LoadSceneRoutine(string sceneName)
    {
        // Realtime waits ignore Time.timeScale. The 0.8 s pause lets the 0.3 s fade-in finish
        // before the scene switches.
        yield return new WaitForSecondsRealtime(0.8f);
        SceneManager.LoadScene(sceneName);
        yield return new WaitForSecondsRealtime(1f);
        TweenAlpha.AddTween(Group.gameObject, 1f, 0f, 0.3f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.3f);
        // Once the overlay has faded out, it stops blocking input so the new scene can receive
        // clicks.
        Group.blocksRaycasts = false;
        this.CancelInvoke("TurnIndicator");
        yield break;
    }
}

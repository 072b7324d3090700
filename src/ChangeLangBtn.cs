/*
 * Language button: on click it stores its language code under the PlayerPrefs key "Language", then
 * reloads the first currently loaded scene with a restart message key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeLangBtn : MonoBehaviour
{
    public string Lang;
    public Popup popupPrefab;
    public GameObject CheckMark;

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnClic()
    {
        // Clicking the language already in use does nothing, so there is no reload.
        if (TranslationBase.LanguageCode() == Lang)
        {
            return;
        }

        PlayerPrefs.SetString("Language", Lang);

        // Restores normal time scale, which OptionUICanvas.Open sets to 0, before the reload.
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
        LoadingScene.instance.LoadScene(SceneManager.GetSceneAt(0).name, "LANG_NEED_RESTART");
    }
}

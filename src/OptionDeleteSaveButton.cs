/*
 * Save-wipe button behind a glass cover. With the default Life of 2, the first click cracks the
 * glass, the second shatters it, and each later click opens a confirm popup. The popup's validate
 * action deletes all ObscuredPrefs, requests a purchase restore when a Purchaser exists and loads
 * the Tuto scene. Init only resets the glass objects and never restores Life.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionDeleteSaveButton : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Public members
    // ------------------------------------------------------------------------
    public GameObject BrokenVitre;
    public GameObject Vitre;
    public Popup popupPrefab;
    public GameObject GlassBreak;
    /// <summary>
    /// The countdown drives the sequence: 2 to 1 cracks, 1 to 0 removes the glass, and 0 to -1
    /// opens the popup. A different inspector value shifts which click does what.
    /// </summary>
    public int Life = 2;

    // ------------------------------------------------------------------------
    // Unity callbacks
    // ------------------------------------------------------------------------
    public void Awake()
    {
        Init();
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Init()
    {
        this.Vitre.SetActive(true);
        this.BrokenVitre.SetActive(false);
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void OnClic()
    {
        Life--;

        // The broken glass shows only at Life 1; both glass objects are hidden from Life 0 on.
        this.BrokenVitre.SetActive(Life == 1);
        this.Vitre.SetActive(Life > 0);

        if (Life == 1)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Glass_Break_Once_01");
        }
        if (Life == 0)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Glass_Break_Twice_01");
        }
        // Every click from Life -1 on opens another popup, since Life keeps decreasing.
        if (Life < 0)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Restart_Confirm_ClickOn_01");

            Popup popup = Instantiate(popupPrefab);
            popup.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("DELETE_SAVE");
            popup.ValidateAction = DeleteSave;
            popup.Open();

            popup.SetAdMode(PopupStyle.NORMAL);
        }
        else
        {
            // A glass-break effect is spawned for each click that leaves Life at 0 or above,
            // including any clicks above 1 when Life starts higher.
            Instantiate(GlassBreak, this.transform.position, Quaternion.identity);
        }
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void DeleteSave()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
        if (Purchaser.instance != null)
        {
            // The restore call is guarded because Purchaser.instance may be null.
            Purchaser.instance.CallRestorePurchases();
        }
        LoadingScene.instance.LoadScene("Tuto", "UI_LOADING");
        // Time scale returns to 1, since the options screen sets it to 0.
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
    }
}

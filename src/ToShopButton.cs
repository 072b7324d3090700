/*
 * Button that opens the shop and shows a badge, with an optional pulse, when a shop tab needs
 * attention. The badge state is recomputed from whether the first upgrade is owned, both in
 * Initialise and after any purchase. The restart path optionally shows an interstitial ad, then
 * reloads the first loaded scene and flags the shop to open after loading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class ToShopButton : MonoBehaviour, ICollectionPastille
{
    public ShopRoot ShopRoot;
    public GameObject Pastille;
    public TweenScale Animation;
    public PlayerUIRoot playerUI;
    public bool OnGameOver;

    public GameObject BG;

    private Player m_player;

    public void Awake()
    {
        // A saved counter of 0 hides the whole parent and destroys the background.
        if(ObscuredPrefs.GetInt("BotCount", 0) == 0)
        {
            transform.parent.gameObject.SetActive(false);
            Destroy(BG);
        }
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool need = ShopRoot.NeedShowPastille(hasMagnetor);
        Pastille.SetActive(need);
        if(Animation != null)
            Animation.enabled = need;

        return need;
    }

    public void Initialise(Player player)
    {
        m_player = player;
        // This assignment replaces any previous purchase handler, so a purchase refreshes this
        // badge and the player UI.
        ShopRoot.BuyButton.OnBuySomething = Refresh;
        NeedShowPastille(m_player.Charac.HasFirstUpgrade());
    }

    public void RestartPlayAction()
    {
        // The ad is skipped when the ad remover is owned, when no ad manager exists, or when it
        // reports no interstitial. Otherwise the restart continues from the ad's callback.
        if(!PurchaseSaver.HasAdCleaner() && AdManager.Instance != null && AdManager.Instance.CanHaveInterstitial())
        {
            AdManager.Instance.ShowInterstitial(RestartPlayActionValidate);
        }
        else
        {
            RestartPlayActionValidate();
        }
    }

    public void RestartPlayActionValidate()
	{
		// The static flag carries over the scene load so the shop opens after reloading. The time
		// scale is restored first, because the shop had frozen it.
		LevelControler.s_openShopOnLoad = true;
        TimeManager.instance.SetTimeScale(1, float.MaxValue);
		var sceneName = SceneManager.GetSceneAt(0).name;

        // The tutorial scene is not reloaded, and the player is sent to Endless instead.
        if(sceneName == "Tuto")
        {
            sceneName = "Endless";
        }

		LoadingScene.instance.LoadScene (sceneName, "UI_LOADING");
		AudioControler.instance.StopMusic ();

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_ClickOn_01", Vector3.zero);
    }

    public void Refresh()
    {
        NeedShowPastille(m_player.Charac.HasFirstUpgrade());
        playerUI.CharacChanged();
    }
}

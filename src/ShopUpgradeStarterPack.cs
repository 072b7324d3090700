/*
 * Shows the starter-pack button only while a promotion is active for the starter pack's own
 * package and the pack is not yet owned; in every other case the empty button is shown, checked
 * once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUpgradeStarterPack : MonoBehaviour {

    public ShopUpgradeButtonReal StarterPackItem;
    public GameObject Button;
    public GameObject EmptyButton;

    public void Start()
    {
        if (PromoManager.instance.HasPromotion())
        {
            if(PromoManager.instance.GetCurentPromotion().Product != StarterPackItem.ItemPackage || PurchaseSaver.HasStarterPack())
            {
                Button.gameObject.SetActive(false);
                EmptyButton.gameObject.SetActive(true);
            }
            else
            {
                Button.gameObject.SetActive(true);
                EmptyButton.gameObject.SetActive(false);
            }
        }
        else
        {
            Button.gameObject.SetActive(false);
            EmptyButton.gameObject.SetActive(true);
        }
    }
}

/*
 * Switches the menu to the garage view: shows only the garage panel and hides the hub, level and
 * back panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Custom_BTN : MonoBehaviour
{

    public GameObject BG_Level;
    public GameObject BG_HUB;
    public GameObject BG_Garage;
    public GameObject BG_Back;
 

    public void OnClick()
    {
        BG_HUB.SetActive(false);
        BG_Level.SetActive(false);
        BG_Garage.SetActive(true);
        BG_Back.SetActive(false);
    }
}

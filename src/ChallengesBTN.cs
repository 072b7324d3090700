/*
 * Switches the menu to the level-selection view: shows only the level panel and hides the hub,
 * garage and back panels.
 */
using UnityEngine;

public class ChallengesBTN : MonoBehaviour
{

    public GameObject BG_Level;
    public GameObject BG_HUB;
    public GameObject BG_Garage;
    public GameObject BG_Back;

    public void OnClick()
    {
        BG_HUB.SetActive(false);
        BG_Level.SetActive(true);
        BG_Garage.SetActive(false);
        BG_Back.SetActive(false);

    }
}

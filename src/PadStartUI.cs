/*
 * Finds the scene's PadElements and, when one exists, initialises it with the player.
 */
using UnityEngine;

public class PadStartUI : MonoBehaviour
{
    [HideInInspector]
    public PadElements PadElements;

    public void Initialise(Player player)
    {
        PadElements = FindObjectOfType<PadElements>();

        if (PadElements != null)
        {
            PadElements.Initialise(player);
        }
    }
}

/*
 * Shows picked/total daily collectibles for the player. Initialise hooks Refresh as the pick
 * callback, replacing any earlier one, and refreshes at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyCollectibleRoot : MonoBehaviour
{
    public Text CountText;

    private Player m_player;

    public void Initialise(Player player)
    {
        m_player = player;
        player.OnDailyCollectiblePick = Refresh;
        Refresh();
    }

    private void Refresh()
    {
        CountText.text = string.Format("{0}/{1}", m_player.DailyCollectibleCount, m_player.DailyCollectibleTotalCount);
    }
}

/*
 * Shows the player's current gold on a label. It polls the value every frame and rewrites the text
 * only when the value changes. Nothing is shown until Initialise supplies the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldUIView : MonoBehaviour
{
    public Text CoinLabel;

    // ------------------------------------------------------------------------
    // Private members
    // ------------------------------------------------------------------------
    private Player m_player;
    /// <summary>
    /// The -1 sentinel makes the first Update write the label, as long as gold is not -1.
    /// </summary>
    private int m_previousGold = -1;

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Initialise(Player player)
    {
        m_player = player;
    }

    // ------------------------------------------------------------------------
    // Public methods
    // ------------------------------------------------------------------------
    public void Update()
    {
        if (m_player == null)
        {
            return;
        }

        if (m_player.Charac.CurrentGold != m_previousGold)
        {
            m_previousGold = m_player.Charac.CurrentGold;
            // The readable string is built only on a change, so no string is made on frames where
            // gold is unchanged.
            CoinLabel.text = PlanetTools.GetReadableInt(m_previousGold);
        }
    }
}

/*
 * Shows the challenge button only once StoryProgression reaches 3. A click rebuilds the cards
 * without run gains and opens the panel with its close button.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ChallengeOpenButton : MonoBehaviour
{
    private ChallengeViewPanel m_panel;

    public void Initialise(Player player, ChallengeViewPanel panel)
    {
        m_panel = panel;
        gameObject.SetActive(ObscuredPrefs.GetInt("StoryProgression", 0) >= 3);
    }

    public void OnClick()
    {
        m_panel.ChallengeRoot.RebuildCards(false);
        m_panel.Open(true);
    }
}

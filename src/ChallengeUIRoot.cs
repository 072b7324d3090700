/*
 * Builds the challenge cards from the player's ChallengeManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIRoot : MonoBehaviour
{
    public List<ChallengeCard> Cards;
    public Image blazonL;
    public Image blazonR;

    private Player m_player;

    public void Initialise(Player player)
    {
        m_player = player;
    }

    public void RebuildCards(bool showRun)
    {
        // The list is read at each rebuild, so slots replaced by CollectRewards show their new
        // challenge.
        List<Challenge> challenges = m_player.ChallengeManager.Challenges;
        for (int i = 0; i < Cards.Count; i++)
        {
            // Card i shows slot i, so Challenges needs at least as many entries as there are
            // Cards.
            Cards[i].Build(challenges[i], showRun);
        }
    }
}

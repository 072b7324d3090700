/*
 * The challenge panel. Initialise starts it hidden, and Open shows it, with the close button only
 * when closable. OnChallengeCollect turns finished challenges into gold. IsClosed tracks Open and
 * Close.
 */
using UnityEngine;

public class ChallengeViewPanel : MonoBehaviour
{
    public ChallengeUIRoot ChallengeRoot;
    public GameObject CloseBtn;

    public bool IsClosed { get; private set; }

    private Player m_player;

    public void Initialise(Player player)
    {
        m_player = player;
        ChallengeRoot.Initialise(player);
        IsClosed = true;
        gameObject.SetActive(false);
    }

    public void Open(bool closable)
    {
        IsClosed = false;
        CloseBtn.SetActive(closable);
        gameObject.SetActive(true);
    }

    // Gives the gold of the finished challenges and shows the ones that replace them.
    public void OnChallengeCollect()
    {
        // Finished slots are already replaced here, before any gold is given.
        int gold = m_player.ChallengeManager.CollectRewards();
        // Every reward in the table is positive, so gold is 0 exactly when nothing was finished
        // and the cards have nothing new to show.
        if (gold > 0)
        {
            m_player.Charac.AddGold(gold);
            ChallengeRoot.RebuildCards(false);
        }
        // The panel can always be closed after collecting, even when it was opened without a close
        // button.
        CloseBtn.SetActive(true);
    }

    public void Close()
    {
        IsClosed = true;
        gameObject.SetActive(false);
    }
}

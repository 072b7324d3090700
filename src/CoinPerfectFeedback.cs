using UnityEngine;

//Feedback when the player took every coin of a pattern in a row
public class CoinPerfectFeedback : MonoBehaviour
{
    public GameObject FeedbackPrefab;

    private Player m_player;
    private PlayerUIRoot m_playerUI;

    public void Initialise(Player player, PlayerUIRoot playerUI)
    {
        m_player = player;
        m_playerUI = playerUI;
    }

    public void PlayFeedback()
    {
        Instantiate(FeedbackPrefab, m_player.transform.position, Quaternion.identity);
        m_playerUI.PlayPerfect();
    }
}

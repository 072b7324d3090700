/*
 * A coin collectible that reports its id, pattern id and end-of-pattern flag to the player's run
 * information when attracted, and pays gold with its multiplier and perfect flag when collected.
 * Initialise must run first, or the ids stay -1 and the multiplier stays 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin : CollectibleFollower
{
    [HideInInspector]
    public bool IsPerfect = false;

    private bool m_isEndOfPattern = false;
    private int m_gainMultiplicator = 1;
    private int m_id = -1;
    private int m_patternID = -1;

    public void Initialise(int id, int patternID , bool ismaxPattern, int multiplicator)
    {
        m_id = id;
        m_patternID = patternID;
        m_isEndOfPattern = ismaxPattern;
        m_gainMultiplicator = multiplicator;
    }

    public override void OnCollid(Player player)
    {
        base.OnCollid(player);

        player.OnCollectGold(m_gainMultiplicator,IsPerfect);
    }

    public override void SetAttracked(Player player)
    {
        base.SetAttracked(player);
        player.RunInformation.AttractGold(this, m_id, m_patternID, m_isEndOfPattern);
    }

    /// <summary>
    /// Only a coin still in the Passive state is passed to the power-up; in any other state,
    /// power-up contact is ignored.
    /// </summary>
    public override void OnPowerUpCollid(BasePowerUP powerup)
    {
        if (m_state == CollectibleFollowerState.Passive)
        {
            powerup.OnCollidWithObject(gameObject);
        }
    }
}

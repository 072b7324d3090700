/*
 * A piggy bank that fills with each hit and stores its fill level in the player's statistics.
 * Start loads the saved level. AddContent adds to it and updates the crack's alpha. At MaxValue it
 * bursts, gives 15 pieces, hides its sprites, pauses, resets and notifies the launcher; otherwise
 * it plays a hit effect with a shorter pause. The level is saved after either branch.
 */
using System.Collections;
using UnityEngine;

public class PadPunchingBag : MonoBehaviour, IJumperCollider
{
    public int MaxValue;
    
    public SpriteRenderer PiggyBank;
    public SpriteRenderer Fissure;

    public GameObject BusrtFX;
    public GameObject HitFX;
    
    Player m_player;

    int m_currentContent;
    
    public void Start()
    {
        GameObject playerobject = GameObject.FindGameObjectWithTag("Player");
        m_player = playerobject.GetComponent<Player>();
        m_currentContent = m_player.Charac.CurrentPunchingLevel;
        // Crack opacity is the fill ratio: 30 out of 100 gives an alpha of 0.3.
        Fissure.color = new Color(1.0f, 1.0f, 1.0f, (float)m_currentContent / MaxValue);
    }

    public IEnumerator AddContent(float percent)
    {
        // The percent is scaled to whole units and truncated: 0.456 adds 45.
        m_currentContent += (int)(percent * 100);
        Fissure.color = new Color(1.0f, 1.0f, 1.0f, (float)m_currentContent / MaxValue);
        
        if (m_currentContent >= MaxValue)
        {
            for (int i = 0; i < 15; i++)
            {
                m_player.GivePieces(gameObject.transform.position + new Vector3(0.0f, 2.0f, 0.0f),true, false);
            }

            Instantiate(BusrtFX, gameObject.transform.position, Quaternion.identity);
            
            PiggyBank.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            Fissure.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        
            // The time-scale pause and the realtime wait both last half a second.
            TimeManager.instance.SetTimeScale(0.0f, 0.5f); 
            yield return new WaitForSecondsRealtime(0.5f);
            m_currentContent = 0;
            m_player.Launcher.OnFilledBonus();
        }
        else
        {
            Instantiate(HitFX, gameObject.transform.position, Quaternion.identity);
            TimeManager.instance.SetTimeScale(0.0f, 0.3f);
            yield return new WaitForSecondsRealtime(0.3f);
        }
        // After a burst the saved level is 0; otherwise it is the increased content.
        m_player.Charac.CurrentPunchingLevel = m_currentContent;
        m_player.Charac.SaveStatistics();
    }

    public void OnCollid(Player player)
    {
        player.OnhitPinata(this);
    }
}

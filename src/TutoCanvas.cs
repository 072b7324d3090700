using UnityEngine;
using UnityEngine.UI;

//The tutorial's tip box (tag "TutoCanvas"): callers put a translation key in Tips, then make it appear
public class TutoCanvas : MonoBehaviour
{
    public CanvasGroup Group;
    public Text Tips;

    private bool m_closeOnTap;

    //pause: the game stops while the tip is read; closeOnTap: a tap hides the tip and lets the game (and the bot) run again
    public void Appears(bool pause, bool closeOnTap)
    {
        Tips.text = TranslationBase.Instance.GetTranslationFor(Tips.text);
        Group.alpha = 1;
        m_closeOnTap = closeOnTap;

        if (pause)
        {
            TimeManager.instance.SetTimeScale(0, float.MaxValue);
        }
    }

    public void Update()
    {
        if (m_closeOnTap && Input.GetMouseButtonDown(0))
        {
            m_closeOnTap = false;
            Group.alpha = 0;
            TimeManager.instance.SetTimeScale(1, float.MaxValue);

            //The tutorial keeps the bot's input locked from its first landing until a tip is read
            Player player = FindObjectOfType<Player>();
            if (player != null)
            {
                player.LockInput(false);
            }
        }
    }
}

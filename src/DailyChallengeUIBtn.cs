/*
 * Drives the daily challenge button. It shows a blinking hours:minutes countdown to the next day
 * of DailyChallengeManager.GetUTC7Date. On a click it can run a forced time-cheat check before
 * asking the World to start the daily challenge. Initialise must run first, since it finds the
 * World and starts the once-per-second countdown.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.Detectors;

public class DailyChallengeUIBtn : MonoBehaviour
{
    public GameObject   Root;

    public Text DailyChallengeTimerText;
    public Popup popupPrefab;
    public bool UseCheck;

    private World m_world;
    private bool m_clicked;
    #region propriété Unity

    public void Initialise(Player player)
    {
        m_world = FindObjectOfType(typeof(World)) as World;

        // Players whose best wave is below 2 get the button and timer hidden, yet the countdown
        // still keeps updating.
        if (player.Charac.GetBestWave() < 2)
        {
            Root.SetActive(false);
            DailyChallengeTimerText.gameObject.SetActive(false);
        }
        InvokeRepeating("UpdateDailyChallengeCountdown", 0, 1);

        // Coming back in daily challenge mode replays the click at once.
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            OnClic();
        }
    }

    private void UpdateDailyChallengeCountdown()
    {
        DateTime now = DailyChallengeManager.GetUTC7Date();
        DateTime newTime = now.Date.AddDays(1);

        // Example: at 22:15:07 the span to midnight is 01:44:53; 53 is odd, so the text reads
        // 01:44, and the colon turns into a space on the next even second.
        TimeSpan t = newTime - now;

        string separator = t.Seconds % 2 == 1 ? ":" : " ";
        DailyChallengeTimerText.text = string.Format("{0:D2}" + separator + "{1:D2}"
            , t.Hours
            , t.Minutes );
    }

    public void OnClic()
    {
        TweenScale.AddTween(Root, Vector3.one * 0.8f, Vector3.one * 1f, 0.15f).UnscaledTime = true;

        // UseCheck skips the time-cheat check and validates straight away.
        if (UseCheck)
        {
            ValidateClic();
            return;
        }

        Handheld.StartActivityIndicator();

        // Check if we are not already doing a time check
        if (TimeCheatingDetector.Instance.IsCheckingForCheat)
        {
            return;
        }

        m_clicked = true;
        TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, delegate(){TimeCheatingCallBack(true);} );
    }

    private void TimeCheatingCallBack(bool cheating)
    {
        Handheld.StopActivityIndicator();
        m_clicked = false;

        if (cheating)
        {
            Popup t = Instantiate<Popup>(popupPrefab);
            t.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("NO_DAILY_CHALLENGE");
            t.Open();
            t.SetAdMode(PopupStyle.SINGLE_BUTTON);
        }
        else
        {
            ValidateClic();
        }
    }

    public void ValidateClic()
    {
        Handheld.StopActivityIndicator();
        if (m_world == null)
        {
            m_world = FindObjectOfType(typeof(World)) as World;
        }
        
        if (m_world != null)
        {
            m_world.OnDailyClic();
        }
    }
    
    #endregion
}

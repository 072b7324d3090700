/*
 * Creates one AdManager on first use, and that call initialises Unity Ads. Each finished run adds
 * to a run count and a play time. CanHaveInterstitial checks these against their thresholds, the
 * ad cleaner purchase and whether the placement is ready, and ShowInterstitial resets both.
 * Rewarded videos send their result to one of three callbacks.
 */
using System;
using UnityEngine.Advertisements;

//Shows Unity Ads: rewarded videos on demand, an interstitial after some runs, none once the ad cleaner was bought
public class AdManager
{
    private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
    private const string InterstitialPlacement = "video";
    private const string RewardedPlacement = "rewardedVideo";
    private const int RunsPerInterstitial = 3;
    private const float PlayTimePerInterstitial = 60f;

    private static AdManager s_instance;

    private int m_runCount;
    private float m_playTime;

    public static AdManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AdManager();
            }
            return s_instance;
        }
    }

    private AdManager()
    {
        Advertisement.Initialize(GameId);
    }

    public void OnRunFinished(float runTime)
    {
        m_runCount++;
        m_playTime += runTime;
    }

    public bool CanHaveInterstitial()
    {
        // For example, three runs totalling 45 s give no interstitial yet; a fourth run of 20 s
        // brings the total to 65 s and passes.
        return !PurchaseSaver.HasAdCleaner()
            && m_runCount >= RunsPerInterstitial
            && m_playTime >= PlayTimePerInterstitial
            && Advertisement.IsReady(InterstitialPlacement);
    }

    public void ShowInterstitial(Action onClosed)
    {
        // Both counters reset before Show, so the next interstitial again needs three more runs
        // and 60 more seconds.
        m_runCount = 0;
        m_playTime = 0;
        // onClosed is called for any ShowResult: finished, skipped or failed.
        Advertisement.Show(InterstitialPlacement, new ShowOptions { resultCallback = result => onClosed() });
    }

    public bool IsAdAvailable()
    {
        return Advertisement.IsReady(RewardedPlacement);
    }

    public void ShowRewardedVideo(Action onFinished, Action onSkipped, Action onFailed)
    {
        Advertisement.Show(RewardedPlacement, new ShowOptions { resultCallback = result => OnRewardedResult(result, onFinished, onSkipped, onFailed) });
    }

    private static void OnRewardedResult(ShowResult result, Action onFinished, Action onSkipped, Action onFailed)
    {
        // Any result other than Finished or Skipped, such as Failed, goes to onFailed, and a null
        // callback is simply not called.
        Action callback = result == ShowResult.Finished ? onFinished : result == ShowResult.Skipped ? onSkipped : onFailed;
        if (callback != null)
        {
            callback();
        }
    }
}

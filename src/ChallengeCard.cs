/*
 * Fills one challenge card's texts and its done marker from a Challenge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeCard : MonoBehaviour
{
    public Text Description;
    public Text Progress;
    public Text Reward;
    public GameObject Done;

    // showRun: also shows what the last run added.
    public void Build(Challenge challenge, bool showRun)
    {
        // The goal is passed as the translation argument, so the description can show the target
        // number.
        Description.text = TranslationBase.Instance.GetTranslationFor(challenge.Key, new string[] { challenge.Goal.ToString() });
        // Example: Progress 30 and RunStartProgress 12 show "30/50 (+18)" when showRun is set. A
        // gain of zero or less shows only "30/50".
        int runGain = challenge.Progress - challenge.RunStartProgress;
        Progress.text = showRun && runGain > 0
            ? string.Format("{0}/{1} (+{2})", challenge.Progress, challenge.Goal, runGain)
            : string.Format("{0}/{1}", challenge.Progress, challenge.Goal);
        Reward.text = "+" + PlanetTools.GetReadableInt(challenge.Reward);
        Done.SetActive(challenge.IsDone);
    }
}

using UnityEngine;

//The home world's daily challenge pad: swaps the level between normal and daily challenge
public class DailyChallengeWorldBtn : MonoBehaviour
{
    private LevelControler m_level;

    public void Initialise(LevelControler level)
    {
        m_level = level;
    }

    public void SwapMode()
    {
        m_level.State = m_level.State == LevelState.DailyChallenge ? LevelState.Normal : LevelState.DailyChallenge;
        LocalSaveData.instance.GameMode = m_level.State;
        m_level.OnModeSwap();
    }
}

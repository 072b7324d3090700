/*
 * Turns the player's height within the current pattern into a meter score that only ever rises and
 * is shown easing toward its target. SetProgressionInformation interpolates between the previous
 * and current pattern meter values by how far the player sits between the last and best pattern
 * heights. It then adds cheat meters and 2500 per collectible, keeps the maximum, and moves the
 * shown number a fifth of the remaining gap on each call. OnWaveChange sets the pattern count used
 * by the meter lookups, and GetBestScore caps the reported value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MeterCounterUI : MonoBehaviour
{
    public Text  MeterTExt;
    
    public ProgressionUIRoot ProgressionRoot;
    private float m_bestY = -1.0f; 
    private float m_lastY = -1.0f;
    
    private int m_bestScore = -1;
    private float m_writtenScore = -1;

    private bool m_addPatternSize;
    private int m_lastPatternSolved;
    private int m_previousStepScore;
    private int m_previousMaxScore;

    private int m_cheatedMeters;

    private bool m_finishedGame;

    private int m_patternCount = 5;

    public void Awake()
    {
        MeterTExt.text = String.Empty;
    }
    
    public void SetProgressionInformation(int wave, int resolvePattern, float yposition, float currentYPattern, int collectibleCount)
    {
        // On a new solved pattern, the previous best height becomes the lower bound of the next
        // range.
        if (m_lastPatternSolved != resolvePattern)
        {
            m_lastY = m_bestY;
        }
        
        m_bestY = Mathf.Max(currentYPattern, m_bestY);
        m_lastPatternSolved = resolvePattern;

        float percentOfPattern = 0.0f;
        if (m_lastY != m_bestY)
        {
            yposition = Math.Max(yposition, m_lastY);
            // Fraction of the way from lastY to bestY: with lastY 10, bestY 20 and a height of 15,
            // the result is 0.5, and heights below lastY are clamped to 0.
            percentOfPattern = 1.0f - (m_bestY - yposition) / (m_bestY - m_lastY);
        }

        int maxPatternScore = PlanetTools.MeterfromPattern(wave, m_lastPatternSolved, m_patternCount);
        if (m_addPatternSize)
        {
            maxPatternScore += PlanetTools.GetPatternLength(wave, m_patternCount);
        }

        // The step range only shifts when the pattern's maximum changes, so the old maximum
        // becomes the new lower end.
        if (m_previousMaxScore != maxPatternScore)
        {
            m_previousStepScore = m_previousMaxScore;
            m_previousMaxScore = maxPatternScore;
        }

        float oldWritten = m_writtenScore;
        int estimatedScore = (int)Mathf.Lerp(m_previousStepScore, m_previousMaxScore, percentOfPattern);
        m_bestScore = Math.Max(estimatedScore  + m_cheatedMeters + collectibleCount * 2500, m_bestScore);
        
        // Eases toward the best score without passing it: from 0 toward 1000, the shown value goes
        // 200, 360, 488 and so on.
        m_writtenScore = Math.Min(m_bestScore,
            m_writtenScore + (m_bestScore - m_writtenScore)/5f);

        if (m_writtenScore == oldWritten)
        {
            return;
        }
        
        // The " m" suffix is dropped as soon as any collectible is counted.
        MeterTExt.text = $"{Mathf.Round(m_writtenScore)}{(collectibleCount > 0 ? string.Empty : " m")}";
        ProgressionRoot.SetProgression(m_bestScore - m_cheatedMeters);
    }
    
    public void OnWaveChange(int waveid, int patternCount)
    {
        m_patternCount = patternCount;
        ProgressionRoot.BuildWave(waveid, patternCount);
    }

    public int GetBestScore()
    {
        // A finished game reports 50000; otherwise, outside the daily challenge, the score is
        // clamped to 0–49000, so the initial -1 reports as 0.
        if (m_finishedGame)
        {
            return 50000;
        }
        
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            return m_bestScore;
        }
        
        return Mathf.Clamp(m_bestScore, 0, 49000);
    }

    public void SetAddPattern(bool add)
    {
        m_addPatternSize = add;
    }

    public void AddMeters(int i)
    {
        m_cheatedMeters += i;
    }

    public void FinishedGame()
    {
        m_finishedGame = true;
    }
}

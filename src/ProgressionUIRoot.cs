/*
 * Moves a player marker along a progress bar for one wave. BuildWave stores the wave and its
 * pattern count, and SetProgression maps the meters travelled between the wave's start and end
 * onto the bar's width.
 */
using UnityEngine;
using UnityEngine.UI;
using static WorldGeneratorSettings;

public class ProgressionUIRoot : MonoBehaviour
{
    [Header("Progression")]
    public Image ProgressionBG;
    public GameObject PlayerProgression;

    private Vector3 m_expecedPosition;
    private int m_waveID;
    private int m_patternCount;

    public void BuildWave(int waveId, int patternCount)
    {
        m_waveID = waveId;
        m_patternCount = patternCount;
    }

    public void SetProgression(float meters)
    {
        int _wavestart = PlanetTools.MeterfromPattern(m_waveID, 0, m_patternCount);
        int _waveend = PlanetTools.MeterfromPattern(m_waveID, m_patternCount, m_patternCount);

        // Example: start 100, end 300 and meters 250 give 0.75 after clamping to 0..1; subtracting
        // 0.5 puts the marker a quarter width right of the bar's centre.
        float _posX = (meters - _wavestart) / (_waveend - _wavestart);
        _posX = Mathf.Clamp01(_posX);
   
        m_expecedPosition = (_posX - 0.5f )* new Vector3(ProgressionBG.rectTransform.rect.width, 0, 0);
        // Moving 70% of the way to the target on each call smooths the marker's motion.
        PlayerProgression.transform.localPosition = Vector3.Lerp(PlayerProgression.transform.localPosition, m_expecedPosition, 0.7f);
    }
}

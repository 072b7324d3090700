/*
 * Binds a UI toggle to either the music or the sound preference in AudioSaveManager. Awake loads
 * the saved preferences and shows the chosen one on the toggle, and OnClic writes the toggle state
 * back. The toggle is inverted, so a checked toggle means that channel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioButtonControler : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Public members
    // ------------------------------------------------------------------------
    public AudioButtonType AudioControl;
    public Toggle Toggle;

    // ------------------------------------------------------------------------
    // Unity callbacks
    // ------------------------------------------------------------------------
    public void Awake()
    {
        // Loading first makes the static flags read below come from the saved preferences.
        AudioSaveManager.LoadAudioPreferences();
        switch (AudioControl)
        {
            case AudioButtonType.MUSIC:
                Toggle.isOn = !AudioSaveManager.s_musicEnable;
                break;
            case AudioButtonType.SOUNDS:
                Toggle.isOn = !AudioSaveManager.s_SoundEnable;
                break;
        }
    }

    public void OnClic()
    {
        switch (AudioControl)
        {
            case AudioButtonType.MUSIC:
                // Saving the negation keeps the same inversion as Awake: a checked toggle saves
                // false.
                AudioSaveManager.SaveMusicPreference(!Toggle.isOn);
                break;
            case AudioButtonType.SOUNDS:
                AudioSaveManager.SaveSoundPreference(!Toggle.isOn);
                break;
        }
    }
}

using FMODUnity;
using UnityEngine;

//Music and sound switches of the options, kept between launches; the sounds (events under "SD") are muted on their FMOD bus
public static class AudioSaveManager
{
    private const string SoundBus = "bus:/SD";

    public static bool s_musicEnable = true;
    public static bool s_SoundEnable = true;

    public static void LoadAudioPreferences()
    {
        s_musicEnable = PlayerPrefs.GetInt("MusicEnable", 1) == 1;
        s_SoundEnable = PlayerPrefs.GetInt("SoundEnable", 1) == 1;
        RuntimeManager.GetBus(SoundBus).setMute(!s_SoundEnable);
    }

    public static void SaveMusicPreference(bool enable)
    {
        s_musicEnable = enable;
        PlayerPrefs.SetInt("MusicEnable", enable ? 1 : 0);
        PlayerPrefs.Save();
        AudioControler.instance.ApplyMusicPreference();
    }

    public static void SaveSoundPreference(bool enable)
    {
        s_SoundEnable = enable;
        PlayerPrefs.SetInt("SoundEnable", enable ? 1 : 0);
        PlayerPrefs.Save();
        RuntimeManager.GetBus(SoundBus).setMute(!enable);
    }
}

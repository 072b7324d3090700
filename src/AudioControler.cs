using FMOD.Studio;
using FMODUnity;

//Plays the one music of the game (an FMOD event whose "Progression" parameter follows the wave), if the music is on
public class AudioControler
{
    private static AudioControler s_instance;

    private EventInstance m_music;
    private string m_musicPath;
    private float m_progression;

    public static AudioControler instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AudioControler();
            }
            return s_instance;
        }
    }

    public void PlayMusic(string path, float progression = 0)
    {
        StopMusic();
        m_musicPath = path;
        m_progression = progression;
        ApplyMusicPreference();
    }

    public void SetProgression(float progression)
    {
        m_progression = progression;
        if (m_music.isValid())
        {
            m_music.setParameterByName("Progression", progression);
        }
    }

    public void StopMusic()
    {
        Release();
        m_musicPath = null;
    }

    //Starts the current music when the music is on, stops it when off
    public void ApplyMusicPreference()
    {
        if (!AudioSaveManager.s_musicEnable)
        {
            Release();
        }
        else if (m_musicPath != null && !m_music.isValid())
        {
            m_music = RuntimeManager.CreateInstance(m_musicPath);
            m_music.setParameterByName("Progression", m_progression);
            m_music.start();
        }
    }

    private void Release()
    {
        if (m_music.isValid())
        {
            m_music.stop(STOP_MODE.ALLOWFADEOUT);
            m_music.release();
        }
    }
}

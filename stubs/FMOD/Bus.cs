// Stand-in for FMOD Studio's Bus: a mixer group of the sound bank; its mute is kept by RuntimeManager.
namespace FMOD.Studio
{
    public struct Bus
    {
        private readonly string m_path;

        internal Bus(string path)
        {
            m_path = path;
        }

        public void setMute(bool mute)
        {
            if (mute)
            {
                FMODUnity.RuntimeManager.MutedBuses.Add(m_path);
            }
            else
            {
                FMODUnity.RuntimeManager.MutedBuses.Remove(m_path);
            }
        }
    }
}

// Stand-in for FMOD Studio's EventInstance: a handle on a sound event that is started and stopped; nothing is heard.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct EventInstance
    {
        public sealed class Record
        {
            public string Path;
            public bool Playing;
            public bool Released;
            public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        }

        public readonly Record Event;

        internal EventInstance(Record record)
        {
            Event = record;
        }

        // A released instance lives on until it stops, as in FMOD.
        public bool isValid()
        {
            return Event != null && (Event.Playing || !Event.Released);
        }

        public void start()
        {
            if (isValid())
            {
                Event.Playing = true;
                FMODUnity.RuntimeManager.Started.Add(Event.Path);
            }
        }

        public void stop(STOP_MODE mode)
        {
            if (isValid())
            {
                Event.Playing = false;
            }
        }

        public void setParameterByName(string name, float value)
        {
            if (isValid())
            {
                Event.Parameters[name] = value;
            }
        }

        public void release()
        {
            if (isValid())
            {
                Event.Released = true;
            }
        }
    }
}

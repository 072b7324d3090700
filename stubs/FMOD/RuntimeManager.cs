// Stand-in for FMODUnity's RuntimeManager: records the events started, the instances created and the muted buses, plays nothing.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<string> Started = new List<string>();
        public static readonly List<EventInstance.Record> Instances = new List<EventInstance.Record>();
        public static readonly HashSet<string> MutedBuses = new HashSet<string>();

        /// <summary>
        /// The position is ignored here, while FMOD places the one-shot there for 3D attenuation.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            Started.Add(path);
        }

        public static Bus GetBus(string path)
        {
            return new Bus(path);
        }

        public static EventInstance CreateInstance(string path)
        {
            var record = new EventInstance.Record { Path = path };
            Instances.Add(record);
            return new EventInstance(record);
        }
    }
}

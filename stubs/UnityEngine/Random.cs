// Stand-in for UnityEngine.Random (Unity engine): seedable random numbers backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        public static float value { get { return (float)s_random.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return min < max ? s_random.Next(min, max) : min; }
    }
}

// Stand-in for Unity's Random (UnityEngine): seeded pseudo-random numbers, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // Seeds the generator so a run repeats. stand-in API (also Unity's own InitState).
        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0..1 inclusive.
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

        // Float range: min..max inclusive (min may exceed max).
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // Int range: min inclusive, max exclusive; returns min when they are equal.
        public static int Range(int min, int max)
        {
            if (min < max) return min + rng.Next(max - min);
            if (min > max) return min - rng.Next(min - max);
            return min;
        }
    }
}

// Stand-in for UnityEngine.Random: seeded pseudo-random numbers (Range with an exclusive int
// maximum and an inclusive float maximum, value in [0, 1]). The seed is set back by Player.Reset.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(0);
        static int seedValue;

        static Random() { StandIn.Player.ResetHooks += () => InitState(0); }

        public static void InitState(int seed) { seedValue = seed; generator = new System.Random(seed); }

        public static int seed { get { return seedValue; } set { InitState(value); } }

        public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

        public static int Range(int min, int max) { return min >= max ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}

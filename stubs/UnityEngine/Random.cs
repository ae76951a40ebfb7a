// Stand-in for the engine's Random (UnityEngine); no engine here.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly global::System.Random generator = new global::System.Random();

        // Both ends included.
        public static float Range(float min, float max)
        {
            double t = generator.Next(int.MaxValue) / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }

        // max excluded; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }
    }
}

// Stand-in for UnityEngine.Random (Unity engine, not available here): seeded, so a run repeats.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random rng = new System.Random(0);

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                // Uniform: z in [-1, 1] and an angle around it.
                float z = Range(-1f, 1f);
                float a = Range(0f, 2 * Mathf.PI);
                float r = (float)System.Math.Sqrt(1 - z * z);
                return new Vector3(r * (float)System.Math.Cos(a), r * (float)System.Math.Sin(a), z);
            }
        }
    }
}

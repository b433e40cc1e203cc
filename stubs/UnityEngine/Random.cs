// Stand-in for UnityEngine (Unity engine): Random (seedable).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>
        /// A given seed yields System.Random's sequence, not Unity's numbers.
        /// </summary>
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        public static float value => (float)s_Random.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
    }
}

// Stand-in for Unity's UnityEngine.Random (no engine here): a seeded System.Random behind Unity's API.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator is seeded from the clock and has no InitState, so runs differ from each
        /// other and from Unity's generator.
        /// </summary>
        static System.Random rng = new System.Random();

        // 0..1 with both ends included, as Unity's.
        public static float value => rng.Next(16777217) / 16777216f;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) =>
            min < max ? rng.Next(min, max) : min > max ? min - rng.Next(min - max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = insideUnitSphere;
                    if (v.sqrMagnitude > 1e-6f) return v.normalized;
                }
            }
        }
    }
}

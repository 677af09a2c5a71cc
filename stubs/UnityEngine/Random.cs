// Stand-in for the Unity engine (UnityEngine.dll): Random, over System.Random (seedable).
namespace UnityEngine
{
    public sealed partial class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }

        /// <summary>A float in [min, max] (both ends included).</summary>
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }

        /// <summary>An int in [min, max) (max excluded; min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        /// <summary>
        /// NextDouble is always below 1, so 1 appears only when the float conversion rounds up;
        /// Unity documents value as including 1.0. The float Range above draws from the same
        /// source, so its max is reached the same way.
        /// </summary>
        public static float value { get { return (float)s_Rng.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = value * Mathf.PI * 2f, r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }

        public static Color ColorHSV() { return Color.HSVToRGB(value, value, value); }
    }
}

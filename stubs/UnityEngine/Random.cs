// Stand-in for Unity's Random: one generator, seeded afresh at each run of the player (EngineHost.Reset); InitState sets the seed.
namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random rng = new System.Random();
        internal static void Reseed() => rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get { var a = Range(0f, Mathf.PI * 2f); var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 insideUnitSphere => new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized * value;
        public static Vector3 onUnitSphere => new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized;
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        /// <summary>
        /// Unity picks hue, saturation and value and converts them to RGB; this stub picks each RGB
        /// channel uniformly instead, with alpha fixed at 1.
        /// </summary>
        public static Color ColorHSV() => new Color(value, value, value, 1f);
    }
}

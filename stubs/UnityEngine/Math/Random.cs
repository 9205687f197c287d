// Stand-in for the Unity engine (UnityEngine.Random): written for this project's build, not Unity's code.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static int seed { get => s_Seed; set { s_Seed = value; s_Rng = new System.Random(value); } }

        static float Next01() => (float)s_Rng.NextDouble();

        // Inclusive of both ends (like Unity), up to float rounding.
        public static float value => (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            return min;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = 2f * Next01() - 1f, phi = 2f * MathF.PI * Next01();
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(phi), r * MathF.Sin(phi), z);
            }
        }
    }
}

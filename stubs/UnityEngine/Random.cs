// Stands in for Unity's Random.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static System.Random _generator = new System.Random();

        // Starts the sequence over: the same seed gives the same numbers.
        public static void InitState(int seed)
        {
            _generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return _generator.Next(Steps + 1) / (float)Steps; }
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int in [min, max): max is excluded; min when they are equal; (max, min] when swapped.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + _generator.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - _generator.NextInt64((long)min - max));
            }
            return min;
        }

        // A uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                double u1 = _generator.NextDouble();
                double u2 = _generator.NextDouble() * 2 * System.Math.PI;
                double u3 = _generator.NextDouble() * 2 * System.Math.PI;
                double a = System.Math.Sqrt(1 - u1);
                double b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                    (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }
    }
}

// Stand-in for the Unity engine: Random, a seeded xorshift128 generator.
namespace UnityEngine
{
	public static class Random
	{
		static uint sX;
		static uint sY;
		static uint sZ;
		static uint sW;

		static Random()
		{
			InitState(0);
		}

		public static void InitState(int seed)
		{
			sX = (uint)seed;
			sY = sX * 1812433253u + 1u;
			sZ = sY * 1812433253u + 1u;
			sW = sZ * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = sX ^ (sX << 11);
			sX = sY;
			sY = sZ;
			sZ = sW;
			sW = sW ^ (sW >> 19) ^ t ^ (t >> 8);
			return sW;
		}

		// A float in [0, 1].
		static float NextFloat()
		{
			return (Next() & 0x7FFFFF) / 8388607.0f;
		}

		// [min, max] for floats.
		public static float Range(float min, float max)
		{
			return min + (max - min) * NextFloat();
		}

		// [min, max) for ints; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return min + (int)(Next() % (uint)(max - min));
			}
			return min - (int)(Next() % (uint)(min - max));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1.0f, 1.0f), Range(-1.0f, 1.0f), Range(-1.0f, 1.0f));
					if (point.sqrMagnitude <= 1.0f)
					{
						return point;
					}
				}
			}
		}
	}
}

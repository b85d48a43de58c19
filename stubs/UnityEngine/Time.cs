// Stand-in for the Unity engine: Time, a fixed-step clock driven by EngineLoop.
namespace UnityEngine
{
	public static class Time
	{
		internal const float kFixedStep = 1.0f / 60.0f;

		static int sFrameCount;
		static float sTime;
		static float sUnscaledTime;

		public static float deltaTime
		{
			get { return kFixedStep; }
		}

		public static float unscaledDeltaTime
		{
			get { return kFixedStep; }
		}

		public static int frameCount
		{
			get { return sFrameCount; }
		}

		public static float time
		{
			get { return sTime; }
		}

		// Simulated too, so runs repeat exactly.
		public static float realtimeSinceStartup
		{
			get { return sUnscaledTime; }
		}

		internal static void BeginFrame()
		{
			sFrameCount++;
			sTime += deltaTime;
			sUnscaledTime += kFixedStep;
		}

		internal static void Reset()
		{
			sFrameCount = 0;
			sTime = 0.0f;
			sUnscaledTime = 0.0f;
		}
	}
}

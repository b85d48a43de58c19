// Stand-in for the Unity engine: Screen and Resolution (a 1920x1080 display that takes the size it is set to).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		const int MONITOR_WIDTH = 1920;
		const int MONITOR_HEIGHT = 1080;

		static int sWidth = MONITOR_WIDTH;
		static int sHeight = MONITOR_HEIGHT;
		static bool sFullScreen;

		static Screen()
		{
			EngineLoop.EngineReset += ResetState;
		}

		public static int width
		{
			get { return sWidth; }
		}

		public static int height
		{
			get { return sHeight; }
		}

		// The monitor's own mode, whatever size the window has.
		public static Resolution currentResolution
		{
			get
			{
				Resolution resolution = new Resolution();
				resolution.width = MONITOR_WIDTH;
				resolution.height = MONITOR_HEIGHT;
				return resolution;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			sFullScreen = fullscreen;
		}

		internal static void ResetState()
		{
			sWidth = MONITOR_WIDTH;
			sHeight = MONITOR_HEIGHT;
			sFullScreen = false;
		}
	}
}

// Stand-in for the Unity engine: Cursor, CursorLockMode and CursorMode (the cursor state as set).
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2,
	}

	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1,
	}

	public static class Cursor
	{
		static bool sVisible = true;
		static CursorLockMode sLockState = CursorLockMode.None;
		static Texture2D sTexture;
		static Vector2 sHotspot;

		static Cursor()
		{
			EngineLoop.EngineReset += ResetState;
		}

		public static bool visible
		{
			get { return sVisible; }
			set { sVisible = value; }
		}

		public static CursorLockMode lockState
		{
			get { return sLockState; }
			set { sLockState = value; }
		}

		/// <summary>
		/// Only stores the texture and hotspot and ignores cursorMode; Unity changes the cursor it
		/// shows.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			sTexture = texture;
			sHotspot = hotspot;
		}

		internal static void ResetState()
		{
			sVisible = true;
			sLockState = CursorLockMode.None;
			sTexture = null;
			sHotspot = Vector2.zero;
		}
	}
}

// App-store stand-in for Steamworks.NET: SteamAPI. It answers as a machine without a Steam client.
using System;

namespace Steamworks
{
	/// <summary>
	/// No Steam client runs on this machine, so Init fails. The only client there is, is the
	/// signed-in one a test starts with SteamManager.SignInForTest; it lasts until Shutdown or
	/// until the engine is reset for a fresh scene.
	/// </summary>
	public static class SteamAPI
	{
		private static bool sIsClientRunning;
		private static string sGameLanguage;
		private static bool sIsInitialized;

		static SteamAPI()
		{
			UnityEngine.EngineLoop.EngineReset += Shutdown;
		}

		/// <summary>
		/// True only when a signed-in Steam client is running.
		/// </summary>
		public static bool Init()
		{
			sIsInitialized = sIsClientRunning;
			return sIsInitialized;
		}

		public static void Shutdown()
		{
			sIsInitialized = false;
			sIsClientRunning = false;
			sGameLanguage = null;
		}

		internal static string GameLanguage { get { return sGameLanguage; } }

		internal static void StartClientForTest(string game_language)
		{
			sIsClientRunning = true;
			sGameLanguage = game_language;
			SteamUserStats.ClearForTest();
		}

		/// <summary>
		/// Steam's interfaces may be called only while the API is initialised.
		/// </summary>
		internal static void CheckInitialized()
		{
			if (!sIsInitialized)
			{
				throw new InvalidOperationException("Steamworks is not initialized.");
			}
		}
	}
}

// App-store stand-in for Steamworks.NET: SteamApps. It answers as a machine without a Steam client.
namespace Steamworks
{
	public static class SteamApps
	{
		/// <summary>
		/// The language the user chose for this game in the Steam client, as Steam names it
		/// ("english", "german", "schinese"…).
		/// </summary>
		public static string GetCurrentGameLanguage()
		{
			SteamAPI.CheckInitialized();
			return SteamAPI.GameLanguage;
		}
	}
}

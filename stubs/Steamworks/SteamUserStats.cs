// App-store stand-in for Steamworks.NET: SteamUserStats. It answers as a machine without a Steam client.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// SetAchievement unlocks an achievement on this machine; StoreStats sends the unlocked ones to
	/// the (stand-in) Steam servers. A sign-in starts with none.
	/// </summary>
	public static class SteamUserStats
	{
		private static readonly List<string> sAchieved = new List<string>();
		private static readonly List<string> sStored = new List<string>();

		public static bool SetAchievement(string name)
		{
			SteamAPI.CheckInitialized();

			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			if (!sAchieved.Contains(name))
			{
				sAchieved.Add(name);
			}
			return true;
		}

		public static bool StoreStats()
		{
			SteamAPI.CheckInitialized();

			for (int i = 0; i < sAchieved.Count; i++)
			{
				if (!sStored.Contains(sAchieved[i]))
				{
					sStored.Add(sAchieved[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Stand-in only, for tests: the achievements stored so far, in the order they were stored.
		/// </summary>
		public static string[] GetStoredAchievementsForTest()
		{
			return sStored.ToArray();
		}

		internal static void ClearForTest()
		{
			sAchieved.Clear();
			sStored.Clear();
		}
	}
}

// App-store stand-in for Steamworks.NET: SteamUser. It answers as a machine without a Steam client.
using System.Text;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>
		/// The signed-in user's data folder for this game. The stand-in client keeps it where the
		/// engine keeps the user's data (Application.persistentDataPath). False, with a null path,
		/// when the path and its terminating zero do not fit in buffer_size bytes.
		/// </summary>
		public static bool GetUserDataFolder(out string path, int buffer_size)
		{
			SteamAPI.CheckInitialized();

			string folder = Application.persistentDataPath;
			if (Encoding.UTF8.GetByteCount(folder) + 1 > buffer_size)
			{
				path = null;
				return false;
			}

			path = folder;
			return true;
		}
	}
}

// Stand-in for the Unity engine: Application, the player's paths and quit request.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		const string kProductFolder = "FarmGame";

		static string sPersistentDataPath;
		static int sTargetFrameRate = -1;

		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/'); }
		}

		public static string streamingAssetsPath
		{
			get { return dataPath + "/StreamingAssets"; }
		}

		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
					if (string.IsNullOrEmpty(root))
					{
						root = Path.GetTempPath();
					}
					sPersistentDataPath = Path.Combine(root, kProductFolder).Replace('\\', '/');
				}
				Directory.CreateDirectory(sPersistentDataPath);
				return sPersistentDataPath;
			}
		}

		// Stand-in only: tests point the user's folder elsewhere.
		public static void SetPersistentDataPath(string path)
		{
			sPersistentDataPath = path;
		}

		public static int targetFrameRate
		{
			get { return sTargetFrameRate; }
			set { sTargetFrameRate = value; }
		}

		// Ends the loop after the current frame.
		public static void Quit()
		{
			EngineLoop.QuitRequested = true;
		}
	}
}

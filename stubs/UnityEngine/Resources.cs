// Stand-in for the Unity engine: Resources, assets read from <dataPath>/Resources/<path>.<ext>.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object asset;
			if (sLoaded.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			// Unity loads Resources from the built player's data; this stub reads loose files on
			// disk, taking the first one the loader turns into an asset of the asked type.
			string full_path = Application.dataPath + "/Resources/" + path;
			string directory = Path.GetDirectoryName(full_path);
			string name = Path.GetFileName(full_path);
			if (!Directory.Exists(directory))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(directory, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != name)
				{
					continue;
				}
				asset = AssetLoader.Create(name, Path.GetExtension(file).ToLowerInvariant(), File.ReadAllBytes(file), type, null);
				if (asset != null && type.IsInstanceOfType(asset))
				{
					sLoaded[key] = asset;
					return asset;
				}
			}
			return null;
		}

		// Assets nothing references any more would be freed; the stand-in keeps what it loaded.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void Reset()
		{
			sLoaded.Clear();
		}
	}
}

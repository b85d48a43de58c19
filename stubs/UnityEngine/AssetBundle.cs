// Stand-in for the Unity engine: AssetBundle, a zip file whose entries are the bundle's assets (see AssetLoader.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object, IAssetSource
	{
		const string kPlatform = "Win";

		class Entry
		{
			internal string mName;
			internal string mExtension;
			internal byte[] mData;
		}

		static List<AssetBundle> sLoaded = new List<AssetBundle>();
		static Dictionary<string, AssetBundle> sByName = new Dictionary<string, AssetBundle>();

		List<Entry> mEntries = new List<Entry>();
		Dictionary<Entry, List<Object>> mAssets = new Dictionary<Entry, List<Object>>();

		AssetBundle()
		{
		}

		/// <summary>
		/// Each call opens a new bundle, even from bytes that are already loaded. Unity instead
		/// logs an error and returns null when a bundle with the same contents is already loaded.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = Open(binary);
			if (bundle != null)
			{
				sLoaded.Add(bundle);
			}
			return bundle;
		}

		/// <summary>
		/// The bundle is opened during this call, before the request is returned, whereas Unity
		/// loads it in the background.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(LoadFromMemory(binary));
		}

		static AssetBundle Open(byte[] binary)
		{
			if (binary == null)
			{
				Debug.LogError("AssetBundle.LoadFromMemory: no data");
				return null;
			}
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive archive = new ZipArchive(new MemoryStream(binary, false), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry zip_entry in archive.Entries)
					{
						if (zip_entry.FullName.EndsWith("/"))
						{
							continue;
						}
						Entry entry = new Entry();
						entry.mName = Path.GetFileNameWithoutExtension(zip_entry.Name);
						entry.mExtension = Path.GetExtension(zip_entry.Name).ToLowerInvariant();
						using (Stream stream = zip_entry.Open())
						using (MemoryStream memory = new MemoryStream())
						{
							stream.CopyTo(memory);
							entry.mData = memory.ToArray();
						}
						bundle.mEntries.Add(entry);
					}
				}
				return bundle;
			}
			catch (InvalidDataException exception)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle: " + exception.Message);
				return null;
			}
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		/// <summary>
		/// The asset is made during this call, unlike Unity, which loads it in the background.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return new AssetBundleRequest(LoadAsset(name, typeof(Object)));
		}

		// Matches the asset name (file name without folder and extension, ignoring case); the same
		// object comes back on each load.
		internal Object LoadAsset(string name, Type type)
		{
			// A null name gives null here, while Unity throws an exception.
			if (mDestroyed || name == null)
			{
				return null;
			}
			Entry chosen = null;
			foreach (Entry entry in mEntries)
			{
				if (!string.Equals(entry.mName, name, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				Type default_type = AssetLoader.DefaultType(entry.mExtension, entry.mData);
				if (type == typeof(Object) || (default_type != null && type.IsAssignableFrom(default_type)))
				{
					chosen = entry;
					break;
				}
				if (chosen == null)
				{
					chosen = entry;
				}
			}
			if (chosen == null)
			{
				return null;
			}
			List<Object> made;
			if (!mAssets.TryGetValue(chosen, out made))
			{
				made = new List<Object>();
				mAssets[chosen] = made;
			}
			foreach (Object existing in made)
			{
				if (existing != null && type.IsInstanceOfType(existing))
				{
					return existing;
				}
			}
			Object asset = AssetLoader.Create(chosen.mName, chosen.mExtension, chosen.mData, type, this);
			if (asset != null)
			{
				made.Add(asset);
			}
			return asset;
		}

		Object IAssetSource.FindAsset(string name, Type type)
		{
			return LoadAsset(name, type);
		}

		// An asset of another bundle, named by its file under AssetBundle/Win (opened once).
		internal static Object FindAssetInBundle(string bundle_name, string asset_name, Type type)
		{
			AssetBundle bundle;
			if (!sByName.TryGetValue(bundle_name, out bundle))
			{
				string path = Application.streamingAssetsPath + "/AssetBundle/" + kPlatform + "/" + bundle_name;
				if (!File.Exists(path))
				{
					Debug.LogError("Asset reference: no bundle '" + bundle_name + "'");
					return null;
				}
				bundle = Open(File.ReadAllBytes(path));
				sByName[bundle_name] = bundle;
			}
			Object asset = bundle == null ? null : bundle.LoadAsset(asset_name, type);
			if (asset == null)
			{
				Debug.LogError("Asset reference: no asset '" + asset_name + "' in bundle '" + bundle_name + "'");
			}
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (List<Object> made in mAssets.Values)
				{
					foreach (Object asset in made)
					{
						DestroyImmediate(asset);
					}
				}
			}
			mAssets.Clear();
			mEntries.Clear();
			sLoaded.Remove(this);
			mDestroyed = true;
		}

		internal static void UnloadAllInternal()
		{
			foreach (AssetBundle bundle in sLoaded.ToArray())
			{
				bundle.Unload(true);
			}
			foreach (AssetBundle bundle in sByName.Values)
			{
				if (bundle != null)
				{
					bundle.Unload(true);
				}
			}
			sLoaded.Clear();
			sByName.Clear();
		}
	}
}

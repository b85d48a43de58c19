// Stand-in for the Unity engine: AssetBundleManifest, the bundles' dependency lists (see AssetLoader.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		[Serializable]
		internal class Entry
		{
			public string name = "";
			public string[] dependencies = new string[0];
		}

		[SerializeField] List<Entry> bundles = new List<Entry>();

		// Direct and indirect dependencies of a bundle, each once, nearest first.
		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> result = new List<string>();
			Queue<string> queue = new Queue<string>();
			queue.Enqueue(assetBundleName);
			while (queue.Count > 0)
			{
				Entry entry = FindEntry(queue.Dequeue());
				if (entry == null)
				{
					continue;
				}
				foreach (string dependency in entry.dependencies)
				{
					if (!string.Equals(dependency, assetBundleName, StringComparison.OrdinalIgnoreCase) && !result.Contains(dependency))
					{
						result.Add(dependency);
						queue.Enqueue(dependency);
					}
				}
			}
			return result.ToArray();
		}

		Entry FindEntry(string bundle_name)
		{
			foreach (Entry entry in bundles)
			{
				if (entry.name == bundle_name)
				{
					return entry;
				}
			}
			foreach (Entry entry in bundles)
			{
				if (string.Equals(entry.name, bundle_name, StringComparison.OrdinalIgnoreCase))
				{
					return entry;
				}
			}
			return null;
		}
	}
}

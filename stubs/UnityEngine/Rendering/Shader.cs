// Stand-in for the Unity engine: Shader (property ids; every shader is supported).
using System.Collections.Generic;

namespace UnityEngine
{
	/// Placeholder state (JSON of a shader asset): mPropertyNames, the properties the shader has
	/// (Material.HasProperty answers from them).
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> sPropertyIds = new Dictionary<string, int>();

		[SerializeField] List<string> mPropertyNames = new List<string>();

		internal Shader()
		{
		}

		public bool isSupported
		{
			get { return true; }
		}

		// The same name always gives the same id for the life of the process, like Unity.
		public static int PropertyToID(string name)
		{
			int id;
			if (!sPropertyIds.TryGetValue(name, out id))
			{
				id = sPropertyIds.Count + 1;
				sPropertyIds.Add(name, id);
			}
			return id;
		}

		internal bool HasPropertyInternal(int name_id)
		{
			if (mPropertyNames == null)
			{
				return false;
			}
			foreach (string property_name in mPropertyNames)
			{
				if (PropertyToID(property_name) == name_id)
				{
					return true;
				}
			}
			return false;
		}
	}
}

// Stand-in for the Unity engine: ExposedReference<T>, PropertyName and IExposedPropertyTable (references a playable asset finds through its director).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct PropertyName
	{
		[SerializeField] string mName;

		public PropertyName(string name)
		{
			mName = name ?? "";
		}

		internal string Name
		{
			get { return mName ?? ""; }
		}

		public static implicit operator PropertyName(string name)
		{
			return new PropertyName(name);
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public interface IExposedPropertyTable
	{
		Object GetReferenceValue(PropertyName id, out bool idValid);
	}

	/// Serialized (asset fields): exposedName (a PropertyName, {"mName": "..."}), defaultValue.
	[Serializable]
	public struct ExposedReference<T> where T : Object
	{
		public PropertyName exposedName;
		public Object defaultValue;

		// The table's object of that name, else the default value.
		public T Resolve(IExposedPropertyTable resolver)
		{
			if (resolver != null)
			{
				bool valid;
				Object value = resolver.GetReferenceValue(exposedName, out valid);
				if (valid)
				{
					return value as T;
				}
			}
			return defaultValue as T;
		}
	}
}

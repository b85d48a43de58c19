// Stand-in for the Unity engine: UnityEngine.Serialization.FormerlySerializedAsAttribute.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		readonly string mOldName;

		public FormerlySerializedAsAttribute(string oldName)
		{
			mOldName = oldName;
		}

		public string oldName
		{
			get { return mOldName; }
		}
	}
}

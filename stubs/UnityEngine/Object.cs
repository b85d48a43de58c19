// Stand-in for the Unity engine: Object, the base of everything the engine owns.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextInstanceId = 1;

		string mName = "";
		int mInstanceId;
		internal bool mDestroyed;
		internal bool mDestroyPending;

		public Object()
		{
			mInstanceId = sNextInstanceId++;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return mName;
		}

		internal virtual void SetName(string value)
		{
			mName = value ?? "";
		}

		public int GetInstanceID()
		{
			return mInstanceId;
		}

		public override int GetHashCode()
		{
			return mInstanceId;
		}

		public override bool Equals(object other)
		{
			Object other_object = other as Object;
			if (other != null && other_object == null)
			{
				return false;
			}
			return CompareObjects(this, other_object);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool IsAlive(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.mDestroyed;
		}

		static bool CompareObjects(Object lhs, Object rhs)
		{
			bool lhs_null = !IsAlive(lhs);
			bool rhs_null = !IsAlive(rhs);
			if (lhs_null && rhs_null)
			{
				return true;
			}
			if (lhs_null || rhs_null)
			{
				return false;
			}
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object lhs, Object rhs)
		{
			return CompareObjects(lhs, rhs);
		}

		public static bool operator !=(Object lhs, Object rhs)
		{
			return !CompareObjects(lhs, rhs);
		}

		public static implicit operator bool(Object obj)
		{
			return IsAlive(obj);
		}

		// Destroy takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			obj.DestroyNow();
		}

		// Called on a copy made by Instantiate after its serialized fields were copied; a stand-in
		// class copies here the state it keeps outside serialized fields.
		internal virtual void AfterClone(Object original)
		{
		}

		// Called by the loop when a scheduled destroy is due.
		internal virtual void DestroyNow()
		{
			mDestroyed = true;
		}

		public static Object Instantiate(Object original)
		{
			return Instantiation.Clone(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiation.Clone(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Instantiation.Clone(original, parent, instantiateInWorldSpace);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiation.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiation.Clone(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiation.Clone(original, parent, worldPositionStays);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object obj in EnumerateSceneObjects(type))
			{
				return obj;
			}
			return null;
		}

		// Active scene objects (and enabled components) of a type, like Unity's FindObjectOfType.
		static IEnumerable<Object> EnumerateSceneObjects(Type type)
		{
			foreach (GameObject game_object in GameObject.SceneObjects())
			{
				if (!game_object.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(game_object))
				{
					yield return game_object;
					continue;
				}
				foreach (Component component in game_object.ComponentList)
				{
					if (IsAlive(component) && type.IsInstanceOfType(component))
					{
						yield return component;
					}
				}
			}
		}
	}
}

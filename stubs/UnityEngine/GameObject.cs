// Stand-in for the Unity engine: GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Scene objects in creation order; prefab templates loaded from assets are not in it.
		static List<GameObject> sSceneObjects = new List<GameObject>();

		internal List<Component> mComponents = new List<Component>();
		Transform mTransform;
		bool mActiveSelf = true;
		internal bool mIsAsset;
		string mTag = "Untagged";
		int mLayer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool is_asset)
		{
			this.name = name;
			mIsAsset = is_asset;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!is_asset)
			{
				sSceneObjects.Add(this);
			}
		}

		internal static List<GameObject> SceneObjects()
		{
			return new List<GameObject>(sSceneObjects);
		}

		internal static void ClearScene()
		{
			sSceneObjects.Clear();
		}

		internal List<Component> ComponentList
		{
			get { return mComponents; }
		}

		public Transform transform
		{
			get { return mTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive here, unlike Unity, which throws
				// MissingReferenceException when a destroyed GameObject is used.
				if (mDestroyed)
				{
					return false;
				}
				for (Transform t = mTransform; t != null; t = t.mParent)
				{
					if (!t.mGameObject.mActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Active in the scene: prefab templates never are, so they get no messages.
		internal bool activeInScene
		{
			get { return !mIsAsset && activeInHierarchy; }
		}

		public int layer
		{
			get { return mLayer; }
			// Any int is stored here, unlike Unity, which takes only layers 0 to 31 and reports an
			// error for others.
			set { mLayer = value; }
		}

		public string tag
		{
			get { return mTag; }
			// Any string is stored here, unlike Unity, which throws UnityException when the tag is
			// not defined in the project's tag list.
			set { mTag = value; }
		}

		public bool CompareTag(string tag)
		{
			return mTag == tag;
		}

		public void SetActive(bool value)
		{
			// SetActive on a destroyed object does nothing here, unlike Unity, which throws
			// MissingReferenceException.
			if (mActiveSelf == value || mDestroyed)
			{
				return;
			}
			List<GameObject> subtree = mTransform.SubtreeObjects();
			bool[] was_active = ActiveStates(subtree);
			mActiveSelf = value;
			ApplyActiveChanges(subtree, was_active);
		}

		// Sets the flag without any message (templates being built).
		internal void SetActiveInternal(bool value)
		{
			mActiveSelf = value;
		}

		internal static bool[] ActiveStates(List<GameObject> objects)
		{
			bool[] states = new bool[objects.Count];
			for (int i = 0; i < objects.Count; i++)
			{
				states[i] = objects[i].activeInScene;
			}
			return states;
		}

		// Runs Awake/OnEnable or OnDisable on every object whose activeInHierarchy changed.
		internal static void ApplyActiveChanges(List<GameObject> objects, bool[] was_active)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject game_object = objects[i];
				bool now_active = game_object.activeInScene;
				if (now_active == was_active[i])
				{
					continue;
				}
				foreach (Component component in game_object.mComponents.ToArray())
				{
					if (component.mGameObject != game_object || component.mDestroyed)
					{
						continue;
					}
					if (now_active)
					{
						component.OnObjectActivated();
					}
					else
					{
						component.OnObjectDeactivated();
					}
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && typeof(Component).IsAssignableFrom(required) && !required.IsAbstract && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = AttachComponent(type);
			if (activeInScene)
			{
				component.OnObjectActivated();
			}
			return component;
		}

		// Adds a component without any message; a Transform subclass replaces the transform.
		internal Component AttachComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.mGameObject = this;
			Transform new_transform = component as Transform;
			if (new_transform != null)
			{
				new_transform.TakeOver(mTransform);
				int index = mComponents.IndexOf(mTransform);
				mComponents[index] = new_transform;
				mTransform.mDestroyed = true;
				mTransform = new_transform;
				return component;
			}
			mComponents.Add(component);
			return component;
		}

		internal void RemoveComponent(Component component)
		{
			mComponents.Remove(component);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in mComponents)
			{
				if (!component.mDestroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			CollectComponents(typeof(T), result);
			return result.ToArray();
		}

		internal void CollectComponents<T>(Type type, List<T> result)
		{
			foreach (Component component in mComponents)
			{
				if (!component.mDestroyed && type.IsInstanceOfType(component))
				{
					result.Add((T)(object)component);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject game_object in mTransform.SubtreeObjects())
			{
				if (!includeInactive && !game_object.activeInHierarchy)
				{
					continue;
				}
				Component component = game_object.GetComponent(typeof(T));
				if (component != null)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			foreach (GameObject game_object in mTransform.SubtreeObjects())
			{
				if (!includeInactive && !game_object.activeInHierarchy)
				{
					continue;
				}
				game_object.CollectComponents(typeof(T), result);
			}
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy)
				{
					continue;
				}
				Component component = t.mGameObject.GetComponent(typeof(T));
				if (component != null)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		// Finds an active object by name, or by path from a root ("Root/Child").
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			string[] path = name.Trim('/').Split('/');
			bool from_root = name.StartsWith("/");
			foreach (GameObject game_object in sSceneObjects)
			{
				if (game_object.mDestroyed || !game_object.activeInHierarchy)
				{
					continue;
				}
				if (path.Length == 1 && !from_root)
				{
					if (game_object.name == name)
					{
						return game_object;
					}
					continue;
				}
				if (game_object.mTransform.mParent != null || game_object.name != path[0])
				{
					continue;
				}
				Transform found = game_object.mTransform.FindPath(path, 1);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws UnityException.
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject game_object in sSceneObjects)
			{
				if (!game_object.mDestroyed && game_object.activeInHierarchy && game_object.mTag == tag)
				{
					result.Add(game_object);
				}
			}
			return result.ToArray();
		}

		// Calls the Unity message method of that name (any access level, 0 or 1 parameter) on
		// every enabled MonoBehaviour of this object.
		internal void InvokeMessage(string method_name, object arg)
		{
			if (mDestroyed)
			{
				return;
			}
			foreach (Component component in mComponents.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour == null || behaviour.mDestroyed || !behaviour.enabled)
				{
					continue;
				}
				MethodInfo method = MessageCache.Find(behaviour.GetType(), method_name, arg);
				if (method == null)
				{
					continue;
				}
				object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
				EngineLoop.Call(behaviour, method, args);
			}
		}

		internal override void DestroyNow()
		{
			if (mDestroyed)
			{
				return;
			}
			List<GameObject> subtree = mTransform.SubtreeObjects();
			foreach (GameObject game_object in subtree)
			{
				if (game_object.activeInScene)
				{
					foreach (Component component in game_object.mComponents.ToArray())
					{
						component.OnObjectDeactivated();
					}
				}
			}
			foreach (GameObject game_object in subtree)
			{
				foreach (Component component in game_object.mComponents.ToArray())
				{
					component.OnObjectDestroyed();
				}
			}
			mTransform.SetParentInternal(null);
			foreach (GameObject game_object in subtree)
			{
				foreach (Component component in game_object.mComponents)
				{
					component.mDestroyed = true;
				}
				game_object.mDestroyed = true;
				sSceneObjects.Remove(game_object);
			}
		}
	}
}

// Stand-in for the Unity engine: Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject == null ? null : mGameObject.transform; }
		}

		internal override string GetName()
		{
			return mGameObject == null ? base.GetName() : mGameObject.name;
		}

		internal override void SetName(string value)
		{
			if (mGameObject == null)
			{
				base.SetName(value);
				return;
			}
			mGameObject.name = value;
		}

		public bool CompareTag(string tag)
		{
			return mGameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return mGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return mGameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return mGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return mGameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return mGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return mGameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return mGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return mGameObject.GetComponentInParent<T>();
		}

		// Stand-in hook: called once per frame after Update and before LateUpdate while the
		// object is active in hierarchy (and, for a Behaviour, enabled).
		internal virtual void EngineUpdate()
		{
		}

		// Lifecycle hooks the object model drives; MonoBehaviour turns them into messages.
		internal virtual void OnObjectActivated()
		{
		}

		internal virtual void OnObjectDeactivated()
		{
		}

		internal virtual void OnObjectDestroyed()
		{
		}

		internal override void DestroyNow()
		{
			if (mDestroyed)
			{
				return;
			}
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (mGameObject != null && mGameObject.activeInScene)
			{
				OnObjectDeactivated();
			}
			OnObjectDestroyed();
			if (mGameObject != null)
			{
				mGameObject.RemoveComponent(this);
			}
			mDestroyed = true;
		}
	}
}

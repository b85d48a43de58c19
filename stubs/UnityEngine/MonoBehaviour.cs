// Stand-in for the Unity engine: MonoBehaviour, the base of script components (messages, coroutines).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnableCalled;
		internal System.Action mUpdate;
		internal System.Action mLateUpdate;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (mDestroyed || mGameObject == null || !mGameObject.activeInScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = MessageCache.Find(GetType(), methodName, value);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			return StartCoroutine((IEnumerator)method.Invoke(this, args));
		}

		// Sends a lifecycle message; Start may be a coroutine.
		internal void SendLifecycle(string message)
		{
			MethodInfo method = MessageCache.Find(GetType(), message, null);
			if (method == null || method.GetParameters().Length != 0)
			{
				return;
			}
			object result = EngineLoop.Call(this, method, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !mDestroyed)
			{
				StartCoroutine(routine);
			}
		}

		internal override void OnObjectActivated()
		{
			if (!mAwoken)
			{
				mAwoken = true;
				EngineLoop.Register(this);
				SendLifecycle("Awake");
			}
			if (enabled && !mEnableCalled && !mDestroyed && mGameObject.activeInScene)
			{
				mEnableCalled = true;
				SendLifecycle("OnEnable");
			}
		}

		internal override void OnObjectDeactivated()
		{
			EngineLoop.StopCoroutines(this);
			if (mEnableCalled)
			{
				mEnableCalled = false;
				SendLifecycle("OnDisable");
			}
		}

		internal override void OnEnabledChanged()
		{
			if (!mAwoken)
			{
				return;
			}
			if (enabled && !mEnableCalled && mGameObject.activeInScene)
			{
				mEnableCalled = true;
				SendLifecycle("OnEnable");
			}
			else if (!enabled && mEnableCalled)
			{
				mEnableCalled = false;
				SendLifecycle("OnDisable");
			}
		}

		internal override void OnObjectDestroyed()
		{
			EngineLoop.StopCoroutines(this);
			if (mAwoken)
			{
				SendLifecycle("OnDestroy");
				EngineLoop.Unregister(this);
			}
		}
	}
}

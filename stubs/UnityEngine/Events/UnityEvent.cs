// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>) with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> mListeners = new List<Delegate>();

		public void RemoveAllListeners()
		{
			mListeners.Clear();
		}

		// A copy, so listeners added or removed while invoking take effect from the next invoke.
		internal Delegate[] Snapshot()
		{
			return mListeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			mListeners.Add(call);
		}

		public void Invoke()
		{
			foreach (Delegate listener in Snapshot())
			{
				((UnityAction)listener)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			mListeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate listener in Snapshot())
			{
				((UnityAction<T0>)listener)(arg0);
			}
		}
	}
}

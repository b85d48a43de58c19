// Stand-in for the Unity engine: the player loop (stand-in only API for the host and the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<Object> sPendingDestroy = new List<Object>();
		static List<Exception> sExceptions = new List<Exception>();

		// Set by Application.Quit(); Run stops after the frame in which it was set.
		public static bool QuitRequested { get; internal set; }

		// Exceptions thrown by game code during messages and coroutines (logged and swallowed
		// like Unity does), so a test can assert there were none.
		public static IList<Exception> Exceptions
		{
			get { return sExceptions.AsReadOnly(); }
		}

		// Raised once per frame before Update (physics, triggers).
		internal static event Action PhysicsStep;

		// Raised after LateUpdate and end-of-frame coroutines.
		internal static event Action FrameEnd;

		// Raised by Reset after the scene is gone, so other parts clear their static state.
		internal static event Action EngineReset;

		public static void Run(int max_frames = int.MaxValue)
		{
			for (int i = 0; i < max_frames && !QuitRequested; i++)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			Time.BeginFrame();
			if (PhysicsStep != null)
			{
				Guard(PhysicsStep);
			}

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>(sBehaviours);
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.mStarted && behaviour.isActiveAndEnabled)
				{
					behaviour.mStarted = true;
					behaviour.SendLifecycle("Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.mStarted && behaviour.isActiveAndEnabled)
				{
					CallCached(behaviour, ref behaviour.mUpdate, "Update");
				}
			}

			foreach (Coroutine coroutine in new List<Coroutine>(sCoroutines))
			{
				if (!coroutine.mDone && coroutine.ReadyAfterUpdate())
				{
					coroutine.Step();
				}
			}
			sCoroutines.RemoveAll(c => c.mDone);

			foreach (GameObject game_object in GameObject.SceneObjects())
			{
				if (!game_object.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in game_object.mComponents.ToArray())
				{
					Behaviour behaviour = component as Behaviour;
					if (component.mDestroyed || (behaviour != null && !behaviour.enabled))
					{
						continue;
					}
					try
					{
						component.EngineUpdate();
					}
					catch (Exception exception)
					{
						Report(exception);
					}
				}
			}

			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.mStarted && behaviour.isActiveAndEnabled)
				{
					CallCached(behaviour, ref behaviour.mLateUpdate, "LateUpdate");
				}
			}

			Camera.RenderImages();

			foreach (Coroutine coroutine in new List<Coroutine>(sCoroutines))
			{
				if (!coroutine.mDone && coroutine.mWaitKind == Coroutine.WaitKind.EndOfFrame)
				{
					coroutine.Step();
				}
			}
			sCoroutines.RemoveAll(c => c.mDone);

			if (FrameEnd != null)
			{
				Guard(FrameEnd);
			}
			ProcessDestroys();
		}

		// Destroys every object and clears the engine's static state, for a fresh scene.
		public static void Reset()
		{
			sPendingDestroy.Clear();
			foreach (GameObject game_object in GameObject.SceneObjects())
			{
				if (!game_object.mDestroyed && game_object.transform.mParent == null)
				{
					game_object.DestroyNow();
				}
			}
			GameObject.ClearScene();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sPendingDestroy.Clear();
			AssetBundle.UnloadAllInternal();
			Resources.Reset();
			Time.Reset();
			Random.InitState(0);
			QuitRequested = false;
			if (EngineReset != null)
			{
				Guard(EngineReset);
			}
			sExceptions.Clear();
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (obj.mDestroyPending)
			{
				return;
			}
			obj.mDestroyPending = true;
			sPendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (sPendingDestroy.Count > 0)
			{
				List<Object> pending = new List<Object>(sPendingDestroy);
				sPendingDestroy.Clear();
				foreach (Object obj in pending)
				{
					if (!obj.mDestroyed)
					{
						obj.DestroyNow();
					}
				}
			}
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			sBehaviours.Add(behaviour);
		}

		internal static void Unregister(MonoBehaviour behaviour)
		{
			sBehaviours.Remove(behaviour);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(owner, routine);
			sCoroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		// A coroutine that waits for one that just ended goes on at once, as in Unity.
		internal static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine coroutine in sCoroutines.ToArray())
			{
				if (!coroutine.mDone && coroutine.mWaitKind == Coroutine.WaitKind.Coroutine && coroutine.mWaitCoroutine == finished)
				{
					coroutine.Step();
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in sCoroutines)
			{
				if (coroutine.mOwner == (object)owner)
				{
					coroutine.mDone = true;
				}
			}
		}

		// Invokes a message method; exceptions are logged and the loop goes on, as in Unity.
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException exception)
			{
				Report(exception.InnerException ?? exception);
			}
			catch (Exception exception)
			{
				Report(exception);
			}
			return null;
		}

		static void CallCached(MonoBehaviour behaviour, ref Action action, string message)
		{
			if (action == null)
			{
				MethodInfo method = MessageCache.Find(behaviour.GetType(), message, null);
				if (method == null || method.GetParameters().Length != 0 || method.ReturnType != typeof(void))
				{
					action = MessageCache.Nothing;
				}
				else
				{
					action = (Action)method.CreateDelegate(typeof(Action), behaviour);
				}
			}
			if (action == MessageCache.Nothing)
			{
				return;
			}
			try
			{
				action();
			}
			catch (Exception exception)
			{
				Report(exception);
			}
		}

		static void Guard(Action action)
		{
			foreach (Action handler in action.GetInvocationList())
			{
				try
				{
					handler();
				}
				catch (Exception exception)
				{
					Report(exception);
				}
			}
		}

		internal static void Report(Exception exception)
		{
			sExceptions.Add(exception);
			Debug.LogException(exception);
		}
	}
}

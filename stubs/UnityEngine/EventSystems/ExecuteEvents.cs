// Stand-in for the Unity engine: ExecuteEvents, which calls a handler interface on the components of a target object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler
		{
			get { return (handler, data) => handler.OnPointerEnter(ValidateEventData<PointerEventData>(data)); }
		}

		public static EventFunction<IPointerExitHandler> pointerExitHandler
		{
			get { return (handler, data) => handler.OnPointerExit(ValidateEventData<PointerEventData>(data)); }
		}

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return (handler, data) => handler.OnPointerDown(ValidateEventData<PointerEventData>(data)); }
		}

		public static EventFunction<IPointerUpHandler> pointerUpHandler
		{
			get { return (handler, data) => handler.OnPointerUp(ValidateEventData<PointerEventData>(data)); }
		}

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data)); }
		}

		public static EventFunction<ISubmitHandler> submitHandler
		{
			get { return (handler, data) => handler.OnSubmit(data); }
		}

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
			{
				// Null data gets this ArgumentException here, while Unity reads its type and so
				// throws a NullReferenceException instead.
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().ToString(), typeof(T)));
			}
			return result;
		}

		// Calls the handler on every component of the target that implements T (a Behaviour only
		// when active and enabled); true if there was one. Exceptions are logged, like Unity.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetHandlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception exception)
				{
					EngineLoop.Report(exception);
				}
			}
			return handlers.Count > 0;
		}

		// Executes on the first object from the root up its parents that handles T.
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler == null)
			{
				return null;
			}
			Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetHandlers<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
			{
				return null;
			}
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static List<T> GetHandlers<T>(GameObject target)
		{
			List<T> result = new List<T>();
			// Only a null target is skipped here; Unity also finds no handlers on an object that
			// is not active in hierarchy, which matters for components that are not Behaviours.
			if (target == null)
			{
				return result;
			}
			foreach (Component component in target.GetComponents<Component>())
			{
				if (!(component is T))
				{
					continue;
				}
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				result.Add((T)(object)component);
			}
			return result;
		}
	}
}

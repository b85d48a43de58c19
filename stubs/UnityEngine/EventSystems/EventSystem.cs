// Stand-in for the Unity engine: EventSystem, which turns the mouse of UnityEngine.Input into pointer events on the UI under it.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	/// Each frame (after Update) the current event system finds the top graphic of the
	/// screen-space canvases under Input.mousePosition (searched again when the pointer moves or a
	/// mouse button changes) and sends, like Unity's standalone input module: pointer enter/exit
	/// as the pointer moves, pointer down on a mouse button's press, pointer up and click on its
	/// release, and submit to the selected object on Return.
	public class EventSystem : UIBehaviour
	{
		static EventSystem sCurrent;

		GameObject mSelected;
		GameObject mPointerEnter;
		readonly GameObject[] mPressed = new GameObject[3];
		readonly GameObject[] mPressedRaw = new GameObject[3];
		readonly RaycastResult[] mPressRaycasts = new RaycastResult[3];
		Vector2 mLastPosition;
		bool mHasRaycast;

		static EventSystem()
		{
			EngineLoop.EngineReset += () => sCurrent = null;
		}

		public static EventSystem current
		{
			get { return sCurrent; }
			set { sCurrent = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return mSelected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			mSelected = selected;
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			mSelected = selected;
		}

		internal override void OnObjectActivated()
		{
			base.OnObjectActivated();
			if (enabled && sCurrent == null)
			{
				sCurrent = this;
			}
		}

		internal override void OnObjectDeactivated()
		{
			base.OnObjectDeactivated();
			if (sCurrent == this)
			{
				sCurrent = null;
			}
		}

		internal override void OnEnabledChanged()
		{
			base.OnEnabledChanged();
			if (enabled && sCurrent == null && gameObject.activeInHierarchy)
			{
				sCurrent = this;
			}
			else if (!enabled && sCurrent == this)
			{
				sCurrent = null;
			}
		}

		internal override void EngineUpdate()
		{
			if (sCurrent != this)
			{
				return;
			}
			ProcessMouse();
			ProcessSubmit();
		}

		void ProcessMouse()
		{
			Vector2 position = Input.mousePosition;
			RaycastResult raycast = new RaycastResult();
			// The UI is searched when the pointer moves or a button changes; otherwise the object
			// under it stays the same while it is there.
			if (!mHasRaycast || position != mLastPosition || AnyButtonChanged())
			{
				raycast.gameObject = RaycastTop(position);
				mHasRaycast = true;
			}
			else
			{
				raycast.gameObject = mPointerEnter != null && mPointerEnter.activeInHierarchy ? mPointerEnter : null;
			}

			HandleEnterAndExit(raycast, position);

			for (int button = 0; button < mPressed.Length; button++)
			{
				if (Input.GetMouseButtonDown(button))
				{
					PointerEventData data = NewPointerData(button, position, raycast);
					data.pointerPressRaycast = raycast;
					GameObject pressed = ExecuteEvents.ExecuteHierarchy(raycast.gameObject, data, ExecuteEvents.pointerDownHandler);
					if (pressed == null)
					{
						pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(raycast.gameObject);
					}
					mPressed[button] = pressed;
					mPressedRaw[button] = raycast.gameObject;
					mPressRaycasts[button] = raycast;
				}
				if (Input.GetMouseButtonUp(button))
				{
					PointerEventData data = NewPointerData(button, position, raycast);
					data.pointerPressRaycast = mPressRaycasts[button];
					data.pointerPress = mPressed[button];
					if (mPressed[button] != null)
					{
						ExecuteEvents.Execute(mPressed[button], data, ExecuteEvents.pointerUpHandler);
					}
					GameObject click_handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(raycast.gameObject);
					if (click_handler != null && click_handler == ExecuteEvents.GetEventHandler<IPointerClickHandler>(mPressedRaw[button]))
					{
						ExecuteEvents.Execute(click_handler, data, ExecuteEvents.pointerClickHandler);
					}
					mPressed[button] = null;
					mPressedRaw[button] = null;
				}
			}
			mLastPosition = position;
		}

		bool AnyButtonChanged()
		{
			for (int button = 0; button < mPressed.Length; button++)
			{
				if (Input.GetMouseButtonDown(button) || Input.GetMouseButtonUp(button))
				{
					return true;
				}
			}
			return false;
		}

		PointerEventData NewPointerData(int button, Vector2 position, RaycastResult raycast)
		{
			PointerEventData data = new PointerEventData(this);
			data.button = (PointerEventData.InputButton)button;
			data.position = position;
			data.delta = position - mLastPosition;
			data.pointerCurrentRaycast = raycast;
			data.pointerEnter = raycast.gameObject;
			return data;
		}

		// Exit for the objects the pointer left, enter for those it came into, up to the parent
		// both share.
		void HandleEnterAndExit(RaycastResult raycast, Vector2 position)
		{
			GameObject target = raycast.gameObject;
			if (target == mPointerEnter)
			{
				return;
			}
			List<GameObject> old_chain = Chain(mPointerEnter);
			List<GameObject> new_chain = Chain(target);
			PointerEventData data = NewPointerData(0, position, raycast);
			foreach (GameObject game_object in old_chain)
			{
				if (!new_chain.Contains(game_object))
				{
					ExecuteEvents.Execute(game_object, data, ExecuteEvents.pointerExitHandler);
				}
			}
			foreach (GameObject game_object in new_chain)
			{
				if (!old_chain.Contains(game_object))
				{
					ExecuteEvents.Execute(game_object, data, ExecuteEvents.pointerEnterHandler);
				}
			}
			mPointerEnter = target;
		}

		static List<GameObject> Chain(GameObject game_object)
		{
			List<GameObject> chain = new List<GameObject>();
			if (game_object == null)
			{
				return chain;
			}
			for (Transform t = game_object.transform; t != null; t = t.parent)
			{
				chain.Add(t.gameObject);
			}
			return chain;
		}

		void ProcessSubmit()
		{
			if (mSelected == null || !mSelected.activeInHierarchy)
			{
				return;
			}
			if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				return;
			}
			InputField field = mSelected.GetComponent<InputField>();
			if (field != null && field.isFocused)
			{
				return;
			}
			ExecuteEvents.Execute(mSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
		}

		// The graphic drawn last (on top) under the screen point, of the raycast targets of the
		// screen-space canvases.
		internal static GameObject RaycastTop(Vector2 screen_point)
		{
			Graphic top = null;
			int top_order = 0;
			List<int> top_path = null;
			List<GameObject> scene = null;
			foreach (Graphic graphic in Graphic.ActiveGraphics())
			{
				if (!graphic.raycastTarget || !graphic.isActiveAndEnabled)
				{
					continue;
				}
				Canvas canvas = Canvas.RootOf(graphic.transform);
				if (canvas == null || !canvas.isActiveAndEnabled || !canvas.IsScreenRoot())
				{
					continue;
				}
				if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, screen_point, null))
				{
					continue;
				}
				if (scene == null)
				{
					scene = GameObject.SceneObjects();
				}
				List<int> path = HierarchyPath(graphic.transform, scene);
				if (top == null || canvas.sortingOrder > top_order || (canvas.sortingOrder == top_order && ComparePaths(path, top_path) > 0))
				{
					top = graphic;
					top_order = canvas.sortingOrder;
					top_path = path;
				}
			}
			return top == null ? null : top.gameObject;
		}

		static List<int> HierarchyPath(Transform transform, List<GameObject> scene)
		{
			List<int> path = new List<int>();
			Transform t = transform;
			for (; t.parent != null; t = t.parent)
			{
				path.Insert(0, t.GetSiblingIndex());
			}
			path.Insert(0, scene.IndexOf(t.gameObject));
			return path;
		}

		static int ComparePaths(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i])
				{
					return a[i].CompareTo(b[i]);
				}
			}
			// A child draws over its parent.
			return a.Count.CompareTo(b.Count);
		}
	}
}

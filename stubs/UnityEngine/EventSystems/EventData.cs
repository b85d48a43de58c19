// Stand-in for the Unity engine: BaseEventData, PointerEventData and RaycastResult.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		readonly EventSystem mEventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			mEventSystem = eventSystem;
		}

		/// <summary>
		/// Get-only here, and null without an event system; Unity's property can also set the
		/// selection.
		/// </summary>
		public GameObject selectedObject
		{
			get { return mEventSystem == null ? null : mEventSystem.currentSelectedGameObject; }
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2,
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 scrollDelta { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public bool dragging { get; set; }
	}
}

// Stand-in for the Unity engine: Selectable, Button, Toggle and Scrollbar (interactable state, click and submit).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mInteractable (true).
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField] bool mInteractable = true;

		public bool interactable
		{
			get { return mInteractable; }
			set { mInteractable = value; }
		}

		public virtual bool IsInteractable()
		{
			return mInteractable;
		}

		// A left press selects it, like Unity.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
			{
				return;
			}
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent mOnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return mOnClick; }
			set { mOnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				Press();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}

		void Press()
		{
			if (IsActive() && IsInteractable())
			{
				mOnClick.Invoke();
			}
		}
	}

	/// Serialized state (prefab fields): mIsOn, mGroup (a ToggleGroup), plus Selectable's.
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool mIsOn;
		[SerializeField] ToggleGroup mGroup;
		ToggleEvent mOnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return mOnValueChanged; }
			set { mOnValueChanged = value; }
		}

		// A change of value calls the listeners.
		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				if (mIsOn == value)
				{
					return;
				}
				mIsOn = value;
				// Turning on switches the other toggles of an active group off first, as Unity does.
				if (value && mGroup != null && mGroup.IsActive() && IsActive())
				{
					mGroup.NotifyToggleOn(this);
				}
				mOnValueChanged.Invoke(value);
			}
		}

		void OnEnable()
		{
			if (mGroup != null)
			{
				mGroup.RegisterToggle(this);
			}
		}

		void OnDisable()
		{
			if (mGroup != null)
			{
				mGroup.UnregisterToggle(this);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				InternalToggle();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	public class Scrollbar : Selectable
	{
	}
}

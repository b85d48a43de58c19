// Stand-in for the Unity engine: InputField (its text and focus; Return or Escape ends the edit and calls onEndEdit, Escape marking it canceled).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mText, mCharacterLimit (0 = none), plus Selectable's.
	/// A test types by setting text while the field is focused.
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] string mText = "";
		[SerializeField] int mCharacterLimit;

		SubmitEvent mOnEndEdit = new SubmitEvent();
		bool mIsFocused;
		bool mWasCanceled;

		public string text
		{
			get { return mText; }
			set { mText = Limit(value ?? ""); }
		}

		public int characterLimit
		{
			get { return mCharacterLimit; }
			set
			{
				mCharacterLimit = System.Math.Max(0, value);
				mText = Limit(mText);
			}
		}

		public bool isFocused
		{
			get { return mIsFocused; }
		}

		public bool wasCanceled
		{
			get { return mWasCanceled; }
		}

		public SubmitEvent onEndEdit
		{
			get { return mOnEndEdit; }
			set { mOnEndEdit = value; }
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			mIsFocused = true;
			mWasCanceled = false;
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}

		public void DeactivateInputField()
		{
			if (!mIsFocused)
			{
				return;
			}
			mIsFocused = false;
			mOnEndEdit.Invoke(mText);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				ActivateInputField();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!mIsFocused)
			{
				ActivateInputField();
			}
		}

		internal override void EngineUpdate()
		{
			if (!mIsFocused)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
			{
				mWasCanceled = Input.GetKeyDown(KeyCode.Escape);
				// Escape keeps the typed text in this stub, while Unity's field puts back the text
				// it had when the edit began.
				DeactivateInputField();
			}
		}

		internal override void OnObjectDeactivated()
		{
			base.OnObjectDeactivated();
			// Unity ends the edit here and calls onEndEdit, but this stub only drops the focus.
			mIsFocused = false;
		}

		string Limit(string value)
		{
			return mCharacterLimit > 0 && value.Length > mCharacterLimit ? value.Substring(0, mCharacterLimit) : value;
		}
	}
}

/*
 * Holds the state while UI screens are open. Begin either opens a queued UI or executes the
 * stacked command, and returns to Free if the command is missing or fails. The UI stack depth at
 * entry is recorded, and the state returns to Free as soon as the stack falls back to it. For a
 * queued UI the depth just after opening is kept too. While a further screen sits above it, input
 * moves from that UI's controller to the UIManager, and it moves back once the stack returns to
 * that depth.
 */
using UnityEngine;

public class EventUIState : IFarmState {

	private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;
	private int mBeginUICount;
	private int mQueueUICount;
	private bool mIsExceedUICount;
	private UIArgument mQueueingUIArgument;
	private Define.UI.TypeEnum mQueueingUIType = Define.UI.TypeEnum.None;
	private UIController mCurrentUIController;
	private bool mIsEnableInputButtonCallback;
	/// <summary>
	/// Applied only when a queued UI is opened in BeginCallback.
	/// </summary>
	public bool IsDisableUIRaycastTarget { get; set; }

	public EventUIState(
		System.Action<Define.Scene.Farm.StateEnum> callback
	) {
		mChangeStateCallback = callback;
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		mIsEnableInputButtonCallback = false;
		mBeginUICount = SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount();
		if(mQueueingUIType != Define.UI.TypeEnum.None) {
			// Only a Save screen receives held-button input through InputButtonCallback.
			if(mQueueingUIType == Define.UI.TypeEnum.Save) {
				mIsEnableInputButtonCallback = true;
			}
			mCurrentUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(mQueueingUIType, mQueueingUIArgument);
			// The queued UI is consumed here, so the next begin without a new queue runs the
			// stacked command instead.
			mQueueingUIType = Define.UI.TypeEnum.None;
			SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
			mQueueUICount = SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount();
			if (IsDisableUIRaycastTarget) {
				mCurrentUIController.DisableAllRaycastTargets();
			}
		} else {
			ResponseModel response = null;
			if(stacked_command == null || !stacked_command.Execute(out response)) {
				CompletedCallback();
				return;
			}
			// Zero turns off the nested-screen handling in Update for the command path.
			mQueueUICount = 0;
		}
		mIsExceedUICount = false;
	}

	public void Update() {
		// Example: entering with 2 screens and opening a queued one gives 2 and 3; another screen
		// pushed on top makes 4 and moves input to the manager, a pop to 3 moves it back, and a
		// pop to 2 ends the state.
		if(SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount() == mBeginUICount) {
			CompletedCallback();
		} else if(mQueueUICount != 0) {
			if(mIsExceedUICount) {
				if(SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount() == mQueueUICount) {
					if(mCurrentUIController != null) mCurrentUIController.EnableInput();
					SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
					mIsExceedUICount = false;
				}
			} else if(SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount() > mQueueUICount) {
				if(mCurrentUIController != null) mCurrentUIController.DisableInput();
				SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
				mIsExceedUICount = true;
			}
		}
	}

	public void LateUpdate() {}

	public void EndCallback() {
		SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
	}

	public void InputButtonDownCallback(InputButtonModel buttons) {
		if(mCurrentUIController != null) mCurrentUIController.InputButtonDownCallback(buttons);
	}
	
	public void InputButtonCallback(InputButtonModel buttons) {
		if(mIsEnableInputButtonCallback && mCurrentUIController != null) mCurrentUIController.InputButtonCallback(buttons);
	}
	
	public void InputButtonUpCallback(InputButtonModel buttons) {
		if(mCurrentUIController != null) mCurrentUIController.InputButtonUpCallback(buttons);
	}

	public void InputAnalogStickLCallback(Vector2 state) {}
	
	public void InputAnalogStickLReleaseCallback() {}
	
	public void InputAnalogStickRCallback(Vector2 state) {}
	
	public void InputAnalogStickRReleaseCallback() {}

	public void QueueingUI(Define.UI.TypeEnum ui_type, UIArgument arg) {
		mQueueingUIType = ui_type;
		mQueueingUIArgument = arg;
	}
	
	public void ForceExit() {
		// Pops down to the depth at entry; if the stack is already at or below it the count is not
		// positive and nothing is popped.
		int pop_count = SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount() - mBeginUICount;
		for(int i = 0; i < pop_count; i++) {
			SingletonMonoBehaviour<UIManager>.Instance.Pop();
		}
	}

	private void CompletedCallback(Define.Scene.Farm.StateEnum state = Define.Scene.Farm.StateEnum.Free) {
		if(mChangeStateCallback != null) mChangeStateCallback(state);
	}
}

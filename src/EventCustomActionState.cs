/*
 * Runs a command's scripted sequence. Begin executes the stacked command and passes its response
 * to a ResponseReader. When the reader completes, the state steps through the custom actions that
 * the collided CustomActionPointController gives for that command. Update drives the current
 * action each frame and starts the next when it ends. After the last action, or with no action
 * point, no action list or a cancelled point, the state returns to Free. The point's nav mesh
 * obstacles stay disabled until EndCallback re-enables them along with input.
 */
using UnityEngine;

public class EventCustomActionState : IFarmState {

	private FarmPlayerController mPlayerController;
	private EventCameraController mCameraController;

	private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

	private ICommand mCommand;
	private int mIndex;

	private CustomActionPointController mCustomActionPoint;
	private ICustomAction[] mActions;
	private ICustomAction mCurrentAction;
	private ResponseReader mResponseReader;

	public EventCustomActionState(
		FarmPlayerController player,
		EventCameraController camera,
		System.Action<Define.Scene.Farm.StateEnum> callback
	) {
		mPlayerController = player;
		mCameraController = camera;

		mChangeStateCallback = callback;
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		// The reader is created once and reused, so its completion handler is attached only once
		// however often the state begins.
		CreateResponseReader(mCameraController);

		if(stacked_command == null || mPlayerController == null) {
			if(mChangeStateCallback != null) mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		
		ResponseModel response = null;
		stacked_command.Execute(out response);
		mCommand = stacked_command;
		// Resetting the cursor makes each begin start again from the first action, with none
		// running until the reader completes.
		mCurrentAction = null;
		mIndex = 0;
		// Any other holder type leaves this null, so completion goes straight to Free.
		mCustomActionPoint = collided_obj as CustomActionPointController;
		if(mCustomActionPoint != null) {
			mActions = mCustomActionPoint.GetCustomActions(mCommand);
			mCustomActionPoint.SetNavMeshObstaclesEnabled(false);
		}
		mResponseReader.Read(response);
	}

	public void Update() {
		// Null while the response is still being read, so nothing runs before completion.
		if(mCurrentAction == null) {
			return;
		}
		
		mCurrentAction.Update();
		if(mCurrentAction.IsEnd()) {
			mCurrentAction.End();
			NextAction();
		}
	}

	public void LateUpdate() {}

	public void EndCallback() {
		if(mCustomActionPoint != null) mCustomActionPoint.SetNavMeshObstaclesEnabled(true);
		SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
	}

	public void InputButtonDownCallback(InputButtonModel buttons) {}
	
	public void InputButtonCallback(InputButtonModel buttons) {}
	
	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLCallback(Vector2 state) {}
	
	public void InputAnalogStickLReleaseCallback() {}
	
	public void InputAnalogStickRCallback(Vector2 state) {}
	
	public void InputAnalogStickRReleaseCallback() {}

	private void NextAction() {
		// Reached only after the completion handler has checked that mActions is non-null.
		if(mIndex < mActions.Length) {
			mCurrentAction = mActions[mIndex];
			mIndex++;
			mCurrentAction.Setup(mPlayerController, mCommand, null);
			mCurrentAction.Begin();
		} else {
			FinishedActionCallback();
		}
	}

	private void FinishedActionCallback() {
		if(mChangeStateCallback != null) mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
	}

	private void CreateResponseReader(EventCameraController camera) {
		if(mResponseReader != null) {
			return;
		}

		mResponseReader = new ResponseReader(mPlayerController, camera);
		mResponseReader.CompletedCallback += () => {
			// Input stays disabled while the actions run; EndCallback enables it again.
			SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
			if(mCustomActionPoint == null || mActions == null || mCustomActionPoint.IsCancelAction) {
				FinishedActionCallback();
			} else {
				NextAction();
			}
		};
	}
}

/*
 * Handles free movement in an event scene. It gathers the commands of every object the player's
 * collision detector touches, plus a built-in item-eat command. It drops disabled types and
 * unsupported states, shows the result in the top UI and marks ranges on ground and floor. A
 * button press selects a command through ValidCommandSelector; if it can execute, the state named
 * by the command is requested with the object that owns it, and unclaimed look-button presses go
 * to the player. Collision changes and quick-slot scrolls redraw the UI and marks, and the
 * collision redraw only runs between BeginCallback and EndCallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventFreeState : IFarmState {

	private EventTopUIController mEventTopUIController;
	private FarmPlayerController mPlayerController;
	private EventCameraController mCameraController;
	private GroundController mGroundController;
	private FloorController mFloorController;
	private System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback;

	private ValidCommandSelector mCommandSelector;
	private ICommand mValidCommand;
	/// <summary>
	/// Commands offered whatever the player touches, filtered like all others and owned by no
	/// collided object.
	/// </summary>
	private ICommand[] mAddCommands;
	/// <summary>
	/// Gates UpdatedCollisionCallback, whose subscription in the constructor stays active while
	/// other states run.
	/// </summary>
	private bool mShouldExecuteCallback = true;
	/// <summary>
	/// Matched by exact runtime type, so a subclass of a disabled type stays enabled.
	/// </summary>
	private List<System.Type> mDisableCommandTypeList = new List<System.Type>();

	public EventFreeState(
		EventTopUIController event_top_ui,
		FarmPlayerController player,
		EventCameraController camera,
		GroundController ground,
		FloorController floor,
		Transform transform,
		System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> change_state_callback
	) {
		mEventTopUIController = event_top_ui;
		mPlayerController = player;
		mCameraController = camera;
		mGroundController = ground;
		mFloorController = floor;

		mChangeStateCallback = change_state_callback;

		mCommandSelector = new ValidCommandSelector(false);

		if(mPlayerController != null) mPlayerController.CollisionDetector.UpdatedCollisionCallback += UpdatedCollisionCallback;
		
		mAddCommands = new ICommand[] {
			new ItemEatCommand()
		};

		if(mEventTopUIController != null) mEventTopUIController.ScrolledQuickSlotCallback += ScrolledQuickSlotCallback;
	}

	public ICommand ValidCommand { get { return mValidCommand; } }

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		mShouldExecuteCallback = true;

		if(mPlayerController != null) {
			var collided_objs = mPlayerController.CollisionDetector.CollidedObjects();
			// When at least one command is shown, the ground mark covers all collided objects;
			// otherwise it is cleared.
			if(TrySetCommandsAsUI(collided_objs)) {
				if(mGroundController != null) mGroundController.UpdateRangeMark(collided_objs, false, 0);
			} else {
				if(mGroundController != null) mGroundController.UpdateRangeMark(null);
			}
			if(mFloorController != null) mFloorController.UpdateRangeMark(collided_objs);

			mPlayerController.AddAllInventoryItemToUnit();
			mPlayerController.ResetPlayerMoving();
		}
		if(mEventTopUIController != null) {
			SystemUtility.Activate(mEventTopUIController);
			mEventTopUIController.UpdateQuickSlotForcibly();
		}
	}

	public void Update() {

	}

	public void LateUpdate() {
		if(mCameraController != null && mPlayerController != null) mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
	}

	public void EndCallback() {
		// Stops collision updates from redrawing this state's UI after leaving it.
		mShouldExecuteCallback = false;

		HideCommandUI();
		if(mPlayerController != null) mPlayerController.PlayAction(Define.Action.Id.Idle);
		if(mGroundController != null) mGroundController.UpdateRangeMark(null);
		if(mFloorController != null) mFloorController.UpdateRangeMark(null);
	}

	public void AddDisableCommand(System.Type command_type) {
		// Null and already listed types are ignored, so the list holds each type once.
		if(command_type == null || mDisableCommandTypeList.Contains(command_type)) {
			return;
		}
		mDisableCommandTypeList.Add(command_type);
	}

	public void RemoveDisableCommand(System.Type command_type) {
		if(command_type == null) {
			return;
		}
		mDisableCommandTypeList.Remove(command_type);
	}

	public void InputButtonDownCallback(InputButtonModel buttons) {
		{
			// Cleared on every press so ValidCommand reflects only the latest one.
			mValidCommand = null;
			ICommand[] commands = mPlayerController != null ? GetCommandsWithIndependentCommands(mPlayerController.CollisionDetector.CollidedObjects()) : null;
			// A selected command consumes the press even when it can't execute, so the look
			// buttons below are not forwarded for it.
			if(mPlayerController != null && commands != null && TryStackCommand(commands, buttons, out mValidCommand)) {
				return;
			}
		}
		
		if(buttons.Has(Define.Character.Player.LOOK_BUTTONS)) {
			if(mPlayerController != null) mPlayerController.InputButtonDownCallback(buttons);
			return;
		}
	}

	public void InputButtonCallback(InputButtonModel buttons) {}

	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLCallback(Vector2 state) {
		if(mPlayerController != null) mPlayerController.InputAnalogStickLCallback(state);
	}

	public void InputAnalogStickLReleaseCallback() {
		if(mPlayerController != null) mPlayerController.InputAnalogStickLReleaseCallback();
	}

	public void InputAnalogStickRCallback(Vector2 state) {
		// Only the sign of y matters: each callback zooms one step in or out, and 0 does nothing.
		if (state.y > 0) {
			if (mCameraController != null) mCameraController.ZoomIn();
		} else if (state.y < 0) {
			if (mCameraController != null) mCameraController.ZoomOut();
		}
	}

	public void InputAnalogStickRReleaseCallback() {}

	private bool TryStackCommand(ICommand[] commands, InputButtonModel buttons, out ICommand valid_command) {
		valid_command = null;
		if(mPlayerController == null) {
			return false;
		}
		valid_command = mCommandSelector.SelectValidCommand(commands, buttons);
		if(valid_command != null) {
			// Finds the collided object owning this exact command instance; for an added command
			// such as item-eat it is null.
			ICommandHolderObject collided_obj = SelectCollidedObject(mPlayerController.CollisionDetector.CollidedObjects(), valid_command);
			
			// A selected command that can't execute leaves the state unchanged but still reports
			// success.
			if (valid_command.CanExecute()) {
				mChangeStateCallback(valid_command.GetState(), collided_obj, valid_command);	
			}

			return true;
		}
		return false;
	}

	private void UpdatedCollisionCallback() {
		if(!mShouldExecuteCallback) {
			return;
		}

		var collided_objs = mPlayerController.CollisionDetector.CollidedObjects();
		if(TrySetCommandsAsUI(collided_objs)) {
			if(mGroundController != null) mGroundController.UpdateRangeMark(collided_objs, false, 0);
		} else {
			if(mGroundController != null) mGroundController.UpdateRangeMark(null);
		}
		if(mFloorController != null) mFloorController.UpdateRangeMark(collided_objs);
	}

	private bool TrySetCommandsAsUI(ICommandHolderObject[] collided_objs) {
		if (mEventTopUIController == null) {
			return false;
		}
		ICommand[] commands = mCommandSelector.SelectValidCommands(GetCommandsWithIndependentCommands(collided_objs, is_for_display: true));
		mEventTopUIController.SetCommands(commands);
		// False for an empty list, which the callers use to clear the ground mark.
		return commands != null && commands.Length > 0;
	}

	private void UpdateCommandsAsUICallback() {
		TrySetCommandsAsUI(mPlayerController.CollisionDetector.CollidedObjects());
	}

	private void HideCommandUI() {
		if(mEventTopUIController != null) mEventTopUIController.SetCommands(null);
	}

	private void ScrolledQuickSlotCallback() {
		if(mPlayerController == null || mGroundController == null) {
			return;
		}
		
		var collided_objs = mPlayerController.CollisionDetector.CollidedObjects();
		if(TrySetCommandsAsUI(collided_objs)) {
			mGroundController.UpdateRangeMark(collided_objs, false, 0);
		} else {
			mGroundController.UpdateRangeMark(null);
		}
		if(mFloorController != null) mFloorController.UpdateRangeMark(collided_objs, true);
	}

	/// <summary>
	/// Result order: commands of each collided object in detector order, then the added commands,
	/// each kept only if IsValidCommand accepts it.
	/// </summary>
	private ICommand[] GetCommandsWithIndependentCommands(ICommandHolderObject[] collided_objs, bool is_for_display = false) {
		List<ICommand> commands = new List<ICommand>();
		
		if(collided_objs != null) {
			for(int i = 0; i < collided_objs.Length; i++) {
				if(collided_objs[i] == null || collided_objs[i].Commands == null) {
					continue;
				}
				for(int j = 0; j < collided_objs[i].Commands.Length; j++) {
					if(IsValidCommand(collided_objs[i].Commands[j])) {
						commands.Add(collided_objs[i].Commands[j]);
					}
				}
			}
		}

		if(mAddCommands != null) {
			for(int i = 0; i < mAddCommands.Length; i++) {
				if(IsValidCommand(mAddCommands[i])) {
					commands.Add(mAddCommands[i]);
				}
			}
		}
		
		return commands.ToArray();
	}

	private ICommandHolderObject SelectCollidedObject(ICommandHolderObject[] collided_objs, ICommand selected_command) {
		if(collided_objs == null) {
			return null;
		}
		for(int i = 0; i < collided_objs.Length; i++) {
			if(collided_objs[i].Commands == null) {
				continue;
			}
			for(int j = 0; j < collided_objs[i].Commands.Length; j++) {
				if(collided_objs[i].Commands[j] == selected_command) {
					return collided_objs[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A disabled type fails first; otherwise only the six listed states pass, and any other state
	/// returns false.
	/// </summary>
	private bool IsValidCommand(ICommand command) {
		if(mDisableCommandTypeList != null && mDisableCommandTypeList.Contains(command.GetType())) {
			return false;
		}
		switch(command.GetState()) {
		case Define.Scene.Farm.StateEnum.None:
		case Define.Scene.Farm.StateEnum.Free:
		case Define.Scene.Farm.StateEnum.Action:
		case Define.Scene.Farm.StateEnum.Charge:
		case Define.Scene.Farm.StateEnum.CustomAction:
		case Define.Scene.Farm.StateEnum.UI:
			return true;
		}
		return false;
	}
}

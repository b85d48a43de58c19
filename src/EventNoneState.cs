/*
 * Idle state that hides the event top UI on entry and ignores updates and all input.
 * EventFreeState's BeginCallback activates that UI again.
 */
using UnityEngine;

public class EventNoneState : IFarmState {

	private EventTopUIController mEventTopUIController;

	public EventNoneState(
		EventTopUIController event_top_ui
	) {
		mEventTopUIController = event_top_ui;
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		if(mEventTopUIController != null) SystemUtility.Deactivate(mEventTopUIController);
	}

	public void Update() {}

	public void LateUpdate() {}

	public void EndCallback() {}

	public void InputButtonDownCallback(InputButtonModel buttons) {}
	
	public void InputButtonCallback(InputButtonModel buttons) {}
	
	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLCallback(Vector2 state) {}
	
	public void InputAnalogStickLReleaseCallback() {}
	
	public void InputAnalogStickRCallback(Vector2 state) {}
	
	public void InputAnalogStickRReleaseCallback() {}
}

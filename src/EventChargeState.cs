/*
 * Runs a charge-up action. On begin it locks UI input and picks a tick interval from the item in
 * hand. It then plays the command's charging action and, if the command can charge, starts a timer
 * that calls Charge once per interval. Each tick charges the command, raises ChargeCount, replays
 * the charging action and redraws the range mark with the command's charge number. Releasing the
 * command's button ends charging. The switch to the Action state with the stacked command comes
 * once charging has stopped and no animation is playing, or when an animation ends and the command
 * can charge no further.
 */
using UnityEngine;

public class EventChargeState : IFarmState {

	private EventTopUIController mEventTopUIController;
	private FarmPlayerController mPlayerController;
	private GroundController mGroundController;
	private System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback;

	private ICommandHolderObject mCollidedObject;
	private ICommand mStackedCommand;
	private WaitTimer mWaitTimer = new WaitTimer();
	/// <summary>
	/// Seconds between charge ticks, fixed for the whole charge at begin.
	/// </summary>
	private float mChargeTime;
	/// <summary>
	/// True from begin until the command's own button is released.
	/// </summary>
	private bool mIsCharging;
	/// <summary>
	/// True while a charging action plays; ChangeActionState clears it as that action's end
	/// callback.
	/// </summary>
	private bool mIsPlaying;
	private int mChargeCount;

	public EventChargeState(
		EventTopUIController event_top_ui,
		FarmPlayerController player,
		GroundController ground,
		System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback
	) {
		mEventTopUIController = event_top_ui;

		mPlayerController = player;
		mGroundController = ground;

		mChangeStateCallback = callback;
	}

	public int ChargeCount { get { return mChargeCount; } }

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		// EndCallback re-enables this input.
		SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

		// Without a target, a command or the controllers the charge can't run, so the state goes
		// straight back to Free with nothing stacked.
		if(collided_obj == null || stacked_command == null || mPlayerController == null || mGroundController == null) {
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
			return;
		}

		mCollidedObject = collided_obj;
		mStackedCommand = stacked_command;

		mIsCharging = true;
		ResetChargeCount();
		var item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// A tool in hand supplies its own ChargeTime; any other item or an empty hand uses
		// Define.Item.FIXED_CHARGE_TIME.
		mChargeTime = item != null && item.IsTool ? item.Tool.ChargeTime : Define.Item.FIXED_CHARGE_TIME;

		// EndCallback resets this priority.
		mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);

		// Before any charge the mark shows only the target, with false and a charge number of 0;
		// Charge later passes the command's real values.
		mGroundController.UpdateRangeMark(new ICommandHolderObject[] { mCollidedObject }, false, 0);
		mIsPlaying = true;
		var charge_action = mStackedCommand.GetChargingAction();
		// ChangeActionState runs as this action's end callback; the extra callback activates the
		// item named by the charging action.
		mPlayerController.PlayAction(charge_action.Id, ChangeActionState, () => {
			mPlayerController.UnitController.ActivateItem(charge_action.ItemId, charge_action.ShouldShowItemSprite, charge_action.NodeType);
		});
		// If the command can't charge, no timer starts, so the end of this first animation makes
		// the switch, because ChangeActionState sees CanCharge false.
		if(mStackedCommand.CanCharge()) {
			mWaitTimer.Start(mChargeTime, Charge);

			if(mEventTopUIController != null) mEventTopUIController.SetButtonInformations(new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003) }, new int[] { 17 });
		}
	}

	public void Update() {
		// The timer only advances while the command can still charge.
		if(mStackedCommand.CanCharge()) {
			mWaitTimer.Update();
		}
	}

	public void LateUpdate() {}

	public void EndCallback() {
		if(mPlayerController != null) mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
		if(mGroundController != null) mGroundController.UpdateRangeMark(null);
		SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
	}

	public void ResetChargeCount() {
		mChargeCount = 0;
	}

	public void InputButtonDownCallback(InputButtonModel buttons) {}

	public void InputButtonCallback(InputButtonModel buttons) {}

	public void InputButtonUpCallback(InputButtonModel buttons) {
		// Only the command's own button ends charging. If no animation is playing the switch
		// happens at once; otherwise the animation's end callback makes it.
		if(buttons.Has(mStackedCommand.GetButton())) {
			mIsCharging = false;

			if(!mIsPlaying) {
				ChangeActionState();
			}
		}
	}

	public void InputAnalogStickLCallback(Vector2 state) {}

	public void InputAnalogStickLReleaseCallback() {}

	public void InputAnalogStickRCallback(Vector2 state) {}

	public void InputAnalogStickRReleaseCallback() {}

	/// <summary>
	/// One timer tick: after release it only finishes the state, otherwise it adds one charge level
	/// and rearms itself.
	/// </summary>
	private void Charge() {
		if(!mIsCharging) {
			// A playing animation makes the switch from its end callback instead.
			if(!mIsPlaying) {
				mChangeStateCallback(Define.Scene.Farm.StateEnum.Action, null, mStackedCommand);
			}
			return;
		}

		mStackedCommand.Charge();
		mChargeCount++;
		mIsPlaying = true;
		mPlayerController.PlayAction(mStackedCommand.GetChargingAction().Id, ChangeActionState, null);

		mGroundController.UpdateRangeMark(new ICommandHolderObject[] { mCollidedObject }, mStackedCommand.CanExecuteInRange(), mStackedCommand.GetChargeNum());

		// Rearming only while CanCharge holds stops the ticks at the command's charge limit.
		if(mStackedCommand.CanCharge()) {
			mWaitTimer.Start(mChargeTime, Charge);
		}
	}

	private void ChangeActionState() {
		mIsPlaying = false;
		// The switch waits for a running charge to stop, unless the command is already fully
		// charged.
		if(!mIsCharging || !mStackedCommand.CanCharge()) {
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Action, null, mStackedCommand);
		}
	}
}

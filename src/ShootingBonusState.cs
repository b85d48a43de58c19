/*
 * Runs a timed bonus round of the shooting game. BeginCallback starts the countdown and centres
 * the aim. Update ticks the timer and keeps every target popped up until time runs out, then
 * requests the Play state. The left stick snaps to four directions, each mapped to one target id,
 * and releasing the stick returns the aim to the centre target. The fire button shoots at
 * whichever target is aimed. EndCallback lowers all targets and restores the UI and player
 * animation.
 */
using UnityEngine;

public class ShootingBonusState : IMiniGameState {

	/// <summary>
	/// 90 degrees, used as the snap sector size.
	/// </summary>
	private static readonly float SPLIT_ANGLE = Mathf.Floor(90f);
	/// <summary>
	/// Raw stick values are divided by this to give roughly -1 to 1 per axis.
	/// </summary>
	private static readonly float STICK_INPUT_MAX = 32767f;

	private ShootingTargetController[] mShootingTargetControllers;
	private ShootingUIController mShootingUIController;
	private ShootingPlayerController mPlayerController;
	private System.Action<Define.Shooting.StateEnum> mChangeStateCallback;
	/// <summary>
	/// Button id for firing; this state handles no other button.
	/// </summary>
	private int mUseButton;
	private int mCurrentTargetId;

	private float mDeltaTime;

	public ShootingBonusState(ShootingTargetController[] controllers, ShootingUIController ui_controller, ShootingPlayerController player_controller, System.Action<Define.Shooting.StateEnum> callback) {
		mShootingTargetControllers = controllers;
		mShootingUIController = ui_controller;
		mPlayerController = player_controller;
		mChangeStateCallback = callback;
		mUseButton = 12;
	}

	public void BeginCallback() {
		mDeltaTime = Define.Shooting.BONUS_TIME;
		mShootingUIController.SetBonusTime();
		mPlayerController.UpdateAnimation(Define.Action.Id.ShootStart, Define.Action.Id.ShootIdle);

		// Reset to 0 before UpdateCursor, so the call hides target 0's cursor and shows the centre
		// target's. If both ids are the same, the call changes nothing.
		mCurrentTargetId = 0;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)Define.Sound.SEEnum.ID_9000900);

		// でふぉるとで0番のインデックスを中央照準にする
		UpdateCursor(Define.Shooting.CENTER_TARGET_ID);
	}

	public void Update() {
		mDeltaTime -= Time.deltaTime;
		mShootingUIController.UpdateTimer(mDeltaTime);
		// On expiry the state change runs this state's EndCallback at once, and returning here
		// keeps targets from being popped up again after they were lowered.
		if(mDeltaTime <= 0f) {
			mChangeStateCallback.Invoke(Define.Shooting.StateEnum.Play);
			return;
		}

		// ポップアップさせ続ける
		for(int i = 0; i < mShootingTargetControllers.Length; i++) {
			mShootingTargetControllers[i].SetTargetPopUp(Define.Shooting.TargetEnum.BonusTime);
		}
	}

	public void EndCallback() {
		for(int i = 0; i < mShootingTargetControllers.Length; i++) {
			mShootingTargetControllers[i].TargetDown();
		}
		mShootingUIController.ResetBonusImage();
		mShootingUIController.EndBonusTime();
		mPlayerController.UnitController.ClearEvent();
		mPlayerController.UpdateAnimation(Define.Action.Id.ShootEnd, Define.Action.Id.Idle);
	}

	public void InputButtonDownCallback(InputButtonModel buttons) {
		if(buttons.Has(mUseButton)) {
			// No new shot is fired while the shoot animation is still playing.
			if(mPlayerController.UnitController.IsPlaying(Define.Action.Id.Shoot)) { return; }

			// 照準が消えるアニメーション途中は射撃できない
			if(mShootingTargetControllers[mCurrentTargetId].CurrentTargetAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == ShootingTargetController.DOWN_ANIMATION) { return; }
			
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)Define.Sound.SEEnum.ID_8010200);
			mPlayerController.UpdateAnimation(Define.Action.Id.Shoot, Define.Action.Id.ShootIdle);
			// The press is forwarded to the aimed target, which handles the hit.
			mShootingTargetControllers[mCurrentTargetId].InputButtonDownCallback(buttons);
		}
	}

	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLCallback(Vector2 state) {
		// 横の傾き具合
		Vector2 dire = new Vector2(state.x / STICK_INPUT_MAX, state.y / STICK_INPUT_MAX);

		// スティックの方向を常に４方向に入力してあげる
		Vector2 snap = Vector2.zero;
		// A zero tilt leaves snap at zero, so no branch below changes the aim.
		if(dire.magnitude > 0f ) {
			snap = SnapAngle(dire, SPLIT_ANGLE * Mathf.Deg2Rad);
		}

		// After snapping, at most one axis is non-zero, so the order of these checks does not
		// change the result.
		if(snap.x > 0f) {
			UpdateCursor(Define.Shooting.RIGHTBACK_TARGET_ID);

		} else if(snap.x < 0f) {
			UpdateCursor(Define.Shooting.LEFTFRONT_TARGET_ID);

		} else if(snap.y > 0f) {
			UpdateCursor(Define.Shooting.LEFTBACK_TARGET_ID);

		} else if(snap.y < 0f) {
			UpdateCursor(Define.Shooting.RIGHTFRONT_TARGET_ID);

		}
	}

	public void InputAnalogStickLReleaseCallback() {
		UpdateCursor(Define.Shooting.CENTER_TARGET_ID);
	}

	private Vector2 SnapAngle(Vector2 vec, float angle_size) {
		float radian = Mathf.Atan2(vec.y, vec.x);
		// Example: a stick of (20000,10000) gives about (0.61,0.31), an angle of 0.464 rad, and
		// 0.464 / 1.571 = 0.295, which rounds to sector 0. That yields (0.68,0), which rounds to
		// (1,0).
		int splitNum = Mathf.RoundToInt(radian / angle_size);
		float angleResult = splitNum * angle_size;
		float x = Mathf.Cos(angleResult) * vec.magnitude;
		float y = Mathf.Sin(angleResult) * vec.magnitude;

		// Rounding acts as a dead zone: a tilt of magnitude 0.4 on one axis rounds to 0 and
		// selects nothing.
		return new Vector2(Mathf.Round(x), Mathf.Round(y));
	}

	private void UpdateCursor(int target_id) {
		// Repeated stick events for the same target do nothing, so the shown cursor is not hidden
		// again.
		if(mCurrentTargetId == target_id) { return; }
		
		mShootingTargetControllers[target_id].ShowCursor();
		mShootingTargetControllers[mCurrentTargetId].HideCursor();
		mCurrentTargetId = target_id;
	}
}

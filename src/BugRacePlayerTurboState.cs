/*
 * Starts a player turbo burst. On entry it plays the turbo sound, places and plays the dash effect
 * at the racer and starts the UI turbo display. On its first Update it sets the player's Turbo
 * budget to TURBO_SPEED and hands over to Setup; the fast movement itself happens in the player
 * controller's Update while that budget lasts.
 */
using System;
using static Define.BugRace;
using UnityEngine;

/// <summary>
/// バグレースのプレイヤーターボモード
/// </summary>
public class BugRacePlayerTurboState : IBugRacePlayerState
{
	// Private メンバ変数
	private Action<PlayerStateEnum> mChangeStateCallback;
	private BugRacePlayerController mPlayerController;
	private float mDeltaTime = 0;
    private EffectController mEffectController = null;
	private BugRaceUIController mUIController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRacePlayerTurboState(Action<PlayerStateEnum> callback , BugRacePlayerController player , Action check)
	{
		mChangeStateCallback = callback;
		mPlayerController = player;
		// Unlike the other player states, this one fetches the UI controller from UIManager
		// instead of taking it as a constructor argument.
		mUIController = UIManager.Instance.GetUIController(Define.UI.TypeEnum.BugRaceUI) as BugRaceUIController;
		// The effect reference is filled in by the factory callback, and BeginCallback then
		// positions and plays it.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.BugRaceDash , (effect) =>
		{
			mEffectController = effect;
			mEffectController.SetLocalPosition(mPlayerController.transform.localPosition);
			mEffectController.Stop();

		});
	}

	/// <summary>
	/// ターボモード
	/// </summary>
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
		SoundManager.Instance.PlayOneShotSE(9000800);
		mEffectController.SetLocalPosition(mPlayerController.transform.localPosition);
        mEffectController.SetLocalRotation(mPlayerController.transform.localRotation);
        mEffectController.Play(true);
        mUIController.StartTurbo();
    }

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;
		mPlayerController.Turbo = Define.BugRace.TURBO_SPEED;
		mChangeStateCallback(PlayerStateEnum.Setup);
	}

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback(){}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons){}

}

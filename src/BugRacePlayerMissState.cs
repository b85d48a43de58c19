/*
 * Handles a wrong press. On entry it plays the miss sound, shows the miss UI, clears the success
 * count and banked movement, and resets the turbo display. After mMissStayTime seconds it returns
 * to the Input state, and EndCallback reopens the command icons.
 */
using System;
using static Define.BugRace;
using UnityEngine;

public class BugRacePlayerMissState : IBugRacePlayerState
{
	// Private メンバ変数
	private Action<PlayerStateEnum> mChangeStateCallback;
	private BugRaceUIController mUIController;
	private BugRacePlayerController mPlayerController;
	private float mDeltaTime = 0;
	private float mMissStayTime;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRacePlayerMissState(Action<PlayerStateEnum> callback , BugRacePlayerController player , BugRaceUIController ui , Action check , float time){
		mChangeStateCallback = callback;
		mPlayerController = player;
		mUIController = ui;
		mMissStayTime = time;
    }

	/// <summary>
	/// ミスしたとき
	/// </summary>
	public void BeginCallback()
	{
        SoundManager.Instance.PlayOneShotSE(9000700);
		mDeltaTime = 0.0f;
		mUIController.OpenMiss();
		mUIController.MissHideCommand();
		// Zeroing the count restarts the TURBO_COUNT cycle, and zeroing TemporaryMove stops the
		// controller's walking on its next Update.
		mPlayerController.CommandSuccessCount = 0;
		mPlayerController.TemporaryMove = 0.0f;
		mUIController.SetTalkWindow(mPlayerController.Ranking , TalkTypeEnum.Miss);
		mUIController.ResetTurbo();
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{

		mDeltaTime += Time.deltaTime;
		if(mDeltaTime >= mMissStayTime)
        {
			// Going back to Input rather than Setup keeps the same pattern for the retry.
			mChangeStateCallback(PlayerStateEnum.Input);
		}
	}

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback(){
		mUIController.AllOpen();
	}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons){}
}

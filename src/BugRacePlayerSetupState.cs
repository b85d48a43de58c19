/*
 * Picks a new command pattern at random and hands it to both the UI and the player, then moves
 * straight on to the Input state on its first Update.
 */
using System;
using static Define.BugRace;
using UnityEngine;

public class BugRacePlayerSetupState : IBugRacePlayerState
{
	// Private メンバ変数
	private Action<PlayerStateEnum> mChangeStateCallback;
	private BugRaceUIController mUIController;
	private BugRacePlayerController mPlayerController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRacePlayerSetupState(Action<PlayerStateEnum> callback , BugRaceUIController ui, BugRacePlayerController player , Action check)
	{
		mChangeStateCallback = callback;
		mUIController = ui;
		mPlayerController = player;
	}

	/// <summary>
	/// 始まった時
	/// </summary>
	public void BeginCallback()
	{
		// The integer Random.Range excludes PATTERN_RANGE_MAX. The Input state reads
		// CurrentCommandPattern in its own BeginCallback, so the pattern must be stored before the
		// switch.
		int pattern = UnityEngine.Random.Range(PATTERN_RANGE_MIN , PATTERN_RANGE_MAX);
		mUIController.SetCurrentCommand(pattern);
		mPlayerController.CurrentCommandPattern = pattern;
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mChangeStateCallback(PlayerStateEnum.Input);
	}

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback()
	{
		mUIController.AllOpen();
	}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons) { }
}

/*
 * Checks the player's button presses against the current command pattern one step at a time. Each
 * correct press hides that command icon, plays a sound and banks mMovement in the player's
 * TemporaryMove; a wrong press sends the player to Miss. After COMMAND_MAX correct presses the
 * player's success count rises by one. The next state is then Turbo on every TURBO_COUNT-th
 * completion, and Setup with a new pattern otherwise.
 */
using System;
using static Define.BugRace;

public class BugRacePlayerInputState : IBugRacePlayerState
{
	// Private メンバ変数
	private Action<PlayerStateEnum> mChangeStateCallback;
	private int mInputLogCount = 0;
	private int[] mCommandPattern = null;
	private BugRacePlayerController mPlayerController;
	private BugRaceUIController mUIController;
	private float mMovement;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRacePlayerInputState(Action<PlayerStateEnum> callback , BugRacePlayerController player , BugRaceUIController ui , Action check , float movement)
	{
		mChangeStateCallback = callback;
		mPlayerController = player;
		mUIController = ui;
		mMovement = movement;
	}

	/// <summary>
	/// 入力ステート
	/// </summary>
	public void BeginCallback()
	{ 
		mInputLogCount = 0 ;
		mUIController.OpenLegCommand();
		// The pattern is read from CurrentCommandPattern, which the Setup state stores before this
		// state begins. Because mInputLogCount restarts at 0, a re-entry from Miss replays the
		// same pattern from its first step.
		mCommandPattern = GetCommandPattern(mPlayerController.CurrentCommandPattern);
	}

	/// <summary>
	/// ステートが始まったタイミングの初期化処理
	/// </summary>
	public void StateInitialize()
	{
		
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{

	}

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback()
	{
	}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// This guards the pattern index, so presses after the last step are ignored.
		if (mInputLogCount >= Define.BugRace.COMMAND_MAX) {
			return;
		}
		if (buttons.Has(mCommandPattern[mInputLogCount])) { 
			mUIController.HideLegCommand(mInputLogCount);
			mUIController.OpenSuccess();
			mInputLogCount++;

			SoundManager.Instance.PlayOneShotSE(9000500);
            mPlayerController.TemporaryMove += mMovement;
			
			if (mInputLogCount == COMMAND_MAX)
			{
				mPlayerController.CommandSuccessCountInncrement(1);
				mUIController.UpdateCount();
				mUIController.AllHide();
				// Example with TURBO_COUNT of 3: the 3rd and 6th completed patterns trigger Turbo.
				// A Miss resets the count to 0 and restarts that cycle.
				if (mPlayerController.CommandSuccessCount % TURBO_COUNT == 0)
				{
					mChangeStateCallback(PlayerStateEnum.Turbo);
					mUIController.SetTalkWindow(mPlayerController.Ranking, TalkTypeEnum.Turbo);
				}
				else
				{
					mChangeStateCallback(PlayerStateEnum.Setup);
					mUIController.SetTalkWindow(mPlayerController.Ranking, TalkTypeEnum.Normal);
				}
			}
		}
		else
		{
			mChangeStateCallback(PlayerStateEnum.Miss);
		}
	}
}

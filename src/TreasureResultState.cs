/*
 * Ends a treasure round. On entry it resets its timer, sets the player to idle, ends the mini game
 * on the UI and plays a sound. It then picks a happy action if the contents controller's score
 * reaches the good score, and a negative action otherwise. Each frame it counts time. Once
 * END_STAY_TIME has passed, it either asks for the ResultUI state or, in practice mode, restores
 * the farm inventory, clears the practice flag and reloads the treasure scene.
 */
using UnityEngine;
using System;

/// <summary>
/// 結果状態通信クラス
/// </summary>
public class TreasureResultState : IMiniGameState
{
	#region フィールド
	TreasureUIController mUIController = null;
	TreasurePlayerController mPlayerController = null;
	TreasureContentsController mContentsController = null;

	System.Action<Define.Treasure.StateEnum> mChangeStateCallback = null;
	float mDeltaTime = 0f;
	/// <summary>
	/// Set once the practice-mode exit starts, so later frames skip that branch. The non-practice
	/// branch does not read this flag.
	/// </summary>
	bool mIsFadeStart = false;
	bool mIsTutorial = false;
	/// <summary>
	/// Score threshold supplied by the caller. A score equal to it already counts as good.
	/// </summary>
	int mGoodScore = 0;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="callback">状態変更コールバック</param>
	/// <param name="ui_controller">UIコントローラ</param>
	/// <param name="player">プレイヤーコントローラ</param>
	/// <param name="controller">管理コントローラ</param>
	public TreasureResultState(System.Action<Define.Treasure.StateEnum> callback, TreasureUIController ui_controller, TreasurePlayerController player, TreasureContentsController controller, bool is_tutorial, int good_score)
	{
		mChangeStateCallback = callback;
		mUIController = ui_controller;
		mPlayerController = player;
		mContentsController = controller;
		mIsTutorial = is_tutorial;
		mGoodScore = good_score;
	}
	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		// 処理開始
		mDeltaTime = 0f;
		mIsFadeStart = false;
		// アイドル状態に
		mPlayerController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null, null);

		mUIController.EndMiniGame();

		// SE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000200);
		// 喜び or 落ち込み
		if (mContentsController.Score >= mGoodScore)
		{
			mPlayerController.PlayAction(Define.Action.Id.Happy);
		}
		else
		{
			mPlayerController.PlayAction(Define.Action.Id.Negative);
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// 経過時間を計測
		mDeltaTime += Time.deltaTime;
		// 一定時間経過で
		if (mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && !mIsTutorial)
		{
			// 状態遷移
			mChangeStateCallback.Invoke(Define.Treasure.StateEnum.ResultUI);
		}
		// チュートリアル時
		else if(mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && mIsTutorial && !mIsFadeStart)
		{
			// フェードを差し込む
			mIsFadeStart = true;
			// 農場のインベントリに戻す
			SingletonMonoBehaviour<UserManager>.Instance.User.ChangeFarmInventory();
			SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode = false;
			// Practice mode reloads the treasure scene after restoring the farm inventory, instead
			// of going to the ResultUI state.
			SingletonMonoBehaviour<SceneManager>.Instance.GoToTreasure(Define.System.Save.SlotEnum.None);
		}
	}
	/// <summary>
	/// 状態終了コールバック
	/// </summary>
	public void EndCallback()
	{
	}

	/// <summary>
	/// ボタン押下コールバック
	/// </summary>
	/// <param name="buttons">押されているボタン情報のモデル</param>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
	}
	/// <summary>
	/// ボタン解放コールバック
	/// </summary>
	/// <param name="buttons">押されているボタン情報のモデル</param>
	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}
	/// <summary>
	/// 何もしなかったときに呼ばれるコールバック
	/// </summary>
	/// <param name="state">Left Analog Stick の入力情報</param>
	public void InputAnalogStickLCallback(Vector2 state)
	{
	}
	/// <summary>
	/// 入力を何も受け付けていないときに呼ばれるコールバック
	/// </summary>
	public void InputAnalogStickLReleaseCallback()
	{
	}
	#endregion 関数
}

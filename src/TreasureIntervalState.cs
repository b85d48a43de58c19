using UnityEngine;
using System;

/// <summary>
/// インターバル状態通信クラス
/// </summary>
public class TreasureIntervalState : IMiniGameState
{
	#region フィールド
	TreasureUIController mUIController;
	TreasureBGController mBGController;
	TreasurePlayerController mPlayerController;
	TreasureDogController mDogController;
	TreasureCameraController mCameraController;

	System.Action<Define.Treasure.StateEnum> mChangeStateCallback = null;
	float mDeltaTime = 0f;
	bool mIsFade = false;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="callback">状態変更コールバック</param>
	/// <param name="ui_controller">ミニゲームUIコントローラ</param>
	/// <param name="bg_controller">背景コントローラ</param>
	/// <param name="player_controller">プレイヤーコントローラ</param>
	/// <param name="dog_controller">犬コントローラ</param>
	public TreasureIntervalState(System.Action<Define.Treasure.StateEnum> callback, TreasureUIController ui_controller, TreasureBGController bg_controller, TreasurePlayerController player_controller, TreasureDogController dog_controller, TreasureCameraController camera_controller)
	{
		mUIController = ui_controller;
		mChangeStateCallback = callback;
		mBGController = bg_controller;
		mPlayerController = player_controller;
		mDogController = dog_controller;
		mCameraController = camera_controller;
	}

	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		// Advances the round counter before anything else, so the UI shows the next round during
		// the whole interval wait.
		mUIController.NextRound();
		// 位置表示の無効化
		mUIController.HideIndicator();
		// SEの再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000200);
		// Both sound effects start on the same frame; the second does not wait for the first to
		// finish.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000900);
		// 初期化
		mDeltaTime = 0f;
		// Cleared on every entry so that this state can be reused for each round without carrying
		// over the previous round's guard.
		mIsFade = false;
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// 時間計測
		mDeltaTime += Time.deltaTime;
		// 指定時間を超えたら
		if (mDeltaTime >= Define.Treasure.INTERVAL_TIME && !mIsFade)
		{
			// 状態遷移
			ChangeState();
			// 多重実行防止
			mIsFade = true;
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

	/// <summary>
	/// 状態変遷処理
	/// </summary>
	void ChangeState()
	{
		// フェードアウト
		SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(Define.Treasure.FADE_TIME, () =>
		{
			// シャッフル
			mBGController.SetGround();
			// Player, dog and camera are reset while the screen is fully faded out, so the player
			// never sees them jump.
			mPlayerController.InitPosition();
			mDogController.InitPosition();
			// The camera aims at the player's default position rather than the player's live
			// position, because InitPosition has just moved the player there.
			mCameraController.SetLookAtPos(Define.Treasure.PLAYER_DEFAULT_POS);
			// フェードイン
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(Define.Treasure.FADE_TIME, () =>
			{
				// 状態遷移
				mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Play);
				// Input is enabled only after the fade-in finishes and the state has changed to
				// Play, so no input reaches the field during the shuffle.
				SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
			});
		});
	}
	#endregion 関数
}

using System;
using UnityEngine;

/// <summary>
/// 口笛使用時の状態の通信クラス
/// </summary>
public class TreasureWhistleState : IMiniGameState
{
	#region フィールド
	System.Action<Define.Treasure.StateEnum> mChangeStateCallback;
	TreasurePlayerController mPlayerController;
	TreasureDogController mDogController;
	TreasureBGController mBGController;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="callback">状態変更コールバック</param>
	/// <param name="player">プレイヤーコントローラ</param>
	/// <param name="dog">犬コントローラ</param>
	/// <param name="background">背景コントローラ</param>
	/// <param name="ui_controller">ミニゲームUIコントローラ</param>
	public TreasureWhistleState(System.Action<Define.Treasure.StateEnum> callback, TreasurePlayerController player, TreasureDogController dog, TreasureBGController background, TreasureUIController ui_controller)
	{
		// 各データの参照を保持
		mChangeStateCallback = callback;
		// ui_controller is accepted but not stored, so this state never touches the UI.
		mPlayerController = player;
		mDogController = dog;
		mBGController = background;
	}
	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		// 入力を無効に
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		// 吹けない状態だったら変遷
		if (null == mPlayerController || null == mDogController)
		{
			// With a missing player or dog, the state returns to Play at once, and Play's
			// BeginCallback enables input again.
			mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Play);
			return;
		}
		// 口笛を吹く
		mPlayerController.PlayAction(Define.Action.Id.Whistle, () =>
		{
			// プレイ状態へ変遷
			mPlayerController.PlayAction(Define.Action.Id.Idle);
			// The state changes to Play before the chase target is set, so Play starts while the
			// dog is still being given its target.
			mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Play);
			// 追撃のターゲットを設定
			Vector3 position = mBGController.SetChipPosition();
			// SetChipPosition supplies the dog's destination, which is the spot the treasure is
			// dug from.
			mDogController.SetChaseTarget(position);
		});
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
	}
	/// <summary>
	/// 状態終了コールバック
	/// </summary>
	public void EndCallback()
	{
		// アイテムを外す
		if (null == mPlayerController)
		{
			return;
		}
		mPlayerController.UnitController.DeactivateItem(Define.Treasure.WHISTLE_ITEM_ID, false);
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

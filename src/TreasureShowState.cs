using System;
using UnityEngine;

/// <summary>
/// お宝掘り起こし時の表示状態の通信クラス
/// </summary>
public class TreasureShowState : IMiniGameState
{
	#region フィールド
	/// <summary>
	/// The show sequence uses fixed Gold treasure values for the icon, the sound effect and the
	/// item removal.
	/// </summary>
	System.Action<Define.Treasure.StateEnum> mChangeStateCallback;
	TreasurePlayerController mPlayerController;
	TreasureCameraController mCameraController;
	TreasureUIController mUIController;
	TreasureDogController mDogController;

	float mDeltaTime = 0f;
	bool mIsEnding = false;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TreasureShowState(System.Action<Define.Treasure.StateEnum> callback, TreasurePlayerController player, TreasureCameraController camera, TreasureUIController ui_controler, TreasureDogController dog)
	{
		mChangeStateCallback = callback;
		mPlayerController = player;
		mCameraController = camera;
		mUIController = ui_controler;
		mDogController = dog;
	}
	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		// 入力の無効化
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		// プレイヤーを向かせる
		mPlayerController.LookAt(mCameraController.transform.position, null);
		// 犬のチェイス終了
		mDogController.EndChase();
		// 見せる動作の開始
		mPlayerController.PlayAction(Define.Action.Id.ShowStart, () =>
		{
			// 頭のノードを取得
			Transform obj = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Head_Item_loc);
			// 完了したので、アイコン表示
			mUIController.ShowGetIcon(Define.Treasure.BornEnum.Gold, obj.position);
			// SE
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.Treasure.GetBornSe(Define.Treasure.BornEnum.Gold));
			// 入力の有効化。首かしげに変更
			mPlayerController.PlayAction(Define.Action.Id.ShowIdle, null);
			// Input is enabled only after ShowStart finishes, then disabled again by Update once
			// the show time elapses.
			SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
		});
		// 処理開始
		mDeltaTime = 0f;
		mIsEnding = false;
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// 経過時間を計測
		mDeltaTime += Time.deltaTime;
		// 表示時間経過で終了
		if (!mIsEnding && mDeltaTime >= Define.Treasure.GET_ICON_SHOW_TIME)
		{
			// ShowEnd is requested only once after the show time elapses.
			mIsEnding = true;
			SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
			// プレイヤーの最終動作なので、終了時にステート遷移
			mPlayerController.PlayAction(Define.Action.Id.ShowEnd, () =>
			{
				// プレイヤーからアイテムを消す
				mPlayerController.UnitController.DeactivateItem(Define.Treasure.GetBornItemSpriteID(Define.Treasure.BornEnum.Gold), true);
				// ステート遷移
				mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Interval);
				// モーション終了
				mPlayerController.PlayAction(Define.Action.Id.Idle);
			});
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

/*
 * Runs the free-roaming play phase of the treasure mini game. On entry it sets up the two button
 * prompts and enables input. Each frame it returns a running whistle action to idle after half a
 * second and keeps the camera aimed at the player. On exit it hands null arrays to the UI. A
 * submit press takes the first object from the player's collision detector; if that object's first
 * command can execute and no hoe action is playing, it passes the object out through the object
 * callback and then asks for the Dig state. A whistle press asks for the Whistle state only when
 * the dog can chase. Look buttons and left-stick input are passed on to the player controller.
 */
using UnityEngine;
using System;

/// <summary>
/// プレイ状態通信クラス
/// </summary>
public class TreasurePlayState : IMiniGameState
{
	#region フィールド
	/// <summary>
	/// Seconds a whistle action may keep playing in this state before Update forces the idle
	/// action. The timer only advances while the whistle is playing.
	/// </summary>
	private static readonly float TIME_OUT = 0.5f;
	System.Action<Define.Treasure.StateEnum> mChangeStateCallback = null;
	TreasureUIController mUIController = null;
	TreasurePlayerController mPlayerController = null;
	TreasureCameraController mCameraController = null;
	TreasureDogController mDogController = null;
	System.Action<ICommandHolderObject> mSetCollidedObjectCallback = null;
	/// <summary>
	/// Whistle timer. It is reset on entry and each time it reaches TIME_OUT, so at 60 fps the idle
	/// action is issued after about 30 frames of continuous whistling.
	/// </summary>
	float mDeltaTime = 0f;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="callback">ステート変更コールバック</param>
	/// <param name="obj_callback">オブジェクト取得のコールバック</param>
	/// <param name="ui_controller">UIコントローラ</param>
	/// <param name="camera">カメラ</param>
	/// <param name="player">プレイヤー</param>
	public TreasurePlayState(System.Action<Define.Treasure.StateEnum> callback, System.Action<ICommandHolderObject> obj_callback, TreasureUIController ui_controller, TreasureCameraController camera, TreasurePlayerController player, TreasureDogController dog)
	{
		mChangeStateCallback = callback;
		mSetCollidedObjectCallback = obj_callback;
		mUIController = ui_controller;
		mPlayerController = player;
		mCameraController = camera;
		mDogController = dog;
	}

	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		// ボタン情報の設定
		int[] iconUIButtons =
		{
			Define.Treasure.USE_HOE_AND_SUBMIT_BUTTON,
			Define.Treasure.USE_WHISTLE_BUTTON,
		};
		// Texts pair with iconUIButtons by index: the first text goes with the hoe/submit button
		// and the second with the whistle button.
		string[] iconUITextures =
		{
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1403_0000),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1403_0001),
		};
		mUIController.SetButtonInfomations(iconUITextures, iconUIButtons);
		// 更新のリセット
		mDeltaTime = 0f;
		SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// 口笛プレイ中なら
		if (mPlayerController.UnitController.IsPlaying(Define.Action.Id.Whistle))
		{
			// 時間経過
			mDeltaTime += Time.deltaTime;
			// 0.5秒経過で
			if (TIME_OUT <= mDeltaTime)
			{
				// アニメリセット
				mPlayerController.PlayAction(Define.Action.Id.Idle);
				mDeltaTime = 0f;
			}
		}
		// カメラの更新
		if (null != mCameraController && null != mPlayerController)
		{
			mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
		}
	}
	/// <summary>
	/// 状態終了コールバック
	/// </summary>
	public void EndCallback()
	{
		// Hands null arrays to the UI on exit, in place of the two-entry arrays given in
		// BeginCallback.
		mUIController.SetButtonInfomations(null, null);
	}
	/// <summary>
	/// ボタン押下コールバック
	/// </summary>
	/// <param name="buttons">押されているボタン情報のモデル</param>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// submit　ボタン押下
		if (buttons.Has(Define.Treasure.USE_HOE_AND_SUBMIT_BUTTON))
		{
			// 衝突対象オブジェクトの取得
			var co_obj = SelectCollidedObject();
			// With no collided object there is nothing to dig, so the press is ignored.
			if (null == co_obj)
			{
				return;
			}
			// 可能かどうか
			if (co_obj.Commands[0].CanExecute() &&
					!mPlayerController.UnitController.IsPlaying(Define.Action.Id.Hoe00) &&
					!mPlayerController.UnitController.IsPlaying(Define.Action.Id.HoeEnd00))
			{
				// コールバック
				mSetCollidedObjectCallback.Invoke(co_obj);
				// 状態遷移コールバック
				mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Dig);
			}
		}
		// 口笛
		else if (buttons.Has(Define.Treasure.USE_WHISTLE_BUTTON) &&
			!mPlayerController.UnitController.IsPlaying(Define.Action.Id.Whistle) &&
			mDogController.CanChase)
		{
			// 口笛状態へ遷移
			mChangeStateCallback.Invoke(Define.Treasure.StateEnum.Whistle);
		}
		// 向き変更
		else if (buttons.Has(Define.Character.Player.LOOK_BUTTONS))
		{
			// Look buttons are only checked when neither the submit branch nor the whistle branch
			// was taken. A submit press whose dig checks fail still blocks both of the later
			// branches.
			if (null != mPlayerController)
			{
				mPlayerController.InputButtonDownCallback(buttons);
			}
		}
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
		if (null != mPlayerController)
		{
			mPlayerController.InputAnalogStickLCallback(state);
		}
	}
	/// <summary>
	/// 入力を何も受け付けていないときに呼ばれるコールバック
	/// </summary>
	public void InputAnalogStickLReleaseCallback()
	{
		if (null != mPlayerController)
		{
			mPlayerController.InputAnalogStickLReleaseCallback();
		}
	}
	/// <summary>
	/// 衝突オブジェクトのうち、一番距離の近い物を取得
	/// </summary>
	/// <returns>取得したオブジェクトのコントローラ</returns>
	ICommandHolderObject SelectCollidedObject()
	{
		// 衝突検知
		ICommandHolderObject[] co_obj = mPlayerController.CollisionDetector.CollidedObjects(false);
		// Returns the first element of the detector's array. A null array means no collision.
		if (null != co_obj)
		{
			return co_obj[0];
		}
		// いないとき
		return null;
	}
	#endregion 関数
}

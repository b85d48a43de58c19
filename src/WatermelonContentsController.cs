/*
 * Runs the watermelon mini game as a state machine. Start opens the watermelon UI, reads practice
 * mode and passes the speed settings to the player. It then builds the countdown, play, result and
 * result-UI states, registers them by enum and begins the countdown. Update and the subscribed
 * input callbacks forward to whichever state is current. ChangeState, which is handed to the
 * states, ends the current state before beginning the next one. Start also aims the camera, wires
 * render textures and shadow data into the effect controllers, and deactivates the time bomb.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watermelonコンテンツ管理クラス
/// </summary>
public class WatermelonContentsController : MonoBehaviour
{
	#region フィールド
	/// <summary>
	/// Inspector values override these field initializers, so the Define constants are only
	/// starting values.
	/// </summary>
	[SerializeField, Tooltip("制限時間(sec)")]
	private float		mPlayTime				= Define.Watermelon.PLAY_TIME;
	[SerializeField]
	private WatermelonPlayerController mWatermelonPlayerController;
	[SerializeField, Tooltip("プレイヤーの移動速度(普段の移動速度×ここに入力された数字 の速さになる)")]
	private float mPlayerMoveSpeed												= Define.Character.Player.WALK_SPEED;
	// コンボの制限時間
	[SerializeField]
	private float mComboTimeLimit = 5f;
	// 速度上昇率
	[SerializeField]
	private float mSpeedUpRate = 1.5f;
	[SerializeField]
	private TreasureCameraController mCameraController;
	[SerializeField]
	private SetupRenderingController mSetupRenderingController;
	[SerializeField]
	private OutlinePostEffectController mOutlinePstEffectController;
	[SerializeField]
	private TopPostEffectController mTopPostEffectController;
	[SerializeField]
	private ColorToneController mColorToneController;
	[SerializeField]
	private ShadowPropertyController mShadowPropertyController;
	[SerializeField]
	private GameObject mCameraCenter;
	[SerializeField]
	private WatermelonGroupController mWatermelonGroupController;
	[SerializeField]
	private WatermelonTimeBombController mWatermelonTimeBombController;
	/// <summary>
	/// Handed to the result state after it is built. There is no default, so the value is 0 unless
	/// set in the inspector.
	/// </summary>
	[SerializeField, Tooltip("喜びモーションをするスコア")]
	int mGoodScore;

	// 状態を保持するモデル
	IMiniGameState mCurrentState = null;
	// UIコントローラー
	private WatermelonUIController mWatermelonUIController;
	// チュートリアルか
	bool mIsTutorial;
	// 状態格納ディクショナリ
	Dictionary<Define.Watermelon.StateEnum, IMiniGameState> mState = new Dictionary<Define.Watermelon.StateEnum, IMiniGameState>();
	#endregion フィールド

	#region 関数
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// UIコントローラを取得
		mWatermelonUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.WatermelonUI) as WatermelonUIController;
		// ゲームモードの判定
		mIsTutorial = SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode;

		// Must be set before the states are built and the countdown begins.
		mWatermelonPlayerController.Speed = mPlayerMoveSpeed;
		mWatermelonPlayerController.UpRate = mSpeedUpRate;
		// 状態登録
		WatermelonCountDownState countdown_state = new WatermelonCountDownState(mWatermelonUIController, mWatermelonGroupController, ChangeState, mPlayTime, mIsTutorial);
		// This single play state instance is passed to both result states.
		WatermelonPlayState play_state = new WatermelonPlayState(mWatermelonPlayerController, mWatermelonGroupController, mWatermelonUIController, mWatermelonTimeBombController, ChangeState, mCameraCenter, mPlayTime, mIsTutorial, mComboTimeLimit);
		WatermelonResultState result_state = new WatermelonResultState(mWatermelonUIController, ChangeState, play_state, mWatermelonPlayerController, mIsTutorial);
		WatermelonResultUIState result_ui_state = new WatermelonResultUIState(play_state);
		// Set before any state begins, because the countdown begins only after registration below.
		result_state.GoodScore = mGoodScore;
		// ディクショナリに登録
		mState.Add(Define.Watermelon.StateEnum.CountDown, countdown_state);
		mState.Add(Define.Watermelon.StateEnum.Play, play_state);
		mState.Add(Define.Watermelon.StateEnum.Result, result_state);
		// Dictionary.Add throws if a key is added twice. ChangeState looks up every later state in
		// this dictionary.
		mState.Add(Define.Watermelon.StateEnum.ResultUI, result_ui_state);
		// 初期化
		mCurrentState = SystemUtility.GetValue(mState, Define.Watermelon.StateEnum.CountDown, null);
		// 開始処理
		mCurrentState.BeginCallback();
		// 入力受付登録
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
		// Subscribed after the countdown has begun, so the first forwarded input reaches the
		// countdown state.
		SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;
		SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;

		// カメラの初期化
		mCameraController.SetLookAtPos(mCameraCenter.transform.position);

		// レンダーテクスチャを取得
		mOutlinePstEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
		// The outline and top post effects take their render textures from the same rendering
		// setup delegate.
		mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);

		// 影のテクスチャを取得
		mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
		// The shadow texture and the shadow camera's view-projection matrix both come from the
		// rendering setup before UpdateTargets registers the targets.
		mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
		// 稼働対象の登録
		mShadowPropertyController.UpdateTargets();
		// 時限爆弾を無効化
		SystemUtility.Deactivate(mWatermelonTimeBombController);
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// 状態の更新
		mCurrentState.Update();
	}
	/// <summary>
	/// 状態変更処理
	/// </summary>
	/// <param name="next_state">次に変更する状態</param>
	private void ChangeState(Define.Watermelon.StateEnum next_state)
	{
		// 変更前の状態の終了処理
		mCurrentState.EndCallback();
		// 状態変更
		mCurrentState = SystemUtility.GetValue(mState, next_state, null);
		// 変更後の状態の開始処理
		mCurrentState.BeginCallback();
	}

	/// <summary>
	/// ボタン押下時処理
	/// </summary>
	/// <param name="buttons">押下されていたボタンのコード</param>
	private void InputButtonDownCallback(InputButtonModel buttons)
	{
		// コールバック実行
		mCurrentState.InputButtonDownCallback(buttons);
	}

	/// <summary>
	/// ボタン解放時処理
	/// </summary>
	/// <param name="buttons">解放されたボタンのコード</param>
	private void InputButtonUpCallback(InputButtonModel buttons)
	{
		// コールバック実行
		mCurrentState.InputButtonUpCallback(buttons);
	}

	/// <summary>
	/// アナログスティック入力時処理
	/// </summary>
	/// <param name="state">スティック状態</param>
	private void InputAnalogStickLCallback(Vector2 state)
	{
		// コールバック実行
		mCurrentState.InputAnalogStickLCallback(state);
	}
	
	/// <summary>
	/// 入力を何も受け付けていないときに呼ばれるコールバック
	/// </summary>
	private void InputAnalogStickLReleaseCallback()
	{
		// コールバック実行
		mCurrentState.InputAnalogStickLReleaseCallback();
	}
	#endregion 関数
}

/*
 * Drives the shooting mini game as a state machine over five IMiniGameState objects. Start builds
 * the states, which share the same targets, UI and player controllers and take ChangeState as
 * their callback. It stores them by state enum, begins the CountDown state, and only then routes
 * input events to the current state. Update and each input handler forward to whichever state is
 * current, and ChangeState ends the current state before beginning the next. Start also points the
 * camera at the centre object and gives the rendering controller's texture and matrix getters to
 * the post-effect and shadow controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShootingContentsController : MonoBehaviour {

	[SerializeField] private ShootingTargetController[] mShootingTargetControllers;
	[SerializeField] private TreasureCameraController mCameraController;
	[SerializeField] private SetupRenderingController mSetupRenderingController;
	[SerializeField] private OutlinePostEffectController mOutlinePostEffectController;
	[SerializeField] private TopPostEffectController mTopPostEffectController;
  [SerializeField] private ColorToneController mColorToneController;
	[SerializeField] private ShadowPropertyController mShadowPropertyController;
	[SerializeField] private GameObject mMapObject;
	[SerializeField] private GameObject mCameraCenterObject;
	[SerializeField] private ShootingPlayerController mPlayerController;
	[SerializeField] private bool mIsTutorial = false;
	[SerializeField,Tooltip("喜びモーションが再生されるスコア")] private int mGoodScore = 100;

	private Dictionary<Define.Shooting.StateEnum, IMiniGameState> mState = new Dictionary<Define.Shooting.StateEnum, IMiniGameState>();
	private IMiniGameState mCurrentState;
	private ShootingUIController mShootingUIConroller;

	private void Start() {

		mShootingUIConroller = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ShootingUI) as ShootingUIController;

        // The user's practice-mode setting replaces the serialized value, and it is read before
        // the states are built because they receive it in their constructors.
        mIsTutorial = SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode;

		// 状態ごとのコントロールを作成
		var countdownState = new ShootingCountDownState(mShootingTargetControllers, mShootingUIConroller, mPlayerController, ChangeState, mIsTutorial);
		var playState = new ShootingPlayState(mShootingTargetControllers, mShootingUIConroller, mPlayerController, ChangeState, mIsTutorial);
		var bonusState = new ShootingBonusState(mShootingTargetControllers, mShootingUIConroller, mPlayerController, ChangeState);
		var resultState = new ShootingResultState(ChangeState, mShootingUIConroller, mPlayerController, mIsTutorial);
		var resultUIState = new ShootingResultUIState(mShootingUIConroller);

		// Set before any state begins, so the result state already has its threshold.
		resultState.GoodScore = mGoodScore;

		// 状態をDictionaryに登録
		mState.Add(Define.Shooting.StateEnum.CountDown, countdownState);
		// Dictionary.Add throws on a repeated key, so each state enum can be registered only once.
		mState.Add(Define.Shooting.StateEnum.Play, playState);
		mState.Add(Define.Shooting.StateEnum.Bonus, bonusState);
		mState.Add(Define.Shooting.StateEnum.Result, resultState);
		mState.Add(Define.Shooting.StateEnum.ResultUI, resultUIState);

		// 現在の状態を記憶
		mCurrentState = SystemUtility.GetValue(mState, Define.Shooting.StateEnum.CountDown);
		// CountDown begins before input is subscribed, so no input reaches it ahead of its
		// BeginCallback.
		mCurrentState.BeginCallback();

		// Inputイベントのセグメント
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;
		SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;
		SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;

		// カメラの準備
		mCameraController.SetLookAtPos(mCameraCenterObject.transform.localPosition);

    // PostEffectの準備
    mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
    mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);

    // 影用Delegateの設定
    mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
    mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
    mShadowPropertyController.UpdateTargets();
  }

	private void Update() {
		mCurrentState.Update();
	}

	private void ChangeState(Define.Shooting.StateEnum next_state) {
		mCurrentState.EndCallback();
		// A state that calls ChangeState from its own Update, as the bonus state does on timeout,
		// has its EndCallback run within that same call.
		mCurrentState = SystemUtility.GetValue(mState, next_state);
		mCurrentState.BeginCallback();
	}

	/// <summary>
	/// The handlers read mCurrentState each time an event fires, so they follow state changes
	/// without being subscribed again.
	/// </summary>
	private void InputButtonDownCallback(InputButtonModel buttons) {
		mCurrentState.InputButtonDownCallback(buttons);
	}

	private void InputButtonUpCallback(InputButtonModel buttons) {
		mCurrentState.InputButtonUpCallback(buttons);
	}

	private void InputAnalogStickLCallback(Vector2 state) {
		mCurrentState.InputAnalogStickLCallback(state);
	}

	private void InputAnalogStickLReleaseCallback() {
		mCurrentState.InputAnalogStickLReleaseCallback();
	}
}

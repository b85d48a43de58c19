/*
 * Runs one bug race scene. Start opens the race UI and reads the practice flag. It then builds
 * four game states that share the ChangeState callback, and sets up the player, three enemies,
 * camera, background and render delegates before it begins the countdown state. After that, Update
 * and the input manager's button events go straight to whichever state is current. States move the
 * race on by calling ChangeState, which ends the old state before it begins the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BugRaceContentsController : MonoBehaviour {

	private IMiniGameState mCurrentState;
	/// <summary>
	/// Holds one instance per state enum. It is filled once in Start, and ChangeState looks the
	/// next state up here.
	/// </summary>
	private Dictionary<Define.BugRace.StateEnum, IMiniGameState> mState = new Dictionary<Define.BugRace.StateEnum, IMiniGameState>();

	[SerializeField]
	private BugRacePlayerController mBugRacePlayerController;

	[SerializeField]
	private BugRaceEnemyController[] mBugRaceEnemyControllers;

	[SerializeField]
	private TreasureCameraController mCameraController;

	[SerializeField]
	private SetupRenderingController mSetupRenderingController;

	[SerializeField]
	private OutlinePostEffectController mOutlinePostEffectController;

	[SerializeField]
	private ColorToneController mColorToneController;
	
	[SerializeField]
	private ShadowPropertyController mShadowPropertyController;

	[SerializeField]
	private TopPostEffectController mTopPostEffectController;

	[SerializeField]
	private Transform mGoalTransform;

	[SerializeField]
	private BugRaceBGController mBGController;

	private BugRaceUIController mBugRaceUIContrller;

	/// <summary>
	/// Each enemy indexes this array by its own difficulty enum cast to int. The array therefore
	/// needs an entry for every difficulty value the enemies use.
	/// </summary>
	[SerializeField]
	[TooltipAttribute("上から弱中強")]
	private EnemyAIParameterDesc[] mEnemyAIParametaers;

	private bool mIsTutorial;

	[System.Serializable]
	public struct EnemyAIParameterDesc
	{
		public float mInputCommandTime;
		public int mCommandMissProbability;
		public float mMissStayTime;
	}

	// Use this for initialization
	void Start () {

		// UIの生成
		mBugRaceUIContrller = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.BugRaceUI) as BugRaceUIController;

		// チュートリアルフラグ
		mIsTutorial = SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode;

		// ステートの生成
		mState.Clear();
		BugRaceCountDownState count_down_state = new BugRaceCountDownState(ChangeState, mBugRaceUIContrller);
		BugRacePlayState play_state = new BugRacePlayState(mBugRacePlayerController, mBugRaceEnemyControllers, mBugRaceUIContrller, ChangeState);
		BugRaceResultState result_state = new BugRaceResultState(mBugRacePlayerController, mBugRaceEnemyControllers, mBugRaceUIContrller, ChangeState, mIsTutorial);
		// The result UI state is handed the same play state instance that is registered under
		// Play, rather than a state-change callback.
		BugRaceResultUIState result_ui_state = new BugRaceResultUIState(mBugRacePlayerController, play_state, mBugRaceEnemyControllers);
		mState.Add(Define.BugRace.StateEnum.CountDown, count_down_state);
		mState.Add(Define.BugRace.StateEnum.Play, play_state);
		mState.Add(Define.BugRace.StateEnum.Result, result_state);
		mState.Add(Define.BugRace.StateEnum.ResultUI, result_ui_state);

		// 動物の設定データ設定
		int id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalExhibitId;
		// An exhibit id of -1 is replaced by a fixed fallback id before the player is set up.
		if (id == -1)
		{
			id = 132;
		}
		mCameraController.SetLookAtPos(transform.localPosition - Define.BugRace.CAMERA_OFFSET);
		mBugRacePlayerController.Initialize(id, mBugRaceUIContrller, mCameraController, mGoalTransform, mIsTutorial);

		// 敵の設定
		mBugRaceEnemyControllers[0].Initialize(Define.BugRace.RANTI_BUGRACE_PATTERN_ID, mEnemyAIParametaers, mBugRaceUIContrller, mIsTutorial);
		// Enemy slots 0, 1 and 2 each get a fixed pattern id, so the serialized enemy array needs
		// at least three controllers.
		mBugRaceEnemyControllers[1].Initialize(Define.BugRace.GYAIAN_BUGRACE_PATTERN_ID, mEnemyAIParametaers, mBugRaceUIContrller, mIsTutorial);
		mBugRaceEnemyControllers[2].Initialize(Define.BugRace.KEN_BUGRACE_PATTERN_ID, mEnemyAIParametaers, mBugRaceUIContrller, mIsTutorial);

		// BGの設定
		mBGController.Initialize(mIsTutorial);

		// チュートリアル時はいくつかUIを消す
		if (mIsTutorial == true)
		{
			// 順位
			mBugRaceUIContrller.HideRanking();
		}

		// インプットの生成
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
		// Button events reach the game only through the forwarding methods at the end of this
		// class.
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;

		// 乱数の生成のseedを変更
		Random.InitState((int)Time.realtimeSinceStartup);

		// リソース生成
		mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
		// The post effects and shadow properties receive getter delegates from the rendering
		// setup, not the textures or the light matrix themselves.
		mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
		mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
		mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
		mShadowPropertyController.UpdateTargets();

		// 初期ステートを開始する
		mCurrentState = SystemUtility.GetValue(mState, Define.BugRace.StateEnum.CountDown);
		// The countdown state begins last, after every controller it may touch has been
		// initialized.
		mCurrentState.BeginCallback();

	}
	// Update is called once per frame
	void Update () {
		// Each frame is handed to the active state. mCurrentState is first set at the end of
		// Start.
		mCurrentState.Update();
	}

	// ステートを変更する
	// 引数：遷移したいステートを指定する
	private void ChangeState(Define.BugRace.StateEnum state)
	{
		// The outgoing state's EndCallback runs before the lookup. Its cleanup, such as the
		// countdown reopening all UI, therefore happens before the next state's BeginCallback.
		mCurrentState.EndCallback();
		mCurrentState = SystemUtility.GetValue(mState, state);
		mCurrentState.BeginCallback();
	}

	// ボタンインプット
	private void InputButtonDownCallback(InputButtonModel buttons)
	{
		// Both button callbacks pass the input to whichever state is current when the event fires.
		mCurrentState.InputButtonDownCallback(buttons);
	}
	private void InputButtonUpCallback(InputButtonModel buttons)
	{
		mCurrentState.InputButtonUpCallback(buttons);
	}
}

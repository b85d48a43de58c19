/*
 * Runs the treasure-dig mini game. Start sets up the player, dog, camera and BG controllers,
 * builds one IMiniGameState for each Define.Treasure.StateEnum value and begins in CountDown.
 * States switch through ChangeStateCallback. Update drives the current state each frame and counts
 * down the play time while the state is flagged in COUNT_TIME_STATE. InputManager events are
 * forwarded to whichever state is current, and chips add their points through AddScoreCallback
 * into Score.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureContentsController : MonoBehaviour
{
    //------------------------------------------------------------
    // Serialize Field
    //------------------------------------------------------------
    [SerializeField]
    private TreasureCameraController mCameraController;
    [SerializeField]
    private SetupRenderingController mSetupRenderingController;
    [SerializeField]
    private OutlinePostEffectController mOutlinePostEffectController;
    [SerializeField]
    private TopPostEffectController mTopPostEffectController;
    [SerializeField]
    private ColorToneController mColorToneController;
    [SerializeField]
    private ShadowPropertyController mShadowPropertyController;
    [SerializeField]
    private TreasurePlayerController mPlayerController;
    [SerializeField]
    private TreasureDogController mDogController;
    [SerializeField]
    private TreasureBGController mBGController;

    //-------------------------------
    // ゲームのパラメータ
    //-------------------------------
    [SerializeField]
    [Tooltip("親密度低い状態の探索範囲")]
    private int mIntimacyMaximumRadius = 3;// 親密度が低い場合の探索
    [SerializeField]
    [Tooltip("親密度普通状態の探索範囲")]
    private int mIntimacyMidiumRadius = 3;// 親密度が中の場合の探索
    [SerializeField]
    [Tooltip("犬笛の回数による最大探索範囲")]
    private int mMaximunRadius = 3;
    [SerializeField]
    [Tooltip("最小探索範囲(共通)")]
    private int mMinimumRadius = 1;
    [SerializeField]
    [Tooltip("親密度低い判定の値")]
    private int mIntimacyLow = 5;
    [SerializeField]
    [Tooltip("親密度普通判定の値 これ以上は高い判定になる")]
    private int mIntimacyMid = 10;
    [SerializeField]
    [Tooltip("喜びモーションが再生されるスコア")]
    private int mGoodScore = 2000;
    [SerializeField]
    [Tooltip("制限時間")]
    private float mPlayTime = Define.Treasure.PLAY_TIME;

    //------------------------------------------------------------
    // Field
    //------------------------------------------------------------
    private Define.Treasure.StateEnum mCurrentStateEnum;
    private Dictionary<Define.Treasure.StateEnum, IMiniGameState> mState = new Dictionary<Define.Treasure.StateEnum, IMiniGameState>();
    private IMiniGameState mCurrentState;
    private TreasureUIController mUIController;
    private float mDeltaTime;
    private int mScore;
    private bool mIsTutorial;

    //------------------------------------------------------------
    // Property
    //------------------------------------------------------------
    public int Score { get { return mScore; } }

    //------------------------------------------------------------
    // Method
    //------------------------------------------------------------
    private void Start()
    {
        //-------------------------------
        // ミニゲーム用の服に変更
        //-------------------------------
        SingletonMonoBehaviour<UserManager>.Instance.User.ChangeMiniGameInventory();

        // UI生成
        mUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TreasureUI) as TreasureUIController;

        // Practice mode is read once here; it selects a shorter timer and is passed to the result
        // state. The dog setup below must come before the BG setup, because BG keeps the dog's
        // AnimalModel to choose its search radii.
        mIsTutorial = SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode;

        // 操作キャラクターの初期化
        mPlayerController.Initialize();

        // カメラ
        mCameraController.SetLookAtPos(mPlayerController.LocalPosition);

        // Dog初期化
        mDogController.Initialize(mUIController);

        // BG初期化
        mBGController.Initialize(
            AddScoreCallback, mDogController.AnimalModel, mIntimacyMaximumRadius,
            mMaximunRadius, mMinimumRadius, mIntimacyLow, mIntimacyMid, mIntimacyMidiumRadius);

        //-------------------------------
        // ステート設定
        //-------------------------------
        TreasureCountDownState count_down = new TreasureCountDownState(
            ChangeStateCallback, mUIController, mCameraController, mPlayerController, mPlayTime);
        TreasureIntervalState interval = new TreasureIntervalState(
            ChangeStateCallback, mUIController, mBGController, mPlayerController, mDogController, mCameraController);
        TreasureResultState result = new TreasureResultState(
            ChangeStateCallback, mUIController, mPlayerController, this, mIsTutorial, mGoodScore);
        TreasureDigState dig = new TreasureDigState(
            ChangeStateCallback, mPlayerController, mBGController, mUIController);
        TreasureWhistleState whistle = new TreasureWhistleState(
            ChangeStateCallback, mPlayerController, mDogController, mBGController, mUIController);
        TreasureShowState show = new TreasureShowState(
            ChangeStateCallback, mPlayerController, mCameraController, mUIController, mDogController);
        // Play receives dig.SetColidedObjectCallback, through which the chip reported during play
        // reaches the Dig state, so dig is built before play.
        TreasurePlayState play = new TreasurePlayState(
            ChangeStateCallback, dig.SetColidedObjectCallback, mUIController, mCameraController, mPlayerController, mDogController);
        TreasureResultUIState result_ui = new TreasureResultUIState(this);
        // Each enum value must appear only once, since Dictionary.Add throws on a duplicate key.
        mState.Add(Define.Treasure.StateEnum.CountDown, count_down);
        mState.Add(Define.Treasure.StateEnum.Play, play);
        mState.Add(Define.Treasure.StateEnum.Interval, interval);
        mState.Add(Define.Treasure.StateEnum.Result, result);
        mState.Add(Define.Treasure.StateEnum.Dig, dig);
        mState.Add(Define.Treasure.StateEnum.Whistle, whistle);
        mState.Add(Define.Treasure.StateEnum.Show, show);
        mState.Add(Define.Treasure.StateEnum.ResultUI, result_ui);

        // CountDown begins at once; mCurrentStateEnum is assigned only in ChangeStateCallback.
        mCurrentState = SystemUtility.GetValue(mState, Define.Treasure.StateEnum.CountDown, null);
        mCurrentState.BeginCallback();

        //-------------------------------
        // InputManagementのコールバック設定
        //-------------------------------
        SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
        // The handlers are attached once here, and each forwards to mCurrentState, so input
        // reaches only the active state.
        SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;

        // 制限時間
        if (mIsTutorial)
        {
            // mDeltaTime holds the remaining time, which Update counts down.
            mDeltaTime = Define.MiniGameCommon.TUTORIAL_PLAY_TIME;
        }
        else
        {
            mDeltaTime = mPlayTime;
        }
        mScore = 0;

        // Timeを初期化してRandomクラスの乱数の規則性を崩す
        Random.InitState((int)Time.realtimeSinceStartup);

        //-------------------------------
        // 描画パスの設定
        //-------------------------------
        mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
        // The post effects and the shadow controller fetch render textures and the light matrix
        // from the setup controller through these delegates.
        mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
        mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
        mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
        mShadowPropertyController.UpdateTargets();
    }

    private void Update()
    {
        // The state updates before the timer is checked.
        mCurrentState.Update();

        // 制限時間のあるステート
        if (((int)mCurrentStateEnum & Define.Treasure.COUNT_TIME_STATE) != 0)
        {
            // Casting to int and applying a bitwise AND treats StateEnum values as flags; only
            // states whose bit is in COUNT_TIME_STATE use up time.
            mDeltaTime -= Time.deltaTime;
            mUIController.UpdateTimer(mDeltaTime);

            if (mDeltaTime <= 0)
            {
                // When time runs out, Result is forced regardless of the current state's own flow.
                ChangeStateCallback(Define.Treasure.StateEnum.Result);
            }
        }

    }


    private void ChangeStateCallback(Define.Treasure.StateEnum next_state)
    {
        // After time runs out only Result and ResultUI are accepted, so a state that finishes
        // late, such as a dig animation ending, cannot send the game back to Play.
        if (mDeltaTime <= 0 && next_state != Define.Treasure.StateEnum.Result && next_state != Define.Treasure.StateEnum.ResultUI) // 結果に移行するのでこれ以上処理しない
            return;

        // EndCallback on the outgoing state runs before BeginCallback on the incoming one.
        mCurrentState.EndCallback();
        mCurrentState = SystemUtility.GetValue(mState, next_state, null);
        mCurrentState.BeginCallback();

        mCurrentStateEnum = next_state;
    }

    private void InputButtonDownCallback(InputButtonModel buttons)
    {
        mCurrentState.InputButtonDownCallback(buttons);
    }

    private void InputButtonUpCallback(InputButtonModel buttons)
    {
        mCurrentState.InputButtonUpCallback(buttons);
    }

    private void InputAnalogStickLCallback(Vector2 state)
    {
        mCurrentState.InputAnalogStickLCallback(state);
    }

    private void InputAnalogStickLReleaseCallback()
    {
        mCurrentState.InputAnalogStickLReleaseCallback();
    }

    private void AddScoreCallback(int score)
    {
        // Each chip's DigExecute calls this with its item's score, and the running total is sent
        // to the UI at once.
        mScore += score;
        mUIController.UpdateScore(mScore);
    }
}

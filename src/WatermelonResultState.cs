/*
 * Result phase of the watermelon minigame. On entry it ends the minigame UI, plays a sound and
 * makes the player react happily or negatively, depending on whether the final score reaches
 * GoodScore. After END_STAY_TIME, a normal game asks for the ResultUI state. A tutorial instead
 * re-enables input, leaves practice mode and reloads the watermelon scene. Input callbacks do
 * nothing here.
 */
using UnityEngine;

///
/// 結果状態
///
public class WatermelonResultState : IMiniGameState
{
    /// 終了状態変更コールバック
    private System.Action<Define.Watermelon.StateEnum> mChangeStateCallback;

    /// UI関係コントローラー
    private WatermelonUIController mWatermelonUIPartController;

    /// <summary>
    /// Read only for its final Score.
    /// </summary>
    private WatermelonPlayState mPlayState;
    
    /// 経過時間
    private float mDeltaTime;

    /// フェードが始まっているか
    private bool mIsFadeStart;

    /// 良い結果とするスコア
    private int mGoodScore;

    private WatermelonPlayerController mPlayerController;

    /// チュートリアルか
    private bool mIsTutorial;

    /// <summary>
    /// GoodScore is not set here and stays 0 until assigned, so until then any non-negative score
    /// counts as good.
    /// </summary>
    public WatermelonResultState(
        WatermelonUIController ui_controller,
        System.Action<Define.Watermelon.StateEnum> callback,
        WatermelonPlayState play,
        WatermelonPlayerController player,
        bool is_tutorial)
    {
        mWatermelonUIPartController = ui_controller;
        mChangeStateCallback = callback;
        mPlayState = play;
        mPlayerController = player;
        mIsTutorial = is_tutorial;
    }

    /// 良い結果とするスコアの設定/取得.
    public int GoodScore
    {
        get { return mGoodScore; }
        set { mGoodScore = value; }
    }

    ///
    /// 開始時の処理
    ///
    public void BeginCallback()
    {
        mDeltaTime = 0.0f;
        mWatermelonUIPartController.EndMiniGame();

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
            9000200);


        mPlayerController.UnitController.ClearEvent();
        // A score equal to GoodScore counts as good.
        if (mPlayState.Score >= mGoodScore)
        {
            mPlayerController.PlayAction(Define.Action.Id.Happy);
        }
        else
        {
            mPlayerController.PlayAction(Define.Action.Id.Negative);
        }
        mWatermelonUIPartController.ResultStateButtonGrid();
    }

    ///
    /// 更新時の処理
    ///
    public void Update()
    {
        mDeltaTime += UnityEngine.Time.deltaTime;

        // リザルトUI開始
        if(!mIsFadeStart && mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && !mIsTutorial)
        {
            mChangeStateCallback(Define.Watermelon.StateEnum.ResultUI);
        }
        // チュートリアル終了後はスイカ割りに戻る
        else if(!mIsFadeStart && mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && mIsTutorial)
        {
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
            // Setting the flag keeps the scene change from being started again on later Updates.
            mIsFadeStart = true;
            SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode = false;
            SingletonMonoBehaviour<SceneManager>.Instance.GoToWatermelon();
        }
    }

    ///
    /// 終了時の処理
    ///
    public void EndCallback()
    {
    }

    ///
    /// ボタンが押された際のコールバック処理
    ///
    public void InputButtonDownCallback(InputButtonModel butons)
    {
    }

    ///
    /// ボタンが離された際のコールバック処理
    ///
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    ///
    /// 左アナログスティックの入力
    ///
    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    ///
    /// 左アナログスティックの入力がなくなった際の処理
    ///
    public void InputAnalogStickLReleaseCallback()
    {
    }
}

/*
 * Counts down from COUNT_DOWN_MAX, one step per second of frame time, then asks the owner through
 * the state-change callback to switch to Play. On entry it shows the full play time on the timer
 * (the tutorial length or the normal length), puts the player in idle and starts looping
 * background music. Two separate accumulators run side by side: one drives the count, and the
 * other paces a tick sound that changes to a different one-shot sound when the count reaches 1.
 * Every input callback is empty, so input has no effect during the countdown.
 */
using UnityEngine;

/// <summary>
/// 射的カウントダウンState
/// </summary>
public class ShootingCountDownState : IMiniGameState
{
    #region Private
    /// <summary>
    /// 射的UI管理クラス
    /// </summary>
    private ShootingUIController mShootingUIController;
    /// <summary>
    /// ステートチェンジコールバック
    /// </summary>
    private System.Action<Define.Shooting.StateEnum> mChangeStateCallback;
    /// <summary>
    /// プレイヤー管理クラス
    /// </summary>
    private ShootingPlayerController mPlayerController;
    /// <summary>
    /// 経過時間
    /// </summary>
    private float mDeltaTime;
    /// <summary>
    /// 経過時間
    /// </summary>
    private float mSEDeltaTime;
    /// <summary>
    /// カウント
    /// </summary>
    private int mCountTime;
    /// <summary>
    /// チュートリアルフラグ
    /// </summary>
    private bool mIsTutorial;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ShootingCountDownState(
        ShootingTargetController[] controllers,
        ShootingUIController ui_controller,
        ShootingPlayerController player_controller,
        System.Action<Define.Shooting.StateEnum> callback,
        bool is_tutorial)
    {
        mShootingUIController = ui_controller;
        mPlayerController = player_controller;
        mChangeStateCallback = callback;
        mIsTutorial = is_tutorial;
    }

    /// <summary>
    /// ステート開始
    /// </summary>
    public void BeginCallback()
    {
        mDeltaTime = 0f;
        // Starting the sound accumulator at 1 makes the first Update already pass the >= 1 test,
        // so the first tick sounds on the first frame rather than one second later.
        mSEDeltaTime = 1f;
        if (mIsTutorial)
        {
            //残り時間表示
            mShootingUIController.UpdateTimer(Define.MiniGameCommon.TUTORIAL_PLAY_TIME);
        }
        else
        {
            //残り時間表示
            mShootingUIController.UpdateTimer(Define.Shooting.PLAY_TIME);
        }
        mCountTime = Define.MiniGameCommon.COUNT_DOWN_MAX;
        mPlayerController.UpdateAnimation(Define.Action.Id.Idle, Define.Action.Id.None);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(5000000, 1f, true, null);
    }

    /// <summary>
    /// 継続処理
    /// </summary>
    public void Update()
    {
        mDeltaTime += Time.deltaTime;
        mSEDeltaTime += Time.deltaTime;
        // The accumulator resets to 0 instead of subtracting 1, so the leftover part of a frame is
        // dropped and each step lasts at least one second. For example, with a count of 3 the
        // value goes 3, 2, 1, 0 over about three seconds, and Play is requested at 0.
        if (mDeltaTime >= 1f)
        {
            mDeltaTime = 0f;
            mCountTime--;
            if (mCountTime == 0)
            {
                mChangeStateCallback(Define.Shooting.StateEnum.Play);
            }
        }

        // This test runs after the decrement in the same frame. A count of 2 or more plays the
        // regular tick, a count of exactly 1 plays the other sound, and at 0 neither branch
        // matches, so the transition frame is silent.
        if (mSEDeltaTime >= 1f && mCountTime >= 2)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000000);
            mSEDeltaTime = 0f;
        }
        else if (mSEDeltaTime >= 1f && mCountTime == 1)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000100);
            mSEDeltaTime = 0f;
        }
    }

    /// <summary>
    /// ステート終了
    /// </summary>
    public void EndCallback()
    {
    }

    /// <summary>
    /// 入力イベント取得(ButtonDown)
    /// </summary>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力イベント取得(ButtonUp)
    /// </summary>
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }
    /// <summary>
    /// 入力イベント取得(アナログスティックTrigger)
    /// </summary>
    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    /// <summary>
    ///入力イベント取得 
    /// </summary>
    public void InputAnalogStickLReleaseCallback()
    {
    }
}

/*
 * Runs the countdown before play. On entry it resets its timers, shows the full play time or the
 * tutorial time, hides the combo, hides every melon and starts the music. Update lowers the count
 * once per second and asks for the Play state when the count reaches zero. It plays one tick sound
 * per second while the count is two or more and a different sound at one. The state ignores all
 * input.
 */
using UnityEngine;
using System;

/// <summary>
/// 開始2秒前状態
/// </summary>
public class WatermelonCountDownState : IMiniGameState {
    /// <summary>
    /// UIコントローラ
    /// </summary>
    WatermelonUIController mWatermelonUIController;
    /// <summary>
    /// グループコントローラ
    /// </summary>
    WatermelonGroupController mWatermelonGroupController;
    /// <summary>
    /// ステート変更時のコールバック
    /// </summary>
    Action<Define.Watermelon.StateEnum> mChangeStateCallback;
    /// <summary>
    /// カウントダウン用のタイマー
    /// </summary>
    float mDeltaTime;
    /// <summary>
    /// 効果音用のタイマー
    /// </summary>
    float mSEDeltaTime;
    /// <summary>
    /// カウントダウンの数値
    /// </summary>
    int mCountTime;
    /// <summary>
    /// 初期時間
    /// </summary>
    float mInitTime;
    /// <summary>
    /// チュートリアルかどうか
    /// </summary>
    bool mIsTutorial;

    public WatermelonCountDownState(WatermelonUIController ui_countroller,WatermelonGroupController group_controller, Action<Define.Watermelon.StateEnum> callback, float play_time, bool is_tutorial ) {
        mWatermelonUIController = ui_countroller;
        mWatermelonGroupController = group_controller;
        mChangeStateCallback = callback;
        mInitTime = play_time;
        mIsTutorial = is_tutorial;
    }

    /// <summary>
    /// ステートが開始した時に呼ばれる
    /// </summary>
    public void BeginCallback() {
        mDeltaTime = 0f;
        // Starting at 1 makes the first tick play on the first Update instead of a second later.
        mSEDeltaTime = 1f;
        mCountTime = Define.MiniGameCommon.COUNT_DOWN_MAX;
        if( mIsTutorial ) {
            mWatermelonUIController.UpdateTimer( Define.MiniGameCommon.TUTORIAL_PLAY_TIME );
        } else {
            mWatermelonUIController.UpdateTimer( mInitTime );
        }
        mWatermelonUIController.HideCombo();
        mWatermelonGroupController.AllRemove();
        SoundManager.Instance.PlayBgm( 5000000, 1f );
    }

    /// <summary>
    /// フレーム毎に呼ばれる
    /// </summary>
    public void Update() {
        mDeltaTime += Time.deltaTime;
        mSEDeltaTime += Time.deltaTime;
        // タイマーを進める
        if( mDeltaTime >= 1f ) {
            // Resetting to zero instead of subtracting 1 drops the overshoot, so each count lasts
            // at least one second.
            mDeltaTime = 0f;
            // The count drops before the sound check below, so no sound plays in the frame it
            // reaches zero; with a COUNT_DOWN_MAX of 3, the first sound marks 3 and 2 and the
            // second marks 1.
            mCountTime--;
            if( mCountTime == 0 ) {
                mChangeStateCallback( Define.Watermelon.StateEnum.Play );
            }
        }
        // 効果音の再生
        if(mSEDeltaTime >= 1f && mCountTime >= 2 ) {
            SoundManager.Instance.PlayOneShotSE( 9000000 );
            mSEDeltaTime = 0f;
        }else if(mSEDeltaTime >= 1f && mCountTime == 1 ) {
            SoundManager.Instance.PlayOneShotSE( 9000100 );
            mSEDeltaTime = 0f;
        }
    }

    /// <summary>
    /// ステートが終了した時に呼ばれる
    /// </summary>
    public void EndCallback() {
    }

    /// <summary>
    /// ボタンが押された時に呼ばれる
    /// </summary>
    public void InputButtonDownCallback( InputButtonModel buttons ) {
    }

    /// <summary>
    /// ボタンが離された時に呼ばれる
    /// </summary>
    public void InputButtonUpCallback( InputButtonModel buttons ) {
    }

    /// <summary>
    /// スティックが動いた時に呼ばれる
    /// </summary>
    /// <param name="state">スティックの状態</param>
    public void InputAnalogStickLCallback( Vector2 state ) {
    }

    /// <summary>
    /// スティックが離された時に呼ばれる
    /// </summary>
    public void InputAnalogStickLReleaseCallback() {
    }
}

/*
 * Counts down before play starts, one step per second from Define.MiniGameCommon.COUNT_DOWN_MAX,
 * then requests the Play state. BeginCallback resets the counters, shows the starting time, warps
 * the player to its default position, adds its inventory items to its unit, aims the camera again
 * and starts the music. Input is ignored throughout.
 */
using UnityEngine;

public class TreasureCountDownState : IMiniGameState
{
    private System.Action<Define.Treasure.StateEnum> mChangeStateCallback;
    private TreasureUIController mUIController;
    private TreasureCameraController mCameraController;
    private TreasurePlayerController mPlayerController;
    private float mPlayTime;
    private float mDeltaTime;            // UI経過時間計算
    private float mSEDeltaTime;          // サウンド用経過時間計算
    private int mCountTime;

    public TreasureCountDownState(System.Action<Define.Treasure.StateEnum> callback, TreasureUIController ui_controller, 
        TreasureCameraController camera, TreasurePlayerController player, float play_time)
    {
        mChangeStateCallback = callback;
        mUIController = ui_controller;
        mCameraController = camera;
        mPlayerController = player;
        mPlayTime = play_time;
    }

    public void BeginCallback()
    {
        mDeltaTime = 0;
        // Starting at 1 makes the first tick sound play on the first Update rather than a second
        // later.
        mSEDeltaTime = 1.0f;
        mCountTime = Define.MiniGameCommon.COUNT_DOWN_MAX;

        // UI
        if (SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode)
        {
            mUIController.UpdateTimer(Define.MiniGameCommon.TUTORIAL_PLAY_TIME);
        }
        else
        {
            mUIController.UpdateTimer(mPlayTime);
        }

        // 操作キャラ
        mPlayerController.NavMeshAgentController.Warp(Define.Treasure.PLAYER_DEFAULT_POS, false);
        mPlayerController.AddAllInventoryItemToUnit();

        // カメラ
        mCameraController.SetLookAtPos(mPlayerController.LocalPosition);

        // サウンド
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(5000000, 1, true);
    }

    public void Update()
    {
        // UI測定用経過時間計算
        mDeltaTime += Time.deltaTime;
        mSEDeltaTime += Time.deltaTime;

        // 1秒経過した時点でカウントを進める
        if(mDeltaTime >= 1)
        {
            // Resetting to zero drops any time past one second, so a step can run slightly longer
            // than a second on slow frames.
            mDeltaTime = 0f;
            mCountTime--;

            if(mCountTime == 0)
            {
                mChangeStateCallback(Define.Treasure.StateEnum.Play);
            }
        }

        // 1秒経過した時点でSEを再生
        if(mSEDeltaTime >= 1 && mCountTime >= 2)
        {
            // Counts of 2 or more play one tick sound, and the final count of 1 plays another.
            // Starting from 3, sounds fire at counts 3, 2 and 1, and Play starts when the count
            // reaches 0.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000000);
            mSEDeltaTime = 0;
        }
        else if(mSEDeltaTime >= 1 && mCountTime == 1)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000100);
            mSEDeltaTime = 0;
        }
    }

    public void EndCallback()
    {
    }

    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    public void InputAnalogStickLReleaseCallback()
    {
    }
}

/*
 * Final result screen of the watermelon minigame. On entry it fetches the WatermelonUIController,
 * offers the score to the record model and sets up the result display. It also disables input and
 * plays a sound. After END_STAY_TIME it re-enables input and opens the button grid. A Cancel press
 * fades out the music and, if a carnival with an end event is held, registers the score and queues
 * that event. It then goes to the event scene or the farm.
 */
using UnityEngine;

///
/// 結果UI状態
///
public class WatermelonResultUIState : IMiniGameState
{
    /// UI関係コントローラー
    private WatermelonUIController mUIController;

    private WatermelonPlayState mPlayState;

    /// フェードが始まっているか
    private bool mIsFadeStart;

    /// 経過時間
    private float mDeltaTime;

    public WatermelonResultUIState(
        WatermelonPlayState play)
    {
        mPlayState = play;
    }

    ///
    /// 開始時の処理
    ///
    public void BeginCallback()
    {
        // The as cast yields null if the registered controller is of another type.
        mUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(
            Define.UI.TypeEnum.WatermelonUI) as WatermelonUIController;
        mIsFadeStart = false;
        mDeltaTime = 0.0f;

        int top_order =
            SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TryWatermelonRecord(
                mPlayState.Score);

        // On any result other than -1, that value alone goes to SetupResult with -1 for score and
        // year, and the records are sorted. On -1 the score and the current in-game year are
        // passed instead.
        if(top_order != -1)
        {
            mUIController.SetupResult(top_order, -1, -1);
            SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.CanSortWatermelonScore();
        }
        else
        {
            mUIController.SetupResult(top_order,
                                      mPlayState.Score, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year);
        }

        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
                9000900);
    }

    ///
    /// 更新時の処理
    ///
    public void Update()
    {
        mDeltaTime += UnityEngine.Time.deltaTime;

        // From END_STAY_TIME onward, input is enabled and the grid is opened again on each Update.
        if(mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME)
        {
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
            mUIController.OpenButtonGrid();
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
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        // mIsFadeStart makes the Cancel handling run only once.
        if(buttons.Has(InputButtonModel.Button.Cancel) && !mIsFadeStart)
        {
            mIsFadeStart = true;

            var play_sound_keys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
            for(var i = 0; i < play_sound_keys.Length; ++i)
            {
                // Each playing BGM fades over the same END_STAY_TIME span.
                SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(play_sound_keys[i], Define.MiniGameCommon.END_STAY_TIME);
            }

            // カーニバル用の処理
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null
                && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId != -1)
            {
                // The carnival end event is queued before the IsEventQueuing check below, so this
                // path always leads to the event scene.
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit(-1, this.mPlayState.Score);
                SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(
                    SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId);
            }

            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
            }
            else
            {
                // The player's start position is reset only on the way back to the farm.
                SingletonMonoBehaviour<UserManager>.Instance.User.ResetPlayerInitialPosition();
                SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm();
            }
        }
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

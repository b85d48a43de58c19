using UnityEngine;

/// <summary>
/// Collapse after stamina runs out: time is paused, the fall animation plays, then a fade skips
/// ahead to noon of the next day.
/// </summary>
public class FarmOverworkState : IFarmState
{
    private DailyScheduler mScheduler = null;
    private FarmPlayerController mPlayerController = null;

    private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback = null;

    public FarmOverworkState(
        DailyScheduler scheduler,
        FarmPlayerController player,
        System.Action<Define.Scene.Farm.StateEnum> callback
    )
    {
        mScheduler = scheduler;
        mPlayerController = player;
        mChangeStateCallback = callback;
    }

    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        if (mPlayerController == null)
        {
            // 開始できないので終了する
            if (mChangeStateCallback != null)
            {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }

            return;
        }

        // 時間を止める
        if (mScheduler != null)
        {
            mScheduler.Pause();
        }

        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        // 場合によっては空腹イベントに入る
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.Now == 0)
        {
            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(Define.Event.OVERWORK_EVENT_ID);
        }
        else
        {
            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(Define.Event.OVERWORK_ALL_NIGHT_EVENT_ID);
        }

        // Riding uses a separate fall animation. Both animations continue to the same fade once
        // they finish.
        if (mPlayerController.IsRide == false)
        {
            mPlayerController.PlayAction(
                Define.Action.Id.Fall,
                FinishedActionCallback
            );
        }
        else
        {
            mPlayerController.PlayAction(
                Define.Action.Id.RideFall,
                FinishedActionCallback
            );
        }

        // 報酬のスキップを有効にする
        SingletonMonoBehaviour<EventManager>.Instance.IsRewardEventSkip = true;

        // 実績開放のスキップを有効にする
        SingletonMonoBehaviour<EventManager>.Instance.IsAchievementEventSkip = true;
    }

    public void Update()
    {
    }

    public void LateUpdate()
    {
    }

    public void EndCallback()
    {
    }

    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    public void InputButtonCallback(InputButtonModel buttons)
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

    public void InputAnalogStickRCallback(Vector2 state)
    {
    }

    public void InputAnalogStickRReleaseCallback()
    {
    }

    private void FinishedActionCallback()
    {
        // フェードアウトして時間を進める
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(
            0.5f,
            delegate()
            {
                // スタミナを全快にしておく
                SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.RecoverFully();

                if (mScheduler != null)
                {
                    // 翌日に進める
                    mScheduler.SkipToNextDay();

                    // 昼まで進める
                    mScheduler.Skip(Define.Time.NOON, 0);
                }

                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

                // 再度Farmに戻りイベント確認後に時間は再開する
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
            }
        );
    }
}

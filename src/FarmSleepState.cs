/*
 * Runs the sleep and nap flow after the player uses a bed or other sleep spot. BeginCallback
 * pauses the scheduler and works out whether sleeping and napping are allowed, then the Phase
 * state machine moves step by step. Each phase waits on an animation, fade or UI callback before
 * it changes to the next phase. A full sleep skips to the next day, saves, and runs the
 * season-change callback. A nap skips to the chosen hour. Both paths end in WaitingInput, where
 * time runs until a button press or midnight starts the get-up animation, and End hands control
 * back to the Free farm state.
 */
using System.Collections.Generic;

using UnityEngine;

public class FarmSleepState : IFarmState
{
    /// <summary>
    /// Minute threshold used to round up to the next hour. At or past this minute, the earliest nap
    /// hour moves one hour further, and in the last hour of the day napping is refused.
    /// </summary>
    readonly static public int BORDER_LINE_MINUTES = 30;
    readonly static float SLEEP_FADE_TIME = 0.5f;
    readonly static float BGM_FADE_TIME = 0.5f;
    const string FURNITURE_ANCHOR_NAME = "anchor";

    /// <summary>
    /// Steps of the sleep flow. ChoiceMenu is always entered first; Sleep and Nap both end in
    /// WaitingInput through different routes.
    /// </summary>
    enum Phase
    {
        ChoiceMenu = 0,
        SelectNumDialog,
        Sleep,
        Nap,
        WaitingInput,
        NextDay,
        GetUpFromNap,
        End
    }

    StateMachine<Phase> mStateMachine = new StateMachine<Phase>();
    DailyScheduler mScheduler = null;
    FarmPlayerController mPlayerController = null;
    NpcGroupController mNpcGroupController = null;
    AnimalGroupController mAnimalGroupController = null;
    BugGroupController mBugGroupController = null;
    System.Action<System.Action> mChangeSeasonCallback = null;
    System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback = null;

    /// <summary>
    /// Target hour picked in the nap dialog, or -1 when no nap is in progress.
    /// </summary>
    int mNapedHour = -1;
    bool mCanSleep = false;
    bool mCanNap = false;
    /// <summary>
    /// Player position before being snapped onto the furniture anchor, restored on waking from bed
    /// sleep.
    /// </summary>
    Vector3 mBeforePosition = Vector3.zero;
    FurnitureController mFurnitureController = null;
    NextDayUIController.Argument mNextDayUIArgument = null;

    public FarmSleepState(DailyScheduler scheduler, FarmPlayerController player, NpcGroupController npc, AnimalGroupController animal, BugGroupController bug, System.Action<System.Action> change_season_callback, System.Action<Define.Scene.Farm.StateEnum> callback)
    {
        mScheduler = scheduler;
        mPlayerController = player;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mBugGroupController = bug;
        mChangeSeasonCallback = change_season_callback;
        mChangeStateCallback = callback;

        mStateMachine.Register(Phase.ChoiceMenu, OpenChoicesWindowUI);
        mStateMachine.Register(Phase.SelectNumDialog, OpenSelectNumDialog);
        mStateMachine.Register(Phase.Sleep, Sleep);
        mStateMachine.Register(Phase.Nap, Nap);
        // Only WaitingInput has an exit handler, so the ChangedTimeCallback subscription made on
        // entry is dropped whenever the phase changes, whether by button or by midnight.
        mStateMachine.Register(Phase.WaitingInput, BeginWaitingInput, null, EndWaitingInput);
        mStateMachine.Register(Phase.NextDay, NextDay);
        mStateMachine.Register(Phase.GetUpFromNap, GetUpFromNap);
        mStateMachine.Register(Phase.End, () => { mChangeStateCallback(Define.Scene.Farm.StateEnum.Free); });
    }

    #region IFarmState
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        if (mPlayerController == null)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        mScheduler.Pause();
        mAnimalGroupController.EndAllChasingAnimals();

        // Sleeping is offered only when the pending command is a sleep command. The same flag
        // later chooses the bed animations over the on-the-spot nap animations in Nap and
        // GetUpFromNap.
        mCanSleep = stacked_command as CustomActionSleepCommand != null;
        // Napping is refused during the tutorial, in the day's last hour once the border minute is
        // reached, between midnight and the hour before morning, and while a non-exception
        // carnival with a name is held on the current map.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial() ||
            (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour == Define.Time.MIDNIGHT + Define.Time.MAX_HOURS - 1 &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute >= BORDER_LINE_MINUTES) ||
            TimeUtility.IsHourWithinRange(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour, Define.Time.MIDNIGHT, Define.Time.MORNING - 1) ||
            (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.MapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.NameId != -1 &&
            !Define.Event.IsExceptionEvent(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Id)))
        {
            mCanNap = false;
        }
        else
        {
            mCanNap = true;
        }

        if (collided_obj != null)
        {
            // The cast gives null for objects that are not furniture. PlaySleepAction then leaves
            // the player where they stand.
            mFurnitureController = collided_obj as FurnitureController;
        }

        // Opens the choice window. Everything after this runs from UI and animation callbacks
        // driven through Update.
        mStateMachine.ChangeState(Phase.ChoiceMenu);

        SingletonMonoBehaviour<EventManager>.Instance.IsRewardEventSkip = false;
        SingletonMonoBehaviour<EventManager>.Instance.IsAchievementEventSkip = false;

        FarmTopUIController top_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        if (top_ui != null)
        {
            top_ui.SetEnableLog(false);
        }
    }

    public void Update()
    {
        mStateMachine.Update();
    }

    public void LateUpdate()
    {

    }

    public void EndCallback()
    {
        mScheduler.Resume();

        FarmTopUIController top_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        if (top_ui != null)
        {
            top_ui.SetEnableLog(true);
        }
    }
    #endregion IFarmState

    #region Input button
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (mStateMachine.CurrentState == Phase.WaitingInput)
        {
            mStateMachine.ChangeState(Phase.GetUpFromNap);
        }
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
    #endregion Input button

    #region Phase
    void OpenChoicesWindowUI()
    {
        List<string> text_list = new List<string>();

        if (mCanSleep) text_list.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0000));
        if (mCanNap) text_list.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0002));
        text_list.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0001));

        // Defaults the cursor to the last entry, which is always the option that leads to End.
        ChoicesWindowUIController.Argument argument = new ChoicesWindowUIController.Argument(text_list.ToArray(), SelectedChoiceCallback,
            text_list.Count - 1, Vector2.zero);
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ChoicesWindow, argument);
    }

    /// <summary>
    /// Maps the chosen index back to the list OpenChoicesWindowUI built. With both options shown, 0
    /// is sleep, 1 is nap and 2 is End. With only one of them shown, 0 is that option and 1 is End.
    /// Any index not matched falls through to End.
    /// </summary>
    void SelectedChoiceCallback(int index)
    {
        SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();

        if (mCanSleep)
        {
            if (index == 0)
            {
                mStateMachine.ChangeState(Phase.Sleep);
                return;
            }
            else if (mCanNap && index == 1)
            {
                mStateMachine.ChangeState(Phase.SelectNumDialog);
                return;
            }
        }
        else
        {
            if (mCanNap && index == 0)
            {
                mStateMachine.ChangeState(Phase.SelectNumDialog);
                return;
            }
        }

        mStateMachine.ChangeState(Phase.End);
    }

    void OpenSelectNumDialog()
    {
        // Earliest selectable nap hour: 14:10 gives 15, while 14:30 gives 16 because the minute
        // reaches the border. AdvanceNapTime repeats this calculation for stamina recovery.
        int start_hour = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour + 1;
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute >= BORDER_LINE_MINUTES)
        {
            start_hour++;
        }
        // The confirm callback keeps only the hour, since the nap always skips to minute 0, and
        // moves to Nap. Cancel ends the state.
        SiestaUIController.Argument argument = new SiestaUIController.Argument(start_hour, Define.Time.MAX_HOURS, (int hour, int min) => {
            SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
            mNapedHour = hour;
            mStateMachine.ChangeState(Phase.Nap);
        }, () => {
            SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
            mStateMachine.ChangeState(Phase.End);
        });
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Siesta, argument);
    }

    void Sleep()
    {
        // Input stays disabled until GetUpFromSleep fades the UI back in.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        PlaySleepAction(() => {

            int[] bgms = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
            if (bgms != null)
            {
                for (int i = 0; i < bgms.Length; i++)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(bgms[i], BGM_FADE_TIME);
                }
            }
            // NextDay starts only once the screen is fully faded out, so the date change is never
            // visible.
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(SLEEP_FADE_TIME, () => {
                mStateMachine.ChangeState(Phase.NextDay);
            });

            SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(100880000, null);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(7100900);
        });
    }

    /// <summary>
    /// Builds the next-day summary around the date skip. Today's date, weather and time are read
    /// before SkipToNextDay, and tomorrow's after it, so the order of these calls must stay as it
    /// is. The first callback of the argument fades the screen in instantly; the second is
    /// GetUpFromSleep.
    /// </summary>
    void NextDay()
    {
        mNextDayUIArgument = new NextDayUIController.Argument(() => {
            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.0f, null);
        }, GetUpFromSleep);

        // Recovery stamina
        SingletonMonoBehaviour<UserManager>.Instance.User.RecoverWithSleep();

        int before_hour = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour;
        int before_min = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;

        // Today's date and weather
        mNextDayUIArgument.SetTodaysDate(SingletonMonoBehaviour<UserManager>.Instance.User.Time,
            SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather());

        // Update date and time
        mScheduler.SkipToNextDay();

        if (mNpcGroupController != null)
        {
            mNpcGroupController.Stay();
        }

        if (mAnimalGroupController != null)
        {
            mAnimalGroupController.Stay();
        }

        if (mBugGroupController != null)
        {
            mBugGroupController.Stay();
        }

        // Tomorrow's date and weather
        mNextDayUIArgument.SetTomorrowsDate(SingletonMonoBehaviour<UserManager>.Instance.User.Time,
            SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather());

        // If stamina is still low after the sleep recovery, it is refilled and the wake-up time
        // moves from morning to late morning. The summary shows whichever time was actually used.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsLow)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.RecoverFully();

            mScheduler.Skip(Define.Time.LATE_MORNING, 0);

            mNextDayUIArgument.SetTime(before_hour, before_min, Define.Time.LATE_MORNING, 0);
        }
        else
        {
            mNextDayUIArgument.SetTime(before_hour, before_min, Define.Time.MORNING, 0);
        }

        // Open next day dialog
        if (mNextDayUIArgument != null)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.NextDay, mNextDayUIArgument);
        }
    }

    /// <summary>
    /// Saves to the quick slot, closes the next-day dialog, then runs the season-change callback
    /// with a continuation. That continuation fades BGM and UI back in, enables input and enters
    /// WaitingInput, so after a full night the player also stays in bed until a button is pressed.
    /// </summary>
    void GetUpFromSleep()
    {
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOutUI(FadeManager.UI.NextSeason,
            () => {
                // Save
                SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(Define.System.Save.SlotEnum.Quick, false);

                // On day 1 the dialog is popped at once without its fade-out animation.
                if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Day == 1)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
                else
                {
                    // Close next day dialog
                    NextDayUIController controller = SingletonMonoBehaviour<UIManager>.Instance.
                        GetUIController(Define.UI.TypeEnum.NextDay) as NextDayUIController;
                    if (controller != null)
                    {
                        controller.StartFadeOut(() => {
                            SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                        });
                    }
                }

                mChangeSeasonCallback(() => {

                    // Play bgm
                    int[] bgms = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
                    if (bgms != null)
                    {
                        for (int i = 0; i < bgms.Length; i++)
                        {
                            SingletonMonoBehaviour<SoundManager>.Instance.FadeIn(bgms[i], BGM_FADE_TIME);
                        }
                    }

                    SingletonMonoBehaviour<FadeManager>.Instance.FadeInUI(() => {
                        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                        mStateMachine.ChangeState(Phase.WaitingInput);
                    });
                });
            });
    }

    /// <summary>
    /// Sleep-command naps use the bed animation and furniture snap; other naps lie down on the
    /// spot.
    /// </summary>
    void Nap()
    {
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        if (mCanSleep)
        {
            PlaySleepAction(AdvanceNapTime);
        }
        else
        {
            PlayLieDownAction(Define.Action.Id.NapIn, Define.Action.Id.Nap, AdvanceNapTime);
        }
    }

    /// <summary>
    /// After fading out, recovers stamina for the napped hours and skips the clock. At 13:40,
    /// now_hour is 15, so choosing hour 17 recovers (17 - 15 + 1) = 3 hours' worth. The earliest
    /// selectable hour always gives 1 hour.
    /// </summary>
    void AdvanceNapTime()
    {
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(SLEEP_FADE_TIME, () => {
            {
                int now_hour = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour + 1;
                if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute >= BORDER_LINE_MINUTES)
                {
                    now_hour++;
                }
                SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.Recover((mNapedHour - now_hour + 1) * Define.Character.Stamina.RECOVERY_SLEEP_PER_HOUR);
            }

            // Hours past the end of the day wrap around, so MAX_HOURS + 1 becomes 1 before the
            // skip.
            if (mNapedHour >= Define.Time.MAX_HOURS)
            {
                mNapedHour -= Define.Time.MAX_HOURS;
            }
            mScheduler.Skip(mNapedHour, 0);

            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(SLEEP_FADE_TIME, () => {
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                mStateMachine.ChangeState(Phase.WaitingInput);
            });
        });
    }

    /// <summary>
    /// Disabling UI input leaves button presses to InputButtonDownCallback, which triggers the
    /// get-up. Resuming the scheduler and the NPC, animal and bug groups lets the world carry on
    /// while the player lies down.
    /// </summary>
    void BeginWaitingInput()
    {
        SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

        mScheduler.Resume();
        mScheduler.ChangedTimeCallback += ChangedTimeCallback;
        
        if (mNpcGroupController != null)
        {
            mNpcGroupController.Resume();
        }

        if (mAnimalGroupController != null)
        {
            mAnimalGroupController.Resume();
        }

        if (mBugGroupController != null)
        {
            mBugGroupController.Resume();
        }
    }

    /// <summary>
    /// Forces the player up when the clock reaches midnight during WaitingInput.
    /// </summary>
    void ChangedTimeCallback()
    {
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour == Define.Time.MIDNIGHT)
        {
            mStateMachine.ChangeState(Phase.GetUpFromNap);
        }
    }

    void EndWaitingInput()
    {
        mScheduler.ChangedTimeCallback -= ChangedTimeCallback;
        SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
    }

    /// <summary>
    /// The bed branch plays Wakeup first, then restores the pre-sleep position and re-enables
    /// navigation before End. The nap branch only plays NapOut.
    /// </summary>
    void GetUpFromNap()
    {
        mNapedHour = -1;

        if (mCanSleep)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(100432300, null);

            mPlayerController.PlayAction(Define.Action.Id.Wakeup, () => {

                PlayGetUpFromSleepAction(() => {
                    mStateMachine.ChangeState(Phase.End);
                });
            });
        }
        else
        {
            PlayGetUpAction(Define.Action.Id.NapOut, () => {
                mStateMachine.ChangeState(Phase.End);
            });
        }
    }
    #endregion Phase

    #region Helper
    /// <summary>
    /// Plays the entry animation, then closes the eyes and starts the idle pose. The callback runs
    /// right after the idle starts, without waiting for it to finish.
    /// </summary>
    void PlayLieDownAction(Define.Action.Id in_action_id, Define.Action.Id idle_action_id, System.Action ended_callback)
    {
        mPlayerController.PlayAction(in_action_id, () => {

            mPlayerController.UnitController.CloseEye();
            mPlayerController.PlayAction(idle_action_id, null);

            ended_callback();
        });
    }

    void PlayGetUpAction(Define.Action.Id action_id, System.Action ended_callback)
    {
        mPlayerController.UnitController.OpenEye();
        mPlayerController.UnitController.BlinkAutomatically();
        mPlayerController.PlayAction(action_id, ended_callback);
    }

    /// <summary>
    /// Disables the NavMesh agent so it does not pull the player off the furniture, records the
    /// local position, and snaps the player to the anchor's world pose. If the furniture has no
    /// anchor, the furniture root is used.
    /// </summary>
    void PlaySleepAction(System.Action ended_callback)
    {
        if (mFurnitureController != null)
        {
            mPlayerController.NavMeshAgentController.SetEnabled(false);

            mBeforePosition = mPlayerController.LocalPosition;
            Transform transform = GetFurnitureAnchor(mFurnitureController.transform);
            if (transform == null)
            {
                transform = mFurnitureController.transform;
            }
            mPlayerController.transform.SetPositionAndRotation(transform.position, transform.rotation);
        }

        PlayLieDownAction(Define.Action.Id.Sleep, Define.Action.Id.Sleeping, ended_callback);
    }

    /// <summary>
    /// Undoes PlaySleepAction. The callback fires right after the Idle action is started, not when
    /// it ends.
    /// </summary>
    void PlayGetUpFromSleepAction(System.Action ended_callback)
    {
        mPlayerController.transform.localPosition = mBeforePosition;
        mPlayerController.NavMeshAgentController.SetEnabled(true);

        PlayGetUpAction(Define.Action.Id.Idle, null);

        ended_callback?.Invoke();
    }

    /// <summary>
    /// Depth-first search in child order: each child is checked by name before its own descendants,
    /// and the first match wins. Returns null if no descendant is named anchor.
    /// </summary>
    Transform GetFurnitureAnchor(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform transform = parent.GetChild(i);
            if (transform.name == FURNITURE_ANCHOR_NAME)
            {
                return transform;
            }
            if (transform.childCount > 0)
            {
                transform = GetFurnitureAnchor(transform);
                if (transform != null)
                {
                    return transform;
                }
            }
        }
        return null;
    }
    #endregion Helper
}

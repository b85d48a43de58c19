/*
 * Plays a chain of small scripted actions after a command at a custom action point. BeginCallback
 * pauses the scheduler, executes the stacked command, gathers the point's actions, turns the
 * point's NavMesh obstacles off and hands the command's response to a ResponseReader. When the
 * reader completes, the handler set up in the constructor resumes NPCs, animals, bugs and the
 * scheduler and disables input. It then either finishes at once or starts the first action. Update
 * drives one action at a time through NextAction until the list runs out, FinishedActionCallback
 * picks the next farm state, and EndCallback undoes the obstacle and input changes.
 */
using UnityEngine;

/// <summary>
/// カスタムアクション(些細なこと)状態.
/// </summary>
public class FarmCustomActionState : IFarmState
{
    //--------------------------------------------------------------------------------
    // メンバ変数.
    //--------------------------------------------------------------------------------
    private DailyScheduler mScheduler = null; // 時間&天候スケジューラ.

    private FarmPlayerController mPlayerController = null; // プレイヤーコントローラ.

    private NpcGroupController mNpcGroupController = null; // NPCグループコントローラ.

    private AnimalGroupController mAnimalGroupController = null; // アニマルグループコントローラ.

    private BugGroupController mBugGroupController = null; // 虫グループコントローラ.

    private System.Action<WarpPointModel,bool,System.Action> mMovingMapCallback = null; // マップ移動時に呼ばれるコールバック.

    private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback = null; // 状態変更時に呼ばれるコールバック.

    private ICommand mCommand = null; // 実行するコマンド.

    /// <summary>
    /// Index of the next action to start, not of the running one; NextAction reads it and then
    /// increments it.
    /// </summary>
    private int mIndex = 0; // カスタムアクションインデックス.

    private CustomActionPointController mCustomActionPoint = null; // カスタムアクションポイント.

    private ICustomAction[] mActions = null; // カスタムアクション群.

    /// <summary>
    /// Stays null while the response is being read and before any action starts, which makes Update
    /// do nothing.
    /// </summary>
    private ICustomAction mCurrentAction = null; // 実行中のカスタムアクション.

    private ResponseReader mResponseReader = null; // 応答値リーダー.

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public FarmCustomActionState(
        DailyScheduler scheduler,
        FarmPlayerController player,
        FarmCameraController camera,
        NpcGroupController npc,
        AnimalGroupController animal,
        BugGroupController bug,
        System.Action<WarpPointModel,bool,System.Action> moving_map_callback,
        System.Action<Define.Scene.Farm.StateEnum> callback)
    {
        mScheduler = scheduler;
        mPlayerController = player;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mBugGroupController = bug;
        mMovingMapCallback = moving_map_callback;
        mChangeStateCallback = callback;

        // The camera goes only to the reader; this class keeps no reference to it.
        mResponseReader = new ResponseReader(mPlayerController, camera, mNpcGroupController);

        mResponseReader.CompletedCallback += () => {
            if (mNpcGroupController != null) {
                mNpcGroupController.Resume();
            }

            if (mAnimalGroupController != null) {
                mAnimalGroupController.Resume();
            }

            if (mBugGroupController != null) {
                mBugGroupController.Resume();
            }

            if (mScheduler != null) {
                mScheduler.Resume();
            }

            InputManager.Instance.DisableInput();

            // The mActions null check must come before NextAction, which reads mActions.Length.
            // When collided_obj was not a custom action point, mCustomActionPoint is null and the
            // state finishes without running any action.
            if (mCustomActionPoint == null || mActions == null || mCustomActionPoint.IsCancelAction) {
                FinishedActionCallback();
            }
            else {
                NextAction();
            }
        };
    }

    /// <summary>
    /// 開始コールバック.
    /// </summary>
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
		// The scheduler is paused even on the early-exit path below; EndCallback resumes it.
		if(mScheduler != null){
			mScheduler.Pause();
		}

        if (stacked_command == null || mPlayerController == null) {
            if (mChangeStateCallback != null) {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }
            return;
        }

        ResponseModel response = null;
        // Only the response from the out parameter is used, and it is read at the end of this
        // method.
        stacked_command.Execute(out response);

        // Command, index and current action are reset on each entry so values from an earlier run
        // do not carry over.
        mCommand = stacked_command;
        mCurrentAction = null;
        mIndex = 0;
        mCustomActionPoint = collided_obj as CustomActionPointController;

        if (mCustomActionPoint != null) {
            mActions = mCustomActionPoint.GetCustomActions(mCommand);
            // Obstacles stay off for the whole sequence and are turned back on in EndCallback.
            mCustomActionPoint.SetNavMeshObstaclesEnabled(false);
        }

        // Actions do not start here; they start from the reader's completion handler once reading
        // finishes.
        mResponseReader.Read(response);
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    public void Update()
    {
        if (mCurrentAction == null) {
            return;
        }

        mCurrentAction.Update();

        // An action is ended before the next one is set up. With two actions: A starts as mIndex
        // goes from 0 to 1; when A ends, B starts as mIndex goes from 1 to 2; when B ends, 2 >= 2
        // and the state finishes.
        if (mCurrentAction.IsEnd()) {
            mCurrentAction.End();
            NextAction();
        }
    }

    /// <summary>
    /// 遅延更新処理.
    /// </summary>
    public void LateUpdate()
    {
    }

    /// <summary>
    /// 終了コールバック.
    /// </summary>
    public void EndCallback()
    {
        if (mCustomActionPoint != null) {
            mCustomActionPoint.SetNavMeshObstaclesEnabled(true);
        }

		if(mScheduler != null){
			mScheduler.Resume();
		}
		
        // Undoes the DisableInput that ran when the reader completed.
        InputManager.Instance.EnableInput();

        if (mNpcGroupController != null) {
            mNpcGroupController.Stay();
        }

        if (mAnimalGroupController != null) {
            mAnimalGroupController.Stay();
        }

        if (mBugGroupController != null) {
            mBugGroupController.Stay();
        }
    }

    /// <summary>
    /// 入力通知 ( ボタン押下(単発) ).
    /// </summary>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力通知 ( ボタン押下(持続) ).
    /// </summary>
    public void InputButtonCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力通知 ( ボタン押下解除 ).
    /// </summary>
    public void InputButtonUpCallback(InputButtonModel buttons) 
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックL操作 ).
    /// </summary>
    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックL操作解除 ).
    /// </summary>
    public void InputAnalogStickLReleaseCallback()
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックR操作 ).
    /// </summary>
    public void InputAnalogStickRCallback(Vector2 state)
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックR操作解除 ).
    /// </summary>
    public void InputAnalogStickRReleaseCallback()
    {
    }

    /// <summary>
    /// 次のアクションへ.
    /// </summary>
    private void NextAction()
    {
        // Reached both from the reader's completion handler and from Update, so the end-of-list
        // check lives here.
        if (mIndex >= mActions.Length) {
            FinishedActionCallback();
            return;
        }

        mCurrentAction = mActions[mIndex];
        mIndex++;

        mCurrentAction.Setup(mPlayerController, mCommand, mMovingMapCallback);
        mCurrentAction.Begin();
    }

    /// <summary>
    /// アクション完了コールバック.
    /// </summary>
    private void FinishedActionCallback()
    {
        if (mChangeStateCallback != null) {
            // A tool gadget still in use sends the farm to UsingGadget instead of Free.
            if (UserManager.Instance.User.GetUsingToolGadget() == null) {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }
            else {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.UsingGadget);
            }
        }
    }

}

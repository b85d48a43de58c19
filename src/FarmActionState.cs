/*
 * Runs a farm command as a queued chain of player animations, then returns the farm to the Free
 * state. BeginCallback locks input, lets the NPC, animal and bug groups move, fills the queue from
 * the command and starts the first action. FinishedActionCallback plays each next action and
 * finally PlayEndAction. The command itself runs when the unit controller calls
 * ExecuteStackedCommand, and it may append more actions to the same queue. EndCallback undoes the
 * input lock, the avoidance change and the group resume.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Define;

using static Define.Scene.Farm;

public class FarmActionState : IFarmState {
	//==============================================================
	// プロパティ
	private Queue<ActionModel> mActions = new Queue<ActionModel>();

	//==============================================================
	// 関数
	public FarmActionState(
        FarmPlayerController player,
        NpcGroupController npc,
        AnimalGroupController animal,
        BugGroupController bug,
        Action<StateEnum> callback) {
		mPlayerController = player;
		mNpcGroupController = npc;
		mAnimalGroupController = animal;
        mBugGroupController = bug;
		mChangeStateCallback = callback;

		// Fetched once; the cast gives null if the FarmTop controller is another type. Used only
		// to log command results.
		mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
    }
	public void BeginCallback(
        ICommandHolderObject collidedObj, ICommand stackedCommand) {
		// Locked before the checks, so the early exit also leaves input off; EndCallback is what
		// turns it back on.
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

		// The bug group is optional; the other three are required.
		if (stackedCommand == null ||
            mPlayerController == null ||
            mNpcGroupController == null ||
            mAnimalGroupController == null){
			mChangeStateCallback(StateEnum.Free);
			return;
		}

		mStackedCommand = stackedCommand;
		// Undone by ResetAvoidancePriority in EndCallback.
		mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
        mNpcGroupController.Resume();
        mAnimalGroupController.Resume();
        if (mBugGroupController != null) {
            mBugGroupController.Resume();
        }

        // Cleared so nothing left from an earlier run plays.
        mActions.Clear();
		AddActions(mStackedCommand.GetActions());
		mEndAction = mStackedCommand.GetEndAction();

		// With no animation, the command runs at once and both the end action and the achievement
		// check are skipped.
		if (mActions.Count == 0) {
			ExecuteStackedCommand();
			mChangeStateCallback(StateEnum.Free);
			return;
		}

        mCurrentAction = mActions.Dequeue();
        // The unit controller decides when the command fires during the animation.
        // ExecuteStackedCommand nulls mStackedCommand, so a second call does nothing.
        mPlayerController.UnitController.SetCommandCallback(ExecuteStackedCommand);
        mPlayerController.UnitController.ActivateItem(
            mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite, mCurrentAction.NodeType);
        mPlayerController.PlayAction(mCurrentAction.Id, FinishedActionCallback);
		SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckExecuteCommand(stackedCommand);
    }
	public void Update() {
	}
	public void LateUpdate() {
	}
	public void EndCallback() {
		if (mPlayerController != null) {
			mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
		}
        if (mNpcGroupController != null) {
            mNpcGroupController.Stay();
        }
        if (mAnimalGroupController != null){
            mAnimalGroupController.Stay();
        }
        if (mBugGroupController != null){
            mBugGroupController.Stay();
        }
		SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
    }
    /// <summary>
    /// Input handlers stay empty because input is locked for the whole chain.
    /// </summary>
    public void InputButtonDownCallback(InputButtonModel buttons) {
    }
    public void InputButtonCallback(InputButtonModel buttons) {
    }
    public void InputButtonUpCallback(InputButtonModel buttons) {
    }
	public void InputAnalogStickLCallback(Vector2 state) {
    }
    public void InputAnalogStickLReleaseCallback() {
    }
	public void InputAnalogStickRCallback(Vector2 state) {
	}
	public void InputAnalogStickRReleaseCallback() {
	}
	//==============================================================
	// プロパティ
	private FarmPlayerController mPlayerController = null;
	private NpcGroupController mNpcGroupController = null;
	private AnimalGroupController mAnimalGroupController = null;
	private BugGroupController mBugGroupController = null;
	private Action<StateEnum> mChangeStateCallback = null;
	private FarmTopUIController mFarmTopUIController = null;
	private ICommand mStackedCommand = null;
	private ActionModel mCurrentAction = null;
	private ActionModel mEndAction = null;
	//==============================================================
	// 関数
	private void ExecuteStackedCommand() {
		ResponseModel result = null;
		if (mStackedCommand != null) {
			mStackedCommand.Execute(out result);
			// Added actions join the back of the queue. Example: with actions [A, B], if the
			// command fires during A and adds [C], then B and C play before the end action.
			AddActions(mStackedCommand.GetAdditionalActions());
            if (result != null) {
                mFarmTopUIController.AddLogRequest(result.Text, result.ItemId);
            }
			mStackedCommand = null;
		}
	}
    private void FinishedActionCallback(){
        // Each finished action hides its item before the next one's item is shown.
        if (mActions.Count > 0){
            mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);
            mCurrentAction = mActions.Dequeue();
            mPlayerController.UnitController.ActivateItem(
                mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite, mCurrentAction.NodeType);
            mPlayerController.PlayAction(mCurrentAction.Id, FinishedActionCallback);
        }else{
            mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);
            PlayEndAction();
        }
    }
	/// <summary>
	/// Null arrays and null entries are skipped, so the queue never holds null.
	/// </summary>
	private void AddActions(ActionModel[] actions) {
        if (actions == null) {
            return;
        }
        for (var i = 0; i < actions.Length; ++i) {
            if (actions[i] != null) {
                mActions.Enqueue(actions[i]);
            }
		}		
	}
    private void PlayEndAction() {
		// Without an end action, the player idles and the state ends at once.
		if (mEndAction == null) {
			mPlayerController.PlayAction(Define.Action.Id.Idle);
			mChangeStateCallback(StateEnum.Free);
		} else {
			// Copied into locals so the deactivate lambda hides this end action's item even if
			// mEndAction changes later.
			var itemId = mEndAction.ItemId;
			var shouldShowItemSprite = mEndAction.ShouldShowItemSprite;
			mPlayerController.UnitController.ActivateItem(itemId, shouldShowItemSprite, mEndAction.NodeType);
            // The first callback hides the item; the second returns to Free.
            mPlayerController.PlayAction(
                mEndAction.Id,
                () => {
                    mPlayerController.UnitController.DeactivateItem(itemId, shouldShowItemSprite);
                },
                () => {
                    mChangeStateCallback(StateEnum.Free);
                });
        }
    }
}

/*
 * Runs a command at an ActionTarget as a chain of player animations, and can hold the player at
 * the target's anchor until they choose to stop. BeginCallback saves the player's position, queues
 * the command's actions and starts the first; each FinishedActionCallback advances the queue. When
 * two actions remain after the current one, input is reopened and a break command is offered. The
 * next action then plays with no finish callback, and pressing the break command's button advances
 * the chain. When the queue empties, the command runs, the player idles and is put back where it
 * started.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Define;

using static Define.Scene.Farm;

public class FarmActionTargetState : IFarmState {
	//==============================================================
	// プロパティ
	private Queue<ActionModel> mActions = new Queue<ActionModel>();

	//==============================================================
	// 関数
	public FarmActionTargetState(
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

		// Needed to show the break command on the FarmTop UI.
		mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
	}
	public void BeginCallback(
        ICommandHolderObject collidedObj, ICommand stackedCommand) {
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

		if (stackedCommand == null ||
            mPlayerController == null ||
            mNpcGroupController == null ||
            mAnimalGroupController == null) {
			mChangeStateCallback(StateEnum.Free);
			return;
		}

		mStackedCommand = stackedCommand;
		mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
        mNpcGroupController.Resume();
        mAnimalGroupController.Resume();
        // The bug group is optional.
        if (mBugGroupController != null) mBugGroupController.Resume();

		mActions.Clear();
		AddActions(mStackedCommand.GetActions());

        // Saved before any snap to the anchor and restored when the chain ends.
        mOriginPosition = mPlayerController.transform.localPosition;

        // With no actions, the command runs at once and the player never moves.
        if (mActions.Count == 0) {
			ExecuteStackedCommand();
			mChangeStateCallback(StateEnum.Free);
			return;
		}

        mCurrentAction = mActions.Dequeue();
        mPlayerController.UnitController.SetCommandCallback(ExecuteStackedCommand);
        mPlayerController.UnitController.ActivateItem(
            mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite, mCurrentAction.NodeType);
        mPlayerController.PlayAction(mCurrentAction.Id, FinishedActionCallback);
        // Checked after the first dequeue. Actions [A, B, C] leave 2 queued, so the player snaps
        // to the anchor with its NavMesh agent off; [A, B] leaves 1, so it does not snap.
        if (mActions.Count > 1 && collidedObj is ActionTarget) {
            var actionTarget = collidedObj as ActionTarget;
            var anchorTrans = actionTarget.Anchor;
            // Uses Unity's object bool check: a missing or destroyed anchor skips the snap.
            if (anchorTrans){
                mPlayerController.transform.localPosition = anchorTrans.position;
                mPlayerController.transform.localRotation = anchorTrans.rotation;
                mPlayerController.NavMeshAgentController.SetEnabled(false);
            }
        }
	}
	public void Update() {
	}
	public void LateUpdate() {
	}
	public void EndCallback() {
		if (mPlayerController != null) {
            mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
            // Idle is forced on leaving, whatever action was playing.
            mPlayerController.PlayAction(Define.Action.Id.Idle);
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
    public void InputButtonDownCallback(InputButtonModel buttons) {
        // Reacts only while a break command is on offer, only to that command's own button, and
        // only if the command can run; the response is discarded.
        if (mBreakCommand == null) {
            return;
        }
        if (mBreakCommand.GetButton() != buttons){
            return;
        }
        if (mBreakCommand.CanExecute()){
            ResponseModel response;
            mBreakCommand.Execute(out response);
        }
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
	private ICommand mStackedCommand = null;
	private ActionModel mCurrentAction = null;
    private ICommand mBreakCommand = null;
    private FarmTopUIController mFarmTopUIController = null;
    private Vector3 mOriginPosition;
	//==============================================================
	// 関数
	private void ExecuteStackedCommand() {
		ResponseModel result = null;
		if (mStackedCommand != null) {
			mStackedCommand.Execute(out result);
			AddActions(mStackedCommand.GetAdditionalActions());
			mStackedCommand = null;
		}
    }
    private void FinishedActionCallback() {
        // Cleared at every step so presses after the break are ignored.
        mBreakCommand = null;
        if (mActions.Count == 0){
            ExecuteStackedCommand();
            // After idle, the second callback restores the position, the NavMesh agent and the
            // last item, then returns to Free.
            mPlayerController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null, () => {
                mPlayerController.transform.localPosition = mOriginPosition;
                mPlayerController.NavMeshAgentController.SetEnabled(true);
                mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);
                if (mChangeStateCallback != null){
                    mChangeStateCallback(StateEnum.Free);
                }
            });
        }else{
            System.Action callback = null;
            // Example with [A, B, C, D]: when A ends, 3 remain and B plays with a callback. When B
            // ends, 2 remain, so C plays with no callback and the break command ends it. Then D
            // plays and the chain closes.
            if (mActions.Count == 2){
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                // The break command is given FinishedActionCallback and a label chosen from the
                // action that just ended.
                mBreakCommand = new ActionTargetIdleEndCommand(IdleEndCommandName(), FinishedActionCallback);
                mFarmTopUIController.SetCommands(new ICommand[]{ mBreakCommand });
            }else{
                // Input is locked again once the break has been used; the check skips disabling
                // when input is already off.
                if (SingletonMonoBehaviour<InputManager>.Instance.CanInput()){
                    SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
                }
                callback = FinishedActionCallback;
            }
            mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);
            mCurrentAction = mActions.Dequeue();
            mPlayerController.UnitController.ActivateItem(
                mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite, mCurrentAction.NodeType);
            mPlayerController.PlayAction(mCurrentAction.Id, callback);
        }
    }
    /// <summary>
    /// Reads mCurrentAction before the dequeue, so the label depends on the action that just
    /// finished: SitDown, Sleep, or a common fallback text.
    /// </summary>
    private string IdleEndCommandName() {
        string cmdName;
        if (mCurrentAction.Id == Define.Action.Id.SitDown) {
            cmdName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0005);
        } else if (mCurrentAction.Id == Define.Action.Id.Sleep) {
            cmdName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0007);
        } else {
            cmdName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003);
        }
        return cmdName;
    }
	/// <summary>
	/// Null arrays and null entries are skipped.
	/// </summary>
	private void AddActions(ActionModel[] actions) {
        if (actions == null){
            return;
        }
        for (var i = 0; i < actions.Length; ++i) {
			if (actions[i] != null) {
				mActions.Enqueue(actions[i]);
			}
		}		
	}
}

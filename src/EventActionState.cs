/*
 * Farm state that plays a command's action animations in order, runs the command partway through,
 * then plays an optional end action before returning to the Free state. BeginCallback disables
 * input, fills a queue from the command's actions and starts the first one. Each
 * FinishedActionCallback swaps the held item and plays the next, and PlayEndAction ends the chain.
 * The command runs at once when it has no actions, or otherwise through the unit's command
 * callback; actions it adds are appended to the same queue. EndCallback restores avoidance
 * priority and input.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventActionState : IFarmState
{
    //=========================================================================
    //public :
    //=========================================================================

    public EventActionState(FarmPlayerController player, System.Action<Define.Scene.Farm.StateEnum> callback)
    {
        mPlayerController = player;
        mChangeStateCallback = callback;
    }

    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        // Without a command or a player, control returns to Free at once.
        if (stacked_command == null || mPlayerController == null)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        mStackedCommand = stacked_command;
        // Priority is set to 0 during the actions; EndCallback resets it.
        mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);

        mActions.Clear();
        AddActions(mStackedCommand.GetActions());
        mEndAction = mStackedCommand.GetEndAction();

		if (mActions.Count == 0)
		{
			ExecuteStackedCommand();
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free); //実行したので終了
            return;
		}

        mCurrentAction = mActions.Dequeue();

        // The unit calls ExecuteStackedCommand during an action, so additional actions join the
        // queue before FinishedActionCallback checks it.
        mPlayerController.UnitController.SetCommandCallback(ExecuteStackedCommand);

        mPlayerController.UnitController.ActivateItem(mCurrentAction.ItemId,
                                                      mCurrentAction.ShouldShowItemSprite,
                                                      mCurrentAction.NodeType);
        mPlayerController.PlayAction(mCurrentAction.Id, FinishedActionCallback);
    }

    public void Update()
    {
    }

    public void LateUpdate()
    {
    }

    public void EndCallback()
    {
        // プレイヤーが含まれているシーンの場合（通常の農場）は、プレイヤーの回避優先度を初期化する。
        if (mPlayerController != null)
        {
            mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
        }

        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
    }

    //=========================================================================
	// Receive message from manager class
    //=========================================================================
    //ボタン操作コールバック
    public void InputButtonDownCallback(InputButtonModel buttons) { }
    public void InputButtonCallback(InputButtonModel buttons) { }
    public void InputButtonUpCallback(InputButtonModel buttons) { }
    public void InputAnalogStickLCallback(Vector2 state) { }
    public void InputAnalogStickLReleaseCallback() { }
    public void InputAnalogStickRCallback(Vector2 state) { }
    public void InputAnalogStickRReleaseCallback() { }

    //=========================================================================
    //private :
    //=========================================================================

    private FarmPlayerController mPlayerController;

    private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

    // 遷移条件判定で使用
    private ICommand mStackedCommand;

    private ActionModel mCurrentAction = null;
    private ActionModel mEndAction = null;

    private Queue<ActionModel> mActions = new Queue<ActionModel>();

    private void ExecuteStackedCommand() 
    {
        ResponseModel response;

        if (mStackedCommand != null)
        {
            mStackedCommand.Execute(out response);

            // Added actions go behind the remaining ones; clearing the command makes a second call
            // do nothing.
            AddActions(mStackedCommand.GetAdditionalActions());
            mStackedCommand = null;
        }        
    }

    private void FinishedActionCallback()
    {
        if (mActions.Count > 0)
        {
            mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);
            mCurrentAction = mActions.Dequeue();
            mPlayerController.UnitController.ActivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite, mCurrentAction.NodeType);
            mPlayerController.PlayAction(mCurrentAction.Id, FinishedActionCallback);
            return;
        }

        mPlayerController.UnitController.DeactivateItem(mCurrentAction.ItemId, mCurrentAction.ShouldShowItemSprite);

        PlayEndAction();
    }

    private void AddActions(ActionModel[] actions)
    {
        if (actions == null) { return; }

        for (var i = 0; i < actions.Length; i++)
        {
            if (actions[i] != null)
            {
                mActions.Enqueue(actions[i]);   
            }
        }
    }

    private void PlayEndAction()
    {
        // With no end action the player idles and the state returns to Free at once.
        if (mEndAction == null)
        {
            mPlayerController.PlayAction(Define.Action.Id.Idle);
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        mPlayerController.UnitController.ActivateItem(mEndAction.ItemId,
            mEndAction.ShouldShowItemSprite,
            mEndAction.NodeType);
        // The first callback puts the item away; the second switches to Free.
        mPlayerController.PlayAction(mEndAction.Id, () =>
        {
            mPlayerController.UnitController.DeactivateItem(mEndAction.ItemId, mEndAction.ShouldShowItemSprite);
        }, () =>
        {
        mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
        });
    }
}

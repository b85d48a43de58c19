/*
 * Runs the farm state that charges a command while the player holds its button. BeginCallback
 * checks its inputs and picks the charge interval. It then plays the charging action and starts a
 * WaitTimer whose Charge callback re-arms itself while the command can still charge. Two flags
 * decide when to leave: mIsCharging clears on button release and mIsPlaying clears when the
 * current action finishes. The switch to the Action state comes when neither is set, or when
 * charging is no longer possible. Button 17 cancels back to Free, and EndCallback undoes the
 * avoidance, range mark, NPC/animal and input changes made on entry.
 */
using System;
using UnityEngine;

public class FarmChargeState : IFarmState
{
    private FarmPlayerController mPlayerController;
    private GroundController mGroundController;
    private NpcGroupController mNpcGroupController;
    private AnimalGroupController mAnimalGroupController;
    private FarmTopUIController mFarmTopUIController;
    private Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback;

    private ICommandHolderObject mCollidedObject;
    private ICommand mStackedCommand;

    /// <summary>
    /// Fires Charge once per mChargeTime; Update ticks it only while the command can still charge.
    /// </summary>
    private WaitTimer mWaitTimer = new WaitTimer();
    private float mChargeTime;
    private bool mIsCharging;
    private bool mIsPlaying;

    public FarmChargeState(FarmPlayerController player, GroundController ground, NpcGroupController npc, AnimalGroupController animal, Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback)
    {
        mPlayerController = player;
        mGroundController = ground;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mChangeStateCallback = callback;

        UIController ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop);
        mFarmTopUIController = ui as FarmTopUIController;
    }

    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // UI input stays off for the whole state; EndCallback turns it back on.
        SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

        // Any missing argument or controller returns to Free before any field or flag is set.
        if (collided_obj == null || stacked_command == null || mPlayerController == null || mGroundController == null || mNpcGroupController == null || mAnimalGroupController == null)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
            return;
        }

        mCollidedObject = collided_obj;
        mStackedCommand = stacked_command;

        mIsCharging = true;

        ItemModel item_in_hand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
        // While the grade-up liquid gadget is in use, the charge time comes from the upgraded
        // item's tool; a lookup result of -1 keeps the held item.
        UsingGadgetModel using_gradeup_liquid_gadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID);
        if (using_gradeup_liquid_gadget != null && item_in_hand != null)
        {
            int gradeup_item_id = Define.Item.GetUsingGradeupLiquidItemID(item_in_hand.Id);
            if (gradeup_item_id != -1)
                item_in_hand = new ItemModel(gradeup_item_id);
        }
        // An empty hand or a non-tool item falls back to the fixed charge time.
        mChargeTime = (item_in_hand != null && item_in_hand.IsTool) ? item_in_hand.Tool.ChargeTime : Define.Item.FIXED_CHARGE_TIME;        

        mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
        mNpcGroupController.Resume();
        mAnimalGroupController.Resume();

        mGroundController.UpdateRangeMark(new ICommandHolderObject[] { mCollidedObject }, false, 0);

        // Set before PlayAction so the completion callback ChangeActionState can clear it when the
        // action ends.
        mIsPlaying = true;
        ActionModel action = stacked_command.GetChargingAction();
        mPlayerController.PlayAction(action.Id, ChangeActionState, delegate
        {
            mPlayerController.UnitController.ActivateItem(action.ItemId, action.ShouldShowItemSprite, action.NodeType);
        });

        // Only a chargeable command gets the repeating timer and the cancel button; otherwise only
        // the action's end or a release moves the state on.
        if (mStackedCommand.CanCharge())
        {
            mWaitTimer.Start(mChargeTime, Charge);

            string[] texts = new string[]
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
            };
            int[] buttons = new int[]
            {
                17
            };
            // Registers button 17 with its text; InputButtonDownCallback checks the same id.
            mFarmTopUIController.SetButtonInformations(texts, buttons);
        }
    }

    public void Update()
    {
        if (mStackedCommand.CanCharge())
            mWaitTimer.Update();
    }

    public void LateUpdate()
    {
        
    }

    public void EndCallback()
    {
        if (mPlayerController != null)
            mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
        if (mGroundController != null)
            mGroundController.UpdateRangeMark(null, false, 0);
        if (mNpcGroupController != null)
            mNpcGroupController.Stay();
        if (mAnimalGroupController != null)
            mAnimalGroupController.Stay();
        SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
    }

    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        // Cancels the charge, hides the item shown by the charging action, goes idle and returns
        // to Free.
        if (buttons.Has(17))
        {
            mStackedCommand.CancelCharging();
            ActionModel action = mStackedCommand.GetChargingAction();
            mPlayerController.UnitController.DeactivateItem(action.ItemId, action.ShouldShowItemSprite);
            mPlayerController.PlayAction(Define.Action.Id.Idle, null, null);
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
        }
    }

    public void InputButtonCallback(InputButtonModel buttons)
    {
        
    }

    public void InputButtonUpCallback(InputButtonModel buttons)
    {
        // Releasing the command's own button ends charging and blocks further input until
        // EndCallback. If no action is playing, the state changes at once; otherwise it waits for
        // the action to finish.
        if (buttons.Has(mStackedCommand.GetButton()))
        {
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
            mIsCharging = false;
            if (!mIsPlaying)
                ChangeActionState();
        }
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

    private void Charge()
    {
        // The timer fired after release: move to Action only if no action is still playing, and
        // never re-arm.
        if (!mIsCharging)
        {
            if (!mIsPlaying)
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Action, null, mStackedCommand);
            return;
        }

        // Each tick adds one charge level, replays the charging action, and redraws the range mark
        // with the new charge count and whether the command can execute in range.
        mStackedCommand.Charge();

        mIsPlaying = true;
        mPlayerController.PlayAction(mStackedCommand.GetChargingAction().Id, ChangeActionState, null);

        mGroundController.UpdateRangeMark(new ICommandHolderObject[] { mCollidedObject }, mStackedCommand.CanExecuteInRange(), mStackedCommand.GetChargeNum());

        // Stops re-arming once the command reports it can charge no more.
        if (mStackedCommand.CanCharge())
            mWaitTimer.Start(mChargeTime, Charge);
    }

    private void ChangeActionState()
    {
        mIsPlaying = false;
        // Called when an action ends. The state moves on once the button has been released or
        // charging is maxed out; otherwise the timer keeps charging.
        if (!mIsCharging || !mStackedCommand.CanCharge())                
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Action, null, mStackedCommand);
    }
}

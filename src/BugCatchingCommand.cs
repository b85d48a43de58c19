/*
 * A bug offers this command so the player can catch it. Its single action carries the item in the
 * player's hand, and its scene state is BugCatching. Execute returns true only when IsValid holds
 * and always leaves the response null. CanExecute separately requires free inventory space.
 */
using System;

public class BugCatchingCommand : AbstractCommand
{
    public BugController BugController { get; private set; }

    public BugCatchingCommand (BugController controller)
    {
        BugController = controller;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid()) {
            return true;
        }

        return false;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5042_0000); // つかまえる
    }

    public override int GetButton()
    {
        return 12;
    }

    public override ActionModel[] GetActions()
    {
        return new ActionModel[] { new ActionModel(Define.Action.Id.None, UserManager.Instance.User.Inventory.GetItemIdInHand()) };
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.BugCatching;
    }

    public override bool CanExecute()
    {
        return !UserManager.Instance.User.Inventory.IsFull();
    }

    public override string GetWarningMessage()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000); // 昆虫ネットを持って声をかけましょう。
    }

    public override bool IsValid()
    {
        // Valid only while a bug-catching item is held, the bug exists and its fade-out has not
        // begun, so a fading bug cannot be caught.
        return Define.Item.IsBugCatchingItems(UserManager.Instance.User.Inventory.GetItemIdInHand()) && BugController != null && !BugController.IsFadeOut;
    }
}

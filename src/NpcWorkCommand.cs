/*
 * Handles interacting with an NPC that is working. Execute gives a pending hand-over item first,
 * and otherwise queues an active NPC event. It returns false when there is neither. IsValid
 * requires the Work status without Reject, and CanExecute blocks a sleeping or napping NPC.
 */
using UnityEngine.Assertions;

public class NpcWorkCommand : AbstractCommand
{
    private NpcModel mNpc;

    public NpcWorkCommand(NpcModel npc)
    {
        mNpc = npc;
    }

    public override bool Execute(out ResponseModel response)
    {
        // Execute does not call IsValid itself, so the Work status check depends on whoever offers
        // the command.
        response = null;

        ItemModel hand_over_item = mNpc.GetHandOverItem();
        if (hand_over_item != null)
        {
            response = mNpc.HandOverItem(SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(hand_over_item.Id, hand_over_item.Quality, hand_over_item.Count));
            return true;
        }

        EventModel event_model = SingletonMonoBehaviour<EventManager>.Instance.GetActiveNpcEvent(mNpc.Id, -1, false);
        if (event_model != null)
        {
            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
            // Unlike NpcTalkCommand, queuing an event here returns true, even though response
            // stays null.
            return true;
        }
        return false;
    }

    public override int GetPriority()
    {
        return 100;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5014_0000);
    }

    public override int GetButton()
    {
        return 37;
    }
    
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Work;
    }

    public override string GetWarningMessage()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0037);
    }
    
    public override bool IsValid()
    {
        // The command exists only while the Work bit is set and Reject is not, so it applies only
        // to working NPCs.
        return mNpc != null
            && BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Work)
            && BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject) == false;
    }

    public override bool CanExecute()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sleep | Define.Character.Npc.AI.StatusEnum.Nap))
        {
            return false;
        }

        return true;
    }
}

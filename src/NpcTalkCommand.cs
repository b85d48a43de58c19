using UnityEngine;

/// <summary>
/// Talk command. A pending hand-over item comes first, then an NPC event, then ordinary talk.
/// </summary>
public class NpcTalkCommand : AbstractCommand
{
    protected NpcModel mNpc;

    private System.Func<bool> mIsValidFunc;

    public NpcTalkCommand(NpcModel npc, System.Func<bool> is_valid_func)
    {
        mNpc = npc;
        mIsValidFunc = is_valid_func;
    }

    // コマンドを実行する.
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid() == false)
        {
            return false;
        }

        // NPCアイテム受け渡し.
        ItemModel hand_over_item = mNpc.GetHandOverItem();
        // Handing over an item takes priority over events and talk. The add result is passed on,
        // so the NPC can respond to a full inventory.
        if (hand_over_item != null)
        {
            response = mNpc.HandOverItem(SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(hand_over_item.Id, hand_over_item.Quality, hand_over_item.Count));
            return true;
        }

        // NPCイベント.
        EventModel event_model = SingletonMonoBehaviour<EventManager>.Instance.GetActiveNpcEvent(mNpc.Id, -1, false);
        if (event_model != null)
        {
            // HaveItemId -1 means the event needs no item and is queued straight away. The command
            // then returns false with no response.
            if (event_model.Master.HaveItemId == -1)
            {
                SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
            }
            else
            {
                // NPCがアイテムを所持している場合、アイテムを渡すと対象イベントが再生される.
                string message = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0000), event_model.HaveItemName);

                response = new ResponseModel(message, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

                ResponseModel response_yes = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0001));
                ResponseModel response_no = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0002));
                response_yes.FinishedCallback += () => 
                {
                    SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
                };
                response_no.AddNextResponse(Talk(false));
                response.AddNextResponse(response_yes);
                response.AddNextResponse(response_no);
                return true;
            }
            return false;
        }

        response = Talk(true);
        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5013_0000);
    }

    public override int GetButton()
    {
        return 37;
    }
    
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Talk;
    }

    public override string GetWarningMessage()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0037);
    }

    public override bool IsValid()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject))
        {
            return false;
        }

        if (mIsValidFunc == null)
        {
            return false;
        }
        if (mIsValidFunc.Invoke() == false)
        {
            return false;
        }

        return true;
    }

    public override bool IsValidForTutorial()
    {
        return true;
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

    /// <summary>
    /// is_allowed_quest is forced off during the tutorial, whatever the caller passes.
    /// </summary>
    private ResponseModel Talk(bool is_allowed_quest)
    {
        if (mNpc == null)
        {
            return null;
        }

        // チュートリアル中はクエストを発注しない
        if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial() == true)
        {
            is_allowed_quest = false;
        }

        return mNpc.Talk(
            SingletonMonoBehaviour<UserManager>.Instance.User.GetQuestNum(),
            SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather(),
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season,
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour,
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute,
            is_allowed_quest
            );
    }
}

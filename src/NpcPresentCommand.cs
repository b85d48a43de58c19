/*
 * Handles giving the held item to an NPC. Execute first checks IsValid. If an active NPC event
 * matches the held item, it either builds a refusal or consumes one item and queues the event.
 * Otherwise it checks whether the item completes the NPC's quest, records a Thanksgiving gift, and
 * lets NpcModel.ReceivePresent decide whether the gift is accepted. It then takes one item from
 * the hand, grants any quest reward, and returns a response chain from CreatePresentResponse. That
 * chain plays the player taking out the item, then the NPC's lines, then either the accept or the
 * refuse animation, with the UI input toggled along the way.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class NpcPresentCommand : AbstractCommand
{
    protected NpcModel mNpc;
    private IUnitController mUnitController;

    /// <summary>
    /// Supplied by the creator of the command; IsValid fails whenever it is null or returns false.
    /// </summary>
    private System.Func<bool>  mIsValidFunc;
    /// <summary>
    /// Holds the text from the most recent failing CanExecute. It is null until one fails.
    /// </summary>
    private string             mWarningMessage;

    public NpcPresentCommand(NpcModel npc, IUnitController unit, System.Func<bool> is_valid_func)
    {
        mNpc            = npc;
        mUnitController = unit;
        mIsValidFunc    = is_valid_func;
    }

    // コマンドを実行する.
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid() == false)
        {
            return false;
        }

        // An empty hand is already rejected by IsValid, so this id belongs to a real held item.
        int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
        // イベント中のアイテムが所持アイテムIDと一致する場合はイベントを再生する.
        EventModel event_model = SingletonMonoBehaviour<EventManager>.Instance.GetActiveNpcEvent(mNpc.Id, item_id, true);
        if (event_model != null)
        {
            // All four conditions are needed for a refusal: carnival data is held, the state is
            // neither None nor AfterEndEvent, and the current area is one of
            // EVENT_ITEM_NOT_RECEIVED_AREA_IDS.
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState != Define.Carnival.StateEnum.None && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState != Define.Carnival.StateEnum.AfterEndEvent && System.Array.IndexOf(Define.Map.EVENT_ITEM_NOT_RECEIVED_AREA_IDS, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId) != -1)
            {
                // The NPC's refusal line may be null when no text id is defined for the NPC, so an
                // empty NPC response stands in for it.
                ResponseModel refusal_response = CreateEventItemNotReceivedResponse(mNpc.Id) ?? new ResponseModel(string.Empty, mNpc.Id);
                // The refusal uses reward id -1 and is_quest false, and no item is taken from the
                // hand, so the player keeps it.
                response = CreatePresentResponse(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, mNpc.Id, item_id, -1, refusal_response, false, mNpc.Master.IsWildAnimal, false);
                return true;
            }

            // イベント開始権は予約型.
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1) == false)
            {
                return false;
            }
            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
            // Returns false with no response. The queued event plays in place of a gift dialogue,
            // and one held item has already been consumed.
            return false;
        }

        // クエストアイテムチェック.
        bool can_be_added    = false;
        bool is_tried_swap   = false;
        bool is_quest        = false;
        int  reward_item_id  = -1;

        // The quest branch runs only when the held item is exactly the requested item id.
        if (mNpc.HasQuest == true && mNpc.Quest.RequestItem.Id == item_id)
        {
            can_be_added = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(mNpc.Quest.RewardItem.Id, mNpc.Quest.RewardItem.Quality, mNpc.Quest.RewardItem.Count);
            if (can_be_added == false)
            {
                // The chained assignment means is_tried_swap is true only when the swap succeeded.
                // If the swap fails, both flags stay false and the present is handled without a
                // reward.
                can_be_added = is_tried_swap = TryQuestItemSwap();
            }
            reward_item_id = mNpc.Quest.RewardItem.Id;
            is_quest = true;
        }
        var giftIsPresented = false;
        // This is recorded before ReceivePresent runs and only for non-wild NPCs. Its result is
        // passed in as giftIsPresented.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsHeldCarnival && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Type == Define.Carnival.TypeEnum.Thanksgiving && item_id == Define.Carnival.Thanksgiving.PRESENT_ITEM_ID && !mNpc.Master.IsWildAnimal)
        {
            // 感謝祭のプレゼントは1人1日1回
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddThankGivingPresentNpc(mNpc.Id);
            giftIsPresented = true;
        }
        
        // The NPC counts as idle when its controller is not playing the Work action. The same
        // check decides which NPC animations CreatePresentResponse adds.
        bool is_idle = mUnitController.IsPlaying(Define.Action.Id.Work) == false;
        ResponseModel response_model;
        if (mNpc.ReceivePresent(item_id, can_be_added, giftIsPresented, is_idle, out response_model) == true)
        {
            //入れ替え済みの場合、アイテムは消費済み.
            if (is_tried_swap == false)
            {
                if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1) == false)
                {
                    return false;
                }
            }
            // A successful swap has already added the reward and likability inside
            // TryQuestItemSwap, so this branch runs only for the plain case where the reward
            // fitted.
            if (can_be_added == true && is_tried_swap == false)
            {
                SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(mNpc.Quest.RewardItem.Id, mNpc.Quest.RewardItem.Quality, mNpc.Quest.RewardItem.Count, -1);
                mNpc.AddLikabilityDegree(mNpc.Quest.Master.AdditionalLikability);
            }
            response = CreatePresentResponse(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, mNpc.Id, item_id, reward_item_id, response_model, true, mNpc.Master.IsWildAnimal, is_quest);
        }
        else
        {
            // On rejection nothing is taken from the hand, but reward_item_id and is_quest still
            // carry the quest values.
            response = CreatePresentResponse(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, mNpc.Id, item_id, reward_item_id, response_model, false, mNpc.Master.IsWildAnimal, is_quest);
        }
        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5012_0000);
    }

    public override int GetButton()
    {
        return 38;
    }
    
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Talk;
    }

    public override string GetWarningMessage()
    {
        return mWarningMessage;
    }

    /// <summary>
    /// An empty hand, a Reject status or a missing or false validity function each make the command
    /// unavailable.
    /// </summary>
    public override bool IsValid()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand() == null)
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

    /// <summary>
    /// Sleep or Nap is checked before Eat or Sit, so an NPC with both kinds of flags shows the
    /// sleeping message.
    /// </summary>
    public override bool CanExecute()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sleep | Define.Character.Npc.AI.StatusEnum.Nap))
        {
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0037);
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Eat | Define.Character.Npc.AI.StatusEnum.Sit))
        {
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0053);
            return false;
        }

        return true;
    }

    private ResponseModel CreatePresentResponse(int player_id, int npc_id, int item_id, int reward_item_id, ResponseModel npc_talk_response, bool is_receive_present, bool is_wild_animal, bool is_quest)
    {
        // Walks the first-branch chain to its last response. For example, A→B→C gives C, and the
        // accept or refuse animations are attached after the NPC's final line.
        ResponseModel follow_response = npc_talk_response;
        while (follow_response.NextResponseCount > 0)
        {
            follow_response = follow_response.NextResponses[0];
        }
        // Input is disabled when the NPC's lines end. The last step of each branch re-enables it,
        // either here, in npc_response_2, or in the quest reward chain.
        follow_response.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.DisableInput;

        if (is_receive_present == true)
        {
            // プレイヤーの動きは共通
            ResponseModel player_response_1 = new ResponseModel(string.Empty, player_id);
            player_response_1.SetAction(new ActionModel(Define.Action.Id.Idle), true);

            ResponseModel npc_response_1 = new ResponseModel(string.Empty, npc_id);
            // While the NPC is working, npc_response_1 and npc_response_2 stay as empty steps with
            // no action, so the working animation is not replaced.
            if (mUnitController.IsPlaying(Define.Action.Id.Work) == false)
            {
                if (is_wild_animal == true)
                {
                    npc_response_1.SetAction(new ActionModel(Define.Action.Id.Eat), false);
                }
                else
                {
                    npc_response_1.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id, true, UnitNodeHolder.TypeEnum.R_Item_loc), false);
                }
            }

            ResponseModel npc_response_2 = new ResponseModel(string.Empty, npc_id);
            if (mUnitController.IsPlaying(Define.Action.Id.Work) == false)
            {
                npc_response_2.SetAction(new ActionModel(Define.Action.Id.Idle), true);
            }
            follow_response.AddNextResponse(player_response_1);
            player_response_1.AddNextResponse(npc_response_1);
            npc_response_1.AddNextResponse(npc_response_2);

            // For a quest, input is re-enabled at the end of the reward chain instead of here, so
            // the player cannot act while the reward is handed over.
            if (is_quest == true)
            {
                ResponseModel quest_response = CreateQuestRewardResponse(player_id, npc_id, reward_item_id);
                npc_response_2.AddNextResponse(quest_response);
            }
            else
            {
                npc_response_2.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.EnableInput;
            }
        }
        else
        {
            // On refusal, the player puts the item back into the bag and returns to idle.
            ResponseModel player_response1 = new ResponseModel(string.Empty, player_id);
            player_response1.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

            ResponseModel player_response2 = new ResponseModel(string.Empty, player_id);
            player_response2.SetAction(new ActionModel(Define.Action.Id.Idle), true);

            follow_response.AddNextResponse(player_response1);
            player_response1.AddNextResponse(player_response2);
            player_response2.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.EnableInput;
        }

        // The chain returned to Execute starts here. It goes idle (input disabled when finished),
        // then bag out, then lift idle (input enabled when finished), then the NPC's talk, then
        // the branch attached above.
        ResponseModel player_response0 = new ResponseModel(string.Empty, player_id);
        player_response0.SetAction(new ActionModel(Define.Action.Id.Idle), true);
        player_response0.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.DisableInput;

        ResponseModel player_response3 = new ResponseModel(string.Empty, player_id);
        player_response3.SetAction(new ActionModel(Define.Action.Id.BagOut, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

        ResponseModel player_response4 = new ResponseModel(string.Empty, player_id);
        player_response4.SetAction(new ActionModel(Define.Action.Id.LiftIdle, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);
        player_response4.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.EnableInput;

        player_response0.AddNextResponse(player_response3);
        player_response3.AddNextResponse(player_response4);
        player_response4.AddNextResponse(npc_talk_response);

        return player_response0;
    }

    // NPCにクエストアイテムを渡した際、持ちアイテムと交換する.
    private bool TryQuestItemSwap()
    {
        // The held item is removed before the reward is added inside one inventory transaction.
        // This frees the slot the reward may need, and the rollback restores the item if either
        // step fails.
        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.BeginTransaction();
        ItemModel in_hand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();

        // The hand is non-null here because IsValid has already checked it before this is reached.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItem(in_hand.Id, in_hand.Quality, 1) == false)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.RollBack();
            return false;
        }

        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(mNpc.Quest.RewardItem.Id, mNpc.Quest.RewardItem.Quality, mNpc.Quest.RewardItem.Count, -1) == false)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.RollBack();
            // Only the failed-add path also refreshes the quick slots after rolling back.
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
            return false;
        }

        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Commit();
        // Likability is granted here on a successful swap. Execute skips its own grant whenever
        // is_tried_swap is true.
        mNpc.AddLikabilityDegree(mNpc.Quest.Master.AdditionalLikability);
        return true;
    }

    // 報酬アイテム入手時のResponse
    private ResponseModel CreateQuestRewardResponse(int player_id, int npc_id, int reward_item_id)
    {
        // The NPC takes the reward out of the bag unless it is working. The player then bags it,
        // and input is re-enabled when the player returns to idle.
        ResponseModel response0 = new ResponseModel(string.Empty, npc_id);
        if (mUnitController.IsPlaying(Define.Action.Id.Work) == false)
        {
            response0.SetAction(new ActionModel(Define.Action.Id.BagOut, reward_item_id, true, UnitNodeHolder.TypeEnum.R_Item_loc), false);
        }

        ResponseModel response1 = new ResponseModel(string.Empty, npc_id);
        if (mUnitController.IsPlaying(Define.Action.Id.Work) == false)
        {
            response1.SetAction(new ActionModel(Define.Action.Id.Idle), true);
        }

        ResponseModel response2 = new ResponseModel(string.Empty, player_id);
        response2.SetAction(new ActionModel(Define.Action.Id.BagIn, reward_item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

        ResponseModel response3 = new ResponseModel(string.Empty, player_id);
        response3.SetAction(new ActionModel(Define.Action.Id.Idle), true);
        response3.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.EnableInput;

        response0.AddNextResponse(response1);
        response1.AddNextResponse(response2);
        response2.AddNextResponse(response3);

        return response0;
    }

    private ResponseModel CreateEventItemNotReceivedResponse(int npc_id)
    {
        // A text id of -1 means the NPC has no refusal line. Returning null lets Execute
        // substitute an empty response.
        int text_id = Define.Character.GetEventItemNotReceivedTextId(npc_id);
        if (text_id == -1)
        {
            return null;
        }

        return new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(text_id), npc_id);
    }
}

/// <summary>
/// Action-state command for handing over the held item. It is valid only while the hand holds an
/// item that is not a tool, and it offers a single BagOut action for that item at the bag item
/// node. Executing it tries to reduce the held stack by one and returns whether that worked, with
/// no response. The command name comes from the text master, and the button is a fixed number.
/// </summary>
public class TutorialPresentCommand : AbstractCommand {

	public TutorialPresentCommand() {}

	public override bool Execute(out ResponseModel response) {
		response = null;
		return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1);
	}
	
	public override string GetCommandName() {
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5012_0000);
	}
	
	public override int GetButton() {
		return 38;
	}

	public override ActionModel[] GetActions() {
		return new ActionModel[] {
			new ActionModel(Define.Action.Id.BagOut, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		};
	}

	public override Define.Scene.Farm.StateEnum GetState() {
		return Define.Scene.Farm.StateEnum.Action;
	}
	
	public override bool IsValid() {
		var item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		return item != null && !item.IsTool;
	}

	private ResponseModel CreatePresentResponse(int player_id, int npc_id, int item_id, ResponseModel npc_talk_response, bool is_receive_present) {
		for( ; npc_talk_response.NextResponseCount > 0; npc_talk_response = npc_talk_response.NextResponses[0]) {}

		if(is_receive_present) {
			ResponseModel player_end_response = new ResponseModel(string.Empty, player_id);
			player_end_response.SetAction(new ActionModel(Define.Action.Id.Idle), true);
			ResponseModel npc_get_response = new ResponseModel(string.Empty, npc_id);
			npc_get_response.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id, true, UnitNodeHolder.TypeEnum.R_Item_loc), false);
			ResponseModel npc_end_response = new ResponseModel(string.Empty, npc_id);
			npc_end_response.SetAction(new ActionModel(Define.Action.Id.Idle), true);
			npc_get_response.AddNextResponse(npc_end_response);
			player_end_response.AddNextResponse(npc_get_response);
			npc_talk_response.AddNextResponse(player_end_response);
		} else {
			ResponseModel player_abayu_response = new ResponseModel(string.Empty, player_id);
			player_abayu_response.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
			ResponseModel player_end_response = new ResponseModel(string.Empty, player_id);
			player_end_response.SetAction(new ActionModel(Define.Action.Id.Idle), true);
			player_abayu_response.AddNextResponse(player_end_response);
			npc_talk_response.AddNextResponse(player_abayu_response);
		}

		ResponseModel out_response = new ResponseModel(string.Empty, player_id);
		out_response.SetAction(new ActionModel(Define.Action.Id.BagOut, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
		ResponseModel lift_idle_response = new ResponseModel(string.Empty, player_id);
		lift_idle_response.SetAction(new ActionModel(Define.Action.Id.LiftIdle, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);
		out_response.AddNextResponse(lift_idle_response);
		lift_idle_response.AddNextResponse(npc_talk_response);
		return out_response;
	}
}

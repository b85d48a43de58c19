/*
 * Refills the in-hand watering item. IsValid checks the held item is a watering item, and Execute
 * updates the quick slots, charges the item's usable count and returns a message response tagged
 * with the item id.
 */
using UnityEngine;

/// <summary> 空の瓶で水をくむ時の処理 </summary>
public class CustomActionDrawWaterCommand : AbstractCommand
{
	public CustomActionDrawWaterCommand()
	{
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;

		if (IsValid())
		{
			// The quick slots are updated before the in-hand item is read and charged on the next
			// line.
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand().ChargeUsableCount();

			response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5038_0001));
			response.SetItemId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());
			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5038_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		// The single entry at index 0 carries the held item id, for actions that select an item by
		// index from GetActions, as CustomActionPlayerAction does.
		return new ActionModel[]{
			new ActionModel(Define.Action.Id.None, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		};
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override bool IsValid()
	{
		return Define.Item.IsWateringItem(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());
	}
}

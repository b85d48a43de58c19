/*
 * Puts the bee held in the player's hand into an empty beehive by passing the floor id to a
 * callback supplied by the caller. The command itself changes no state and always leaves the
 * response null.
 */
using System;

public class FurnitureBeehiveSetCommand : AbstractCommand
{
	private BeehiveController mBeehiveController;

	private int mFloorId;

	private Func<int, bool> mExecuteCallback;

	public FurnitureBeehiveSetCommand(BeehiveController controller, int floor_id, Func<int, bool> execute_callback)
	{
		this.mBeehiveController = controller;
		this.mFloorId = floor_id;
		this.mExecuteCallback = execute_callback;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		if (this.mExecuteCallback == null)
		{
			return false;
		}
		if (!this.IsValid())
		{
			return false;
		}
		// The callback's return value is the command's result.
		return this.mExecuteCallback(this.mFloorId);
	}

	public override string GetCommandName()
	{
		ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_BEE);
		// The label is a text template filled with the bee item's localized name.
		return string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5057_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId));
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		return new ActionModel[]
		{
			new ActionModel(Define.Action.Id.BagOut, Define.Item.ID_BEE, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		};
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Action;
	}

	public override bool IsValid()
	{
		// Valid only when a controller exists, no bees are set yet, and the item in hand is a bee.
		if (this.mBeehiveController == null || this.mBeehiveController.IsBeeSet())
		{
			return false;
		}
		ItemModel itemInHand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		return itemInHand != null && itemInHand.Id == Define.Item.ID_BEE;
	}
}

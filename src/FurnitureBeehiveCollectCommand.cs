/*
 * Collects honey from a beehive into the player's inventory, then passes the floor id to a
 * callback supplied by the caller; the callback's result becomes the command's result. IsValid
 * requires the hive to report collectable honey, and CanExecute requires room for one honey.
 * GetActions supplies a bag-in action for the honey item.
 */
using System;

public class FurnitureBeehiveCollectCommand : AbstractCommand
{
	private BeehiveController mBeehiveController;

	private int mFloorId;

	private Func<int, bool> mExecuteCallback;

	public FurnitureBeehiveCollectCommand(BeehiveController controller, int floor_id, Func<int, bool> execute_callback)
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
		// The honey is added before the response is built and the callback runs, so a false
		// callback result leaves the item in the inventory. A failed add returns false with a null
		// response.
		if (!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(Define.Item.ID_HONEY, 1, 1, -1))
		{
			return false;
		}
		ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_HONEY);
		response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5059_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId)));
		// The response carries the honey item id alongside its formatted message.
		response.SetItemId(item.Id);
		return this.mExecuteCallback(this.mFloorId);
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5058_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		return new ActionModel[]
		{
			new ActionModel(Define.Action.Id.BagIn, Define.Item.ID_HONEY, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		};
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Action;
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
	}

	public override bool IsValid()
	{
		// A null controller makes the command invalid rather than throwing.
		return this.mBeehiveController != null && this.mBeehiveController.CanCollectHoney();
	}

	public override bool CanExecute()
	{
		return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(Define.Item.ID_HONEY, 1, 1);
	}
}

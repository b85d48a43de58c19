/// <summary>
/// Reports on a beehive without changing anything. When the hive has no bees, Execute builds a
/// narration naming the bee item; when it has bees, the narration names honey. The response is
/// addressed with the player's id, and IsValid gates the command on the item in hand and the hive
/// state.
/// </summary>
public class FurnitureBeehiveCheckCommand : AbstractCommand
{
	private BeehiveController mBeehiveController;

	public FurnitureBeehiveCheckCommand(BeehiveController controller)
	{
		this.mBeehiveController = controller;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		// Any valid call returns true, whichever message is chosen; an invalid call returns false
		// with a null response.
		if (this.IsValid())
		{
			if (!this.mBeehiveController.IsBeeSet())
			{
				ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_BEE);
				string message = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0035), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId));
				response = new ResponseModel(message, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
			}
			else
			{
				ItemMasterModel item2 = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_HONEY);
				string message2 = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0036), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item2.NameId));
				response = new ResponseModel(message2, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
			}
			return true;
		}
		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override bool IsValid()
	{
		ItemModel itemInHand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// True when the hand is empty or holds anything but a bee, when there is no controller, or
		// when the hive has bees but no honey ready. A bee in hand together with an empty hive, or
		// with honey ready, makes it false.
		return itemInHand == null || itemInHand.Id != Define.Item.ID_BEE || this.mBeehiveController == null || (this.mBeehiveController.IsBeeSet() && !this.mBeehiveController.CanCollectHoney());
	}
}

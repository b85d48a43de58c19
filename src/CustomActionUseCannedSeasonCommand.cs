/*
 * Asks whether to use the canned-season item in hand, and if the player confirms, consumes one and
 * sets the current map's limited season to that can's season. Execute returns a yes/no text dialog
 * response, and the dialog's callbacks finish the work later.
 */
using UnityEngine;

public class CustomActionUseCannedSeasonCommand : AbstractCommand
{
	private UsableCannedSeasonPointController mCustomActionPointController;

	/// <summary>
	/// Kept from Execute so that the positive callback can add the follow-up response to the same
	/// chain.
	/// </summary>
	private ResponseModel mResponse;

	//========================================

	public CustomActionUseCannedSeasonCommand (UsableCannedSeasonPointController controller)
	{
		mCustomActionPointController=controller;
	}

	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;
		if(IsValid())
		{
			var argument = new TextDialogUIController.Argument
			(
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1307_0000),
				new string[]
				{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001)
				},
				SelectedPositiveCallback,
				SelectedNegativeCallback
			);
			mResponse=new ResponseModel
			(
				Define.UI.TypeEnum.TextDialog,
				argument
			);
			response=mResponse;
			return true;
		}
		return false;
	}
	//========================================

	public override string GetCommandName ()
	{
		return string.Format
		(
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5041_0000),
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand()
		);
	}
	//========================================
	
	public override int GetButton ()
	{
		return Define.UI.INPUT_B;
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}
	//========================================

	public override bool IsValid ()
	{
		// The command is valid only when the held item is a canned season whose season differs
		// from the map's current limited season; using a can of the season already in effect is
		// invalid.
		if(!Define.Item.IsCannedSeason(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
		{
			return false;
		}

		if(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.LimitedSeason
		!=Define.Item.CannedSeasonToSeasonEnum(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
		{
			return true;
		}
		return false;
	}
	//========================================

	private void SelectedPositiveCallback ()
	{
		// The item is read before the stack is reduced, so its Id and Name can still be used for
		// the season change and the gadget response.
		var item=SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		if
		(
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1)
		)
		{
			// The season changes only if one item was actually removed, but the play action and
			// the gadget response are added in either case.
			SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.ChangeLimitedSeason(Define.Item.CannedSeasonToSeasonEnum(item.Id));
		}
		mCustomActionPointController.SetPlayAction();
		mResponse.AddNextResponse
		(
			ResponseUtility.CreateUsingGadgetResponse
			(
				item.Id,
				item.Name,
				new ResponseModel(Define.Sound.Id.ID_8000600)
			)
		);
		// Both answers pop every UI layer except the bottom one, which closes the dialog.
		SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
	}

	private void SelectedNegativeCallback ()
	{
		mCustomActionPointController.SetCancelAction();
		SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
	}
}

/*
 * Ships the held stack into the shipping box. As much of the stack as the box accepts is moved,
 * and the same count is removed from the hand. The result is a message with the item name and
 * count, tagged with the item id.
 */
using UnityEngine;

public class ShippingAllCommand : AbstractCommand
{
	private ShippingBoxController mShippingBoxController;

	/// <summary>
	/// Set in Execute so that GetActions can show the shipped item at the bag node; it stays -1
	/// until the first run.
	/// </summary>
	private int mItemId=-1;

	//========================================

	public ShippingAllCommand (ShippingBoxController controller)
	{
		mShippingBoxController=controller;
	}
	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;

		if(IsValid())
		{
			mItemId=SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

			// The play action is set before the shipping is attempted, so it is already set even
			// if the attempt fails.
			mShippingBoxController.SetPlayAction();

			// インベントリのアイテムを出荷箱に入れる

			var item=SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
			// The returned count is what the box accepted; for example, 3 accepted out of 10 held
			// reduces the hand by 3.
			var added_count=SingletonMonoBehaviour<UserManager>.Instance.User.AddShippingItem(item);

			if
			(
				added_count==0
				|| !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(added_count)
			)
			{
				// Fails when nothing was accepted, or when the hand could not be reduced by the
				// accepted count.
				return false;
			}

			// 会話レスポンスを作成する

			response=new ResponseModel
			(
				string.Format
				(
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5039_0003),
					item.Name,
					added_count
				)
			);

			// カメラ補正用のアイテム ID を設定する

			response.SetItemId(item.Id);
			return true;
		}
		return false;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5039_0000);
	}
	//========================================

	public override int GetButton ()
	{
		return 39;
	}
	//========================================

	public override ActionModel[] GetActions ()
	{
		return new ActionModel[]
		{
			new ActionModel
			(
				Define.Action.Id.None,
				mItemId,
				true,
				UnitNodeHolder.TypeEnum.Bag_Item_loc
			),

		};
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}
	//========================================

	public override string GetWarningMessage ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0024);
	}
	//========================================

	public override bool CanExecute()
	{
		// Executable only while the box is not full; validity depends only on the held item.
		return !(SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.IsFull());
	}
	//========================================

	public override bool IsValid ()
	{
		var item=SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();

		// Valid only when something is held and its master data allows it to be sold.
		return (item!=null && item.Master.CanSell);
	}
}

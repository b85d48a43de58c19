/*
 * Ships the item in hand through a quantity dialog. IsValid needs a sellable item in hand, and
 * CanExecute needs a shipping box that is not full. Execute remembers the item id for GetActions,
 * triggers the box's play action and returns a response that opens the count dialog. Confirming
 * the dialog adds the chosen count to the box, removes the accepted amount from the hand and
 * appends a result message. Declining drops any follow-up and cancels the box action.
 */
using UnityEngine;

public class ShippingSelectQuantityCommand : AbstractCommand
{
	private ShippingBoxController mShippingBoxController;

	private int mItemId = -1;

	public ShippingSelectQuantityCommand(ShippingBoxController controller)
	{
		mShippingBoxController = controller;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		if (IsValid())
		{
			// 選択中のアイテム
			ItemModel selectingItem = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
			mItemId = selectingItem.Id;

			mShippingBoxController.SetPlayAction();

			// 選択中アイテムが指定できる数
			int itemSpace = SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.GetAddableCount(selectingItem.SellingPrice);

			// Declared before the dialog argument so both callbacks can reach the response created
			// after it; the callbacks run only later, once it is assigned.
			ResponseModel secondResponse = null;

			// 選択ウィンドウ
			SelectItemCountDialogUIController.Argument secondResponseUiArg = new SelectItemCountDialogUIController.Argument(
				item: selectingItem,   // 選択したアイテム情報
				min_count: 1,                         // 出荷できる最小数
				max_count: Mathf.Min(itemSpace, selectingItem.Count),   // 出荷できる最大数
				text: string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1300_0000), selectingItem.Name) // メッセージ文
				, is_confirm: true // 確認する
				, confirm_text: SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1309_0000) // 確認メッセージ
				, positive_callback: (int count) => // 出荷する
				{
					// AddShippingItem returns the count the box took, and that number, not the
					// chosen count, is what is removed from the hand.
					int removeItemCount = SingletonMonoBehaviour<UserManager>.Instance.User.AddShippingItem(new ItemModel(selectingItem.Id, selectingItem.Quality, count));
				
					// 何も減らなかったら持ち物は処理しない
					if (removeItemCount == 0 || !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(removeItemCount))
					{
						mShippingBoxController.SetCancelAction();
					}
					else
					{
						ResponseModel thirdResponse = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5039_0003), selectingItem.Name, removeItemCount));
					
						thirdResponse.SetItemId(selectingItem.Id);
						// The result message is linked after the dialog response.
						secondResponse.AddNextResponse(thirdResponse);
					}
					SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
				},
				negative_callback: () => // やめる
				{
					secondResponse.ClearNextResponses();
					mShippingBoxController.SetCancelAction();
					SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
				}
			);

			secondResponse = new ResponseModel(Define.UI.TypeEnum.SelectItemCountDialog, secondResponseUiArg);

			response = secondResponse;
			
			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5039_0001);
	}

	public override int GetButton()
	{
		return 41;
	}

	public override ActionModel[] GetActions()
	{
		ActionModel action = new ActionModel(Define.Action.Id.None, mItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc);

		return new ActionModel[] { action };
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0024);
	}

	public override bool CanExecute()
	{
		return !SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.IsFull();
	}

	public override bool IsValid()
	{
		ItemModel selectingItem = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		return selectingItem != null && selectingItem.Master.CanSell;
	}
}

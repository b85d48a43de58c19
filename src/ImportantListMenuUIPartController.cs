/*
 * Shows the user's important items in a virtualized table. Initialize copies the non-null item
 * slots into a list, binds the create and update callbacks to it, and shows an info text only when
 * the list is empty. Up and down input scrolls the table unless it is already moving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImportantListMenuUIPartController : MenuContentUIPartController{
	[SerializeField]
	private UITableViewMultiController mTableViewMultiController;
	[SerializeField]
	private Text mTextInfo;
	/// <summary>
	/// Packed list of non-null slots, so a table index is not the slot index; it is cleared and
	/// refilled on Initialize.
	/// </summary>
	private List<ItemModel> mListImportantItemModel = new List<ItemModel>();

	public override void Initialize() {
		if(IsInitialized){
			return;
		}

		if(mTextInfo != null){
			mTextInfo.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0113);
		}
		mTableViewMultiController.Initialize();
		// Both callbacks receive a table index into mListImportantItemModel and the row object,
		// which must carry a PictureBookListPanelUIPartController.
		mTableViewMultiController.Setup(CreateImportantList, UpdateImportantList);
		mListImportantItemModel.Clear();
		ItemModel[] item_model_array = SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.Slots;

		for (int i = 0; i < item_model_array.Length; ++i) {
			if (item_model_array[i] != null) {
				mListImportantItemModel.Add(item_model_array[i]);
			}
		}
		// Row count comes from the packed list; the second argument is passed as 0.
		mTableViewMultiController.SetData(mListImportantItemModel.Count, 0);
		UpdateTextInfo(mListImportantItemModel.Count == 0);
		base.Initialize();
	}

	public override void MoveUpAction() {
		ScrollBack();
	}

	public override void MoveDownAction() {
		ScrollFront();
	}

    /// <summary>
    /// The info text is visible only when there are no important items.
    /// </summary>
    private void UpdateTextInfo(bool is_slot_null){
        mTextInfo.gameObject.SetActive(is_slot_null);
	}

    /// <summary>
    /// Builds a row's name and sprite; the lithography item uses the count-formatted name instead
    /// of its plain name.
    /// </summary>
    private void CreateImportantList(int index, GameObject create_object){
		var item_panel = create_object.GetComponent<PictureBookListPanelUIPartController>();
		if(mListImportantItemModel[index].Master.Id == Define.Item.ID_LITHOGRAPHY){
			item_panel.SetName(AddCountInLithographyName(index));
		}else{
			item_panel.SetName(mListImportantItemModel[index].Name);
		}
		item_panel.SetSprite(mListImportantItemModel[index].Master.Id, mListImportantItemModel[index].Master.AtlasId);
	}

    private void UpdateImportantList(int index, GameObject update_object){
		var item_panel = update_object.GetComponent<PictureBookListPanelUIPartController>();
		if(mListImportantItemModel[index].Master.Id == Define.Item.ID_LITHOGRAPHY){
			item_panel.SetName(AddCountInLithographyName(index));
		}else{
			item_panel.SetName(mListImportantItemModel[index].Name);
		}
		item_panel.SetSprite(mListImportantItemModel[index].Master.Id, mListImportantItemModel[index].Master.AtlasId);
	}

	/// <summary>
	/// Input is ignored while the table is still scrolling. ScrollBack receives end = -1 by ref,
	/// and its result is not read.
	/// </summary>
	private void ScrollBack(){
		if (mTableViewMultiController.IsMoving()) {
			return;
		}
		int end = -1;
		mTableViewMultiController.ScrollBack(ref end);
	}

	private void ScrollFront(){
		if (mTableViewMultiController.IsMoving()) {
			return;
		}
		int end = -1;
		mTableViewMultiController.ScrollFront(ref end);
	}

	/// <summary>
	/// Formats the text-master pattern with the item name as {0} and the total lithography count
	/// from the user's important slots as {1}.
	/// </summary>
	private string AddCountInLithographyName(int index){
		return string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0108), mListImportantItemModel[index].Name, SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.GetItemCount(Define.Item.ID_LITHOGRAPHY));
	}
}

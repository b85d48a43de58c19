/* ファイル概要
 * クラフトアイテムリストを操作するクラス
 * ひとまず、クラフト、建築用のものを作成する。
 * POPUPで選んだタブごとのアイテムを選択できる、ショップ、クラフトはこれを使う。
 */
using UnityEngine;

/// <summary>
/// Builds the craft-shop screen from four UI parts: a craft list fed with the shop entries, a shop
/// window with the shop name, money and the selected entry's explanation, a button grid, and a
/// component list for materials. Choosing an entry opens a CraftListTradeDialogUIController. Its
/// bought callback forwards the entry and quantity to the caller, then refreshes money and list.
/// Input goes to the craft list until the materials button hands it to the component list, whose
/// initialization callback hands it back.
/// </summary>
public class CraftListUIController : UIController
{
    public class Argument : UIArgument
    {
        public Argument(string shop_name,
                        CraftShopItemDataModel[] shop_item_datas,
                        System.Action<CraftShopItemDataModel, int> bought_item)
        {
            ShopName = shop_name;
            ShopItemDatas = shop_item_datas;
            OnBoughtItemCallback = bought_item;
        }
        public string ShopName { get; private set; }
        public CraftShopItemDataModel[] ShopItemDatas { get; private set; }
        public System.Action<CraftShopItemDataModel, int> OnBoughtItemCallback { get; private set; }
    }

    /// <summary>
    /// Code for the materials button, given to the button grid alongside the submit and cancel
    /// codes and checked in InputButtonDownCallback.
    /// </summary>
    private const int CONFIRM_COMPONENT_BUTTON = 10;

    private ShopWindowUIPartController mShopWindowUIPartController;
    private CraftListUIPartController mCraftListUIPartController;
    private ButtonGridUIPartController mButtonGrid;

    private ComponentListUIPartController  mComponentListUIPartController;
    private ButtonInformationController mComponentListButtonInformationController;

    private CraftShopItemDataModel[] mShopItemDatas;
    private System.Action<CraftShopItemDataModel, int> mOnBoughtItemCallback;

    public override void Initialize(UIArgument arg)
    {
        // Only the craft list is registered for input at start. The component list is registered
        // later, on demand.
        mCraftListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.CraftList, base.transform) as CraftListUIPartController;
        AttachUIParts(mCraftListUIPartController);
        RegisterActionTargetUIPart(mCraftListUIPartController);

        mShopWindowUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopWindow, base.transform) as ShopWindowUIPartController;
        AttachUIParts(mShopWindowUIPartController);

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);

        // Componentリスト部分
        mComponentListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ComponentList, base.transform) as ComponentListUIPartController;
        AttachUIParts(mComponentListUIPartController);


        // ButtonGrid
        if (mButtonGrid != null)
        {
            string[] button_texts = { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0049),
                                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003),};
            mButtonGrid.Initialize();
            // Texts and codes pair by position: the first text goes with submit, the second with
            // the materials button, and the third with cancel.
            mButtonGrid.SetButtonInformations(button_texts, new int[] { UIController.SUBMIT_BUTTON, CONFIRM_COMPONENT_BUTTON,UIController.CANCEL_BUTTON });
        }

        Argument cast_arg = arg as Argument;
        if (cast_arg != null)
        {
            mShopItemDatas = cast_arg.ShopItemDatas;
            mOnBoughtItemCallback = cast_arg.OnBoughtItemCallback;

            if (mShopWindowUIPartController != null)
            {
                mShopWindowUIPartController.Initialize(cast_arg.ShopName, -1);
                mShopWindowUIPartController.SetListUIPart(mCraftListUIPartController);
            }

            // Without shop data, the list is neither wired to handlers nor initialized.
            if ((mCraftListUIPartController != null) &&
                (mShopItemDatas != null))
            {
                // Handlers are attached before Initialize, so anything the list reports while
                // initializing already reaches them.
                mCraftListUIPartController.OnSelectedItemCallback += OnSelectedShopItem;
                mCraftListUIPartController.OnSetItemExplainCallback += mShopWindowUIPartController.SetShopItemExplain;
                mCraftListUIPartController.Initialize(mShopItemDatas);
            }
        }

        if (mComponentListUIPartController != null){
            // This callback returns input to the craft list. It is the only place that undoes the
            // switch made in InputButtonDownCallback.
            mComponentListUIPartController.Initialize(() =>
            {
                RegisterActionTargetUIPart(mCraftListUIPartController);
            });

            // A one-entry footer inside the component list, whose single label is mapped to the
            // cancel code.
            mComponentListButtonInformationController = new ButtonInformationController(mComponentListUIPartController.ButtonInfoRoot, 1);
			mComponentListButtonInformationController.SetButtonInformations(new string[]{SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)},
                                                                            new int[]{UIController.CANCEL_BUTTON});
		}
    }

    /// <summary>
    /// Called after each purchase so the shown money and the list entries reflect what was spent.
    /// </summary>
    private void RefreshShopItems() {
        mShopWindowUIPartController.UpdatePlayerMoney();
        mCraftListUIPartController.RefreshShopItems();
    }

    /// <summary>
    /// Copies the selected entry into a trade dialog argument. data.MaterialItems is passed as the
    /// same array, so the dialog's temporary count scaling acts on these elements.
    /// </summary>
    private void OnSelectedShopItem(CraftShopItemDataModel data)
    {
            CraftListTradeDialogUIController.Argument argument = new CraftListTradeDialogUIController.Argument(data.ItemType, 
                                                                                                        data.Name, 
                                                                                                        data.AtlasId, 
                                                                                                        data.SpriteId, 
                                                                                                        data.AppendText, 
                                                                                                        data.MaterialItems, 
                                                                                                        data.Price,
                                                                                                        data.ItemId,
                                                                                                        data.IsNeedToEmptyInventory,
                                                                                                    (int num) =>
                                                                                                        {
                                                                                                            // Invoked without a null check, so the Argument must
                                                                                                            // supply OnBoughtItemCallback whenever a purchase
                                                                                                            // can complete.
                                                                                                            mOnBoughtItemCallback(data, num);
                                                                                                            // 購入後は必ずリフレッシュ
                                                                                                            RefreshShopItems();
                                                                                                    }, () =>
                                                                                                        {
                                                                                                            // Pops the top screen, which is the trade dialog
                                                                                                            // when it is still on top.
                                                                                                            SingletonMonoBehaviour<UIManager>.Instance.Pop();
                                                                                                        });
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.CraftListTradeDialog, argument);

    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);

        // Acts only while the craft list is open and the component list is not already shown, so
        // repeated presses do nothing.
        if (buttons.Has(CONFIRM_COMPONENT_BUTTON) && ! mCraftListUIPartController.IsClose)
		{
            if (!mComponentListUIPartController.IsShow){
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mComponentListUIPartController.OpenSE);
                // Shows the materials of the list's current item, then moves input to the
                // component list.
                mComponentListUIPartController.ShowComponentItems(mCraftListUIPartController.CurrentItem.MaterialItems);
                RegisterActionTargetUIPart(mComponentListUIPartController);
            }
		}
	}
}

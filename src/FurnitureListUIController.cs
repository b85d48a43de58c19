/*
 * Drives a shop screen that lists craftable items, grouped into tabs by category. Initialize
 * builds the list, tab, window, button-grid and component-list parts. It fills mShopTabItemDic
 * from the argument, shows one group, and gives the tab part the category keys together with
 * ChangeTabAction. Selecting an item opens a trade dialog, and its purchase callback forwards to
 * the caller's callback and then refreshes money and list. InputButtonDownCallback moves tabs and
 * opens the material list. Input focus passes between the furniture list and the component list
 * through RegisterActionTargetUIPart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FurnitureListUIController : UIController
{
	public class Argument : UIArgument
	{
		public Argument(string shop_name, CraftShopItemDataModel[] shop_item_datas, Action<CraftShopItemDataModel, int> bought_item)
		{
			ShopName = shop_name;
			ShopItemDatas = shop_item_datas;
			OnBoughtItemCallback = bought_item;
		}

		public string ShopName { get; private set; }

		public CraftShopItemDataModel[] ShopItemDatas { get; private set; }

		public Action<CraftShopItemDataModel, int> OnBoughtItemCallback { get; private set; }
	}

	/// <summary>
	/// Button ids checked with InputButtonModel.Has. The left and right ids step the tab, and
	/// CONFIRM_COMPONENT_BUTTON opens the material list for the current item.
	/// </summary>
	private static readonly int TAB_MOVE_LEFT_BUTTON = 3;
	private static readonly int TAB_MOVE_RIGHT_BUTTON = 4;
	private static readonly int CONFIRM_COMPONENT_BUTTON = 10;

	private ShopWindowUIPartController mShopWindowUIPartController;
	private FurnitureListUIPartController mFurnitureListUIPartController;

	private ButtonGridUIPartController mButtonGrid;

	private CraftShopItemDataModel[] mShopItemDatas;
	private Action<CraftShopItemDataModel, int> mOnBoughtItemCallback;

	private ShopTabUIPartController mShopTabUIPartController;
	/// <summary>
	/// Maps a category value to its items, kept in the order they appeared in ShopItemDatas. Tab
	/// names and tab values are both taken from this dictionary's keys.
	/// </summary>
	private Dictionary<int, List<CraftShopItemDataModel>> mShopTabItemDic;

	private ComponentListUIPartController mComponentListUIPartController;
	private ButtonInformationController mComponentListButtonInformationController;

	public override void Initialize(UIArgument arg)
	{
		// The furniture list is made the action target here, so it receives input until the
		// component list is registered in its place.
		mFurnitureListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.FurnitureList, base.transform) as FurnitureListUIPartController;
		AttachUIParts(mFurnitureListUIPartController);
		RegisterActionTargetUIPart(mFurnitureListUIPartController);

		mShopTabUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopTab, base.transform) as ShopTabUIPartController;
		AttachUIParts(mShopTabUIPartController);
		mShopWindowUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopWindow, base.transform) as ShopWindowUIPartController;
		AttachUIParts(mShopWindowUIPartController);

		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
		AttachUIParts(mButtonGrid);

		mComponentListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ComponentList, base.transform) as ComponentListUIPartController;
		AttachUIParts(mComponentListUIPartController);

		// Texts and ids are paired by position: the first text goes with SUBMIT_BUTTON, the second
		// with CONFIRM_COMPONENT_BUTTON and the third with CANCEL_BUTTON.
		if (mButtonGrid != null)
		{
			string[] button_names = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0049),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
			};
			mButtonGrid.Initialize();
			mButtonGrid.SetButtonInformations(button_names, new[] { SUBMIT_BUTTON, CONFIRM_COMPONENT_BUTTON, CANCEL_BUTTON });
		}

		FurnitureListUIController.Argument args = arg as FurnitureListUIController.Argument;

		if (args != null)
		{
			mShopItemDatas = args.ShopItemDatas;
			// Items are grouped by Category, and each distinct category becomes one tab. An empty
			// ShopItemDatas leaves the dictionary empty, and the initial list below is empty.
			mShopTabItemDic = new Dictionary<int, List<CraftShopItemDataModel>>();

			foreach (CraftShopItemDataModel data in mShopItemDatas)
			{
				int category = data.Category;

				// A category gets its list the first time it is seen. For example, items with
				// categories 2, 5, 2 give key 2 with two items and key 5 with one.
				if (!mShopTabItemDic.ContainsKey(category))
				{
					mShopTabItemDic.Add(category, new List<CraftShopItemDataModel>());
				}

				mShopTabItemDic[category].Add(data);
			}

			mOnBoughtItemCallback = args.OnBoughtItemCallback;

			if (mShopWindowUIPartController != null)
			{
				mShopWindowUIPartController.Initialize(args.ShopName, -1);

				mShopWindowUIPartController.SetTabUIPart(mShopTabUIPartController);
				mShopWindowUIPartController.SetListUIPart(mFurnitureListUIPartController);
			}

			if (mFurnitureListUIPartController != null && mShopItemDatas != null)
			{
				mFurnitureListUIPartController.OnSelectedItemCallback += OnSelectedShopItem;
				// The list part reports item explanations straight to the window part, so this
				// controller does not relay them.
				mFurnitureListUIPartController.OnSetItemExplainCallback += mShopWindowUIPartController.SetShopItemExplain;
				// Takes the dictionary's first enumerated entry, which is also the first key named
				// in the tab loop below, so the initial list matches the first tab name.
				List<CraftShopItemDataModel> contents = mShopTabItemDic.Count > 0 ? mShopTabItemDic.First().Value : new List<CraftShopItemDataModel>();
				mFurnitureListUIPartController.Initialize(contents);
			}

			if (mShopTabUIPartController != null)
			{
				TextMasterCollection textMaster = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster;

				string[] tabNames = new string[mShopTabItemDic.Count];
				int i = 0;

				// Names are written in the dictionary's key order, so tabNames[i] belongs to the
				// i-th enumerated category.
				foreach (int index in mShopTabItemDic.Keys)
				{
					// Each key is a category id, looked up in the furniture master to get its name
					// text id.
					FurnitureCategoryMasterModel model = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurnitureCategory(index);
					tabNames[i] = textMaster.GetText(model.NameId);
					++i;
				}

				mShopTabUIPartController.Initialize(tabNames, mShopTabItemDic.KeyToArray(), ChangeTabAction);
			}
		}

		if (mComponentListUIPartController != null)
		{
			// When the component list invokes this callback, the furniture list becomes the action
			// target again and gets input back.
			mComponentListUIPartController.Initialize(() =>
			{
				RegisterActionTargetUIPart(mFurnitureListUIPartController);
			});

			// The component list has its own button info area, holding a single cancel entry.
			mComponentListButtonInformationController = new ButtonInformationController(mComponentListUIPartController.ButtonInfoRoot, 1);
			mComponentListButtonInformationController.SetButtonInformations(
				new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) },
				new int[] { CANCEL_BUTTON });
		}
	}

	/// <summary>
	/// 所持金とお店のリスト更新を行うメソッド.
	/// </summary>
	private void RefreshShopItems()
	{
		// Called after each purchase so that the shown money and the item list reflect the new
		// state.
		mShopWindowUIPartController.UpdatePlayerMoney();
		mFurnitureListUIPartController.RefreshShopItems();
	}

	/// <summary>
	/// 商品が選択された際に呼ばれるメソッド.
	/// </summary>
	/// <param name="data"> 選択された商品. </param>
	private void OnSelectedShopItem(CraftShopItemDataModel data)
	{
		// The dialog receives copies of the item's display and cost fields. The first callback
		// receives the bought quantity, and the second closes the dialog by popping the UI stack.
		CraftListTradeDialogUIController.Argument args = new CraftListTradeDialogUIController.Argument(
			data.ItemType,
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
				// The caller's callback runs before the refresh, so any change it makes is visible
				// in the refreshed money and list.
				mOnBoughtItemCallback(data, num);
				RefreshShopItems();
			},
			() =>
			{
				SingletonMonoBehaviour<UIManager>.Instance.Pop();
			});
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.CraftListTradeDialog, args);
	}
	public override void InputButtonDownCallback(InputButtonModel buttons)
	{
		// Input is ignored while either the list or the tabs are moving, so a tab change or
		// selection cannot start during an animation.
		if (mFurnitureListUIPartController.IsMoving())
		{
			return;
		}

		if (mShopTabUIPartController.IsMoving())
		{
			return;
		}

		// The base class handles the press first; the branches below only add tab and component
		// behaviour.
		base.InputButtonDownCallback(buttons);

		if (buttons.Has(TAB_MOVE_LEFT_BUTTON))
		{
			// Tab changes are ignored while the component list object is active.
			if (!mComponentListUIPartController.gameObject.activeSelf)
			{
				mShopTabUIPartController.DecrementTabIndex();
				// ChangeTabAction plays the tab sound and reloads the list for the new TabValue.
				ChangeTabAction();
			}
		}
		else if (buttons.Has(TAB_MOVE_RIGHT_BUTTON))
		{
			if (!mComponentListUIPartController.gameObject.activeSelf)
			{
				mShopTabUIPartController.IncrementTabIndex();
				ChangeTabAction();
			}
		}
		else if (buttons.Has(CONFIRM_COMPONENT_BUTTON))
		{
			// The component list opens only while the furniture list is not closed and the
			// component list is not already shown. It then shows the current item's MaterialItems
			// and takes input focus.
			if (mFurnitureListUIPartController.IsClose == false)
			{
				if (mComponentListUIPartController.IsShow == false)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mComponentListUIPartController.OpenSE);
					mComponentListUIPartController.ShowComponentItems(mFurnitureListUIPartController.CurrentItem.MaterialItems);

					RegisterActionTargetUIPart(mComponentListUIPartController);
				}
			}
		}
	}
	private void UpdateContents()
	{
		int tabValue = mShopTabUIPartController.TabValue;
		// TabValue must be a key in mShopTabItemDic. The tab part was given the dictionary keys as
		// its values, which keeps this lookup valid.
		mFurnitureListUIPartController.Initialize(mShopTabItemDic[tabValue]);
	}

	private void ChangeTabAction()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mFurnitureListUIPartController.ChangeTabSE);
		UpdateContents();
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップUIシーケンスコントローラ.
/// 購入リストに特化したショップUIシーケンスコントローラを管理します.
/// </summary>
public class ShopListUIController : UIController 
{
	//=================================================================================
	// 定数変数
	//=================================================================================
	private static readonly int[] FARM_SHOP_TOP_BUTTON = {UIController.SUBMIT_BUTTON , UIController.CANCEL_BUTTON};

	//=================================================================================
	// 引数クラス
	//=================================================================================
	public class Argument : UIArgument
    {
		/// <summary>
		/// ショップ名.
		/// </summary>
		public string ShopName { get; private set; }

		/// <summary>
		/// ショップで購入できるアイテム一覧データ.
		/// </summary>
		public ShopItemDataModel[] ShopItemDatas { get; private set; }

        /// <summary>
		/// 取引に使用するアイテムID（Goldならば-1）.
		/// </summary>
        public int TradeItemId { get; private set; }

		/// <summary>
		/// 購入後の通知処理.
		/// </summary>
		public System.Action<ShopItemDataModel, int> BoughtCallback { get; private set; }

        /// <summary>
        /// Holds the inputs for a shop screen; trade_item_id of -1 means prices are paid in money,
        /// any other value is the id of the item used as currency.
        /// </summary>
        public Argument(string shop_name,
						ShopItemDataModel[] shop_item_datas,
                        int trade_item_id,
						System.Action<ShopItemDataModel, int> bought_callback)
        {
			this.ShopName = shop_name;
			this.ShopItemDatas = shop_item_datas;
            this.TradeItemId = trade_item_id;
			this.BoughtCallback = bought_callback;
        }
    }

	//=================================================================================
	// インスタンス変数
	//=================================================================================
	private ButtonGridUIPartController mButtonGrid;
	private ShopListUIPartController mShopListUIPartController;
	private ShopWindowUIPartController mShopWindowUIPartController;

	/// <summary>
	/// Private copy of the shop items, so removing once-only items never touches the caller's
	/// array.
	/// </summary>
	private List<ShopItemDataModel> mShopListUIList;
	private ShopItemDataModel mCurrentBoughtItemData;

    /// <summary>
    /// Starts at -1 (money) so the price checks fall back to money when no Argument is passed.
    /// </summary>
    private int mTradeItemId = -1;

	private System.Action<ShopItemDataModel, int> mBoughtCallback;

	//=================================================================================
	// メソッド
	//=================================================================================
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="arg"></param>
	public override void Initialize(UIArgument arg)
    {
        // ===== ショップUI ===== //
        mShopListUIPartController =
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopList, this.transform) as ShopListUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mShopListUIPartController);

		// コールバック処理
        RegisterActionTargetUIPart(mShopListUIPartController);

        // ===== ショップ概要UI ===== //
        mShopWindowUIPartController =
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopWindow, this.transform) as ShopWindowUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mShopWindowUIPartController);

        // ===== ボタンリスト ===== //
        mButtonGrid =
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, this.transform) as ButtonGridUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mButtonGrid);

        // 最上段のボタン
        // ボタングリッド情報
        if (mButtonGrid != null)
        {
            string[] texts =
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
            };

			// The order here must match texts above: submit first, cancel second.
			int[] buttons = FARM_SHOP_TOP_BUTTON;

            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(texts, buttons);
        }

        // ===== 反映 ===== //
        var args = arg as Argument;

        if (args != null)
        {
			// リストを内部ストレージに保持
			mShopListUIList = new List<ShopItemDataModel>(args.ShopItemDatas);

            mTradeItemId = args.TradeItemId;

			mBoughtCallback = args.BoughtCallback;

            if (mShopWindowUIPartController != null)
            {
                mShopWindowUIPartController.Initialize(args.ShopName, mTradeItemId);

				// ショップリストに表示する内容を説明パネルにも表示
				mShopWindowUIPartController.SetListUIPart(mShopListUIPartController);
			}

            if (mShopListUIPartController != null)
            {
                // ===== 初期化 ===== //
                mShopListUIPartController.Initialize(SetShopExplain, Buy);

                // Set before CreateShopList so the list is built with the right currency.
                mShopListUIPartController.SetTradeItemId(mTradeItemId);

                // ===== リスト生成 ===== //
                mShopListUIPartController.CreateShopList(mShopListUIList);
            }
        }
    }

	/// <summary>
	/// ショップアイテム情報を設定.
	/// </summary>
	/// <param name="shop_item_data"></param>
    private void SetShopExplain(ShopItemDataModel shop_item_data)
    {
		// 所持数
		var count = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(shop_item_data.ItemId);

		// 倉庫内数
		var num = SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(shop_item_data.ItemId);

		// Explain
		mShopWindowUIPartController.SetShopItemExplain(shop_item_data.Description, count, num);
    }

    /// <summary>
    /// 購入処理.
    /// </summary>
    /// <param name="shop_item_data"></param>
	private void Buy(ShopItemDataModel shop_item_data)
    {
        // 選択したアイテム
        mCurrentBoughtItemData = shop_item_data;

		// Goldで支払えるかどうか
        bool is_possible_buy = false;

        // With money, only the wallet counts; with a trade item, carried and stored counts are
        // added together.
        if (mTradeItemId == -1)
        {
            is_possible_buy = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money >= mCurrentBoughtItemData.Price;
        }
        else
        {
			// 所持数
			var possession = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(mTradeItemId);

			// 倉庫内数
			var num = SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(mTradeItemId);

			possession += num;

			// Only the price of one unit is checked here; the quantity dialog then limits the
			// count using has_money.
			is_possible_buy = possession >= mCurrentBoughtItemData.Price;
        }

        if (is_possible_buy)
        {
            // Computed again the same way as above and passed to the dialog as the player's funds.
            int has_money = 0;

            if(mTradeItemId == -1)
            {
                has_money = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money;
            }
            else
            {
				// 所持数
				var possession = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(mTradeItemId);

				// 倉庫内数
				var num = SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(mTradeItemId);

				possession += num;

				has_money = possession;
            }

			// 数量入力
			int max_stack = Define.Item.MAX_STACK;

			// Quantity starts at 1 and is capped at Define.Item.MAX_STACK; the bool is true only
			// when paying with a trade item.
			var arg = new ShopListTradeDialogUIController.Argument(shop_item_data,
				                                                   1,
				                                                   max_stack,
				                                                   mTradeItemId == -1 ? false : true,
				                                                   shop_item_data.Price,
				                                                   has_money,
				                                                   SelectItemQuantityCallback,
				                                                   CloseDialog);

			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ShopListTradeDialog, arg);
        }
        else
        {
			// 足りない旨のメッセージを表示
			MoneyShortageInformation();
        }
    }

	/// <summary>
	/// 購入個数が確定したときのコールバック.
	/// </summary>
	/// <param name="num"></param>
    private bool SelectItemQuantityCallback(int num)
    {
        // Returning false keeps the quantity dialog open; true lets it close.
        if(mCurrentBoughtItemData == null)
        {
            return false;
        }

        // Inventory space is checked only for items that need a free slot and are item models;
        // everything else is bought without this check.
        if(mCurrentBoughtItemData.IsNeedToEmptyInventory == true && mCurrentBoughtItemData.IsItemModel == true)
        {
            // アイテムモデルを1つだけ生成（どんなアイテムモデルかはアイテムIDから参照できるので不要）
            var item = new ItemModel(mCurrentBoughtItemData.ItemId, num);

            if(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(item.Id, item.Quality, item.Count) == true)
            {
                BoughtItem(num);
            }
            else
            {
                // アイテムを所持しすぎ
                ItemFullInformation();

                // 所持整理を促す
                return false;
            }
        }
        else
        {
            BoughtItem(num);
        }

        return true;
    }

	/// <summary>
	/// 購入処理.
	/// </summary>
	/// <param name="num"></param>
    private void BoughtItem(int num)
    {
        // Runs only after Buy has chosen an item.
        if(mCurrentBoughtItemData == null)
        {
            return;
        }

        bool is_success = false;

		if (mTradeItemId == -1)
		{
            // The total is price times quantity, for example 150 x 4 = 600.
            is_success = SingletonMonoBehaviour<UserManager>.Instance.User.Player.TryReduceMoney(mCurrentBoughtItemData.Price * num);

            // 支払い記録
            SingletonMonoBehaviour<UserManager>.Instance.User.AddRegisterExpendditure(mCurrentBoughtItemData.Price * num);
		}
		else
		{
            // Quality 0 is passed with the total count, for example price 3 and quantity 5 remove
            // 15 trade items.
            is_success = SingletonMonoBehaviour<UserManager>.Instance.User.TryReduceItems(new ItemModel[] { new ItemModel(mTradeItemId, 0, mCurrentBoughtItemData.Price * num) });
		}

        if (is_success == true)
        {
			// 1つ成功するごとに通知処理
			if (mBoughtCallback != null)
			{
				// The callback runs once per successful purchase and receives the quantity bought.
				mBoughtCallback(mCurrentBoughtItemData, num);
			}

            mShopWindowUIPartController.UpdatePlayerMoney();

            // A once-only item leaves the list after purchase; when the list becomes empty, the
            // shop closes instead of being rebuilt.
            if(mCurrentBoughtItemData.CanBuyOnce == true)
            {
                mShopListUIList.Remove(mCurrentBoughtItemData);

                if(mShopListUIList.Count == 0)
                {
                    // この商品を購入した時点で購入する商品が無くなったらウィンドウを閉じる
					SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
                else
                {
                    // リストを再生成する
                    mShopListUIPartController.CreateShopList(mShopListUIList);
                }
            }
            else
            {
                // アイテムを更新
                mShopListUIPartController.UpdateItems();
            }
        }
        else
        {
            // A failed charge shows the same message as too little money.
            MoneyShortageInformation();
        }
    }

	/// <summary>
	/// アイテムの所持限界案内.
	/// </summary>
	private void ItemFullInformation()
	{
		string[] button_info_texts = new string[]
				{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
				};

		var arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0026),
													  button_info_texts,
													  null,
													  CloseDialog);

		// The success sound is turned off for this notice.
		var controller = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg) as TextDialogUIController;
        controller.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
	}

	/// <summary>
	/// お金が足りない旨の案内.
	/// </summary>
	private void MoneyShortageInformation()
    {
		string text;
		// With money, a fixed message is shown; with a trade item, the item's name is put into the
		// message format.
		if (mTradeItemId == -1)
		{
			text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024);
		}
		else
		{
			ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(mTradeItemId);

			text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0040), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId));
		}

        string[] button_info_texts = new string[]
                {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
                };

        var arg = new TextDialogUIController.Argument(text,
                                                      button_info_texts,
                                                      null,
                                                      CloseDialog);

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg);
    }

	/// <summary>
	/// ダイアログを閉じる処理.
	/// </summary>
	private void CloseDialog()
	{
		// Closes only the top UI, which is the dialog opened by this controller.
		SingletonMonoBehaviour<UIManager>.Instance.Pop();
	}
}

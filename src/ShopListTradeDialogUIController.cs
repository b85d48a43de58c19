/// <summary>
/// ショップアイテム用のダイアログ
/// </summary>
public class ShopListTradeDialogUIController : AbstractDialogUIController
{
	//------------------------------------------------------
	//- メンバ変数
	//------------------------------------------------------
	/// <summary>
	/// 商品データ
	/// </summary>
	private ShopItemDataModel mShopItemData;

	/// <summary>
	/// 購入ボタン押下時のコールバック
	/// </summary>
	private System.Func<int, bool> mBuyCallback;

	/// <summary>
	/// キャンセルボタン押下時のコールバック
	/// </summary>
	private System.Action mCloseCallback;

	//------------------------------------------------------
	//- 内部クラス
	//------------------------------------------------------
	/// <summary>
	/// 引数
	/// </summary>
	public class Argument : UIArgument
	{
		/// <summary>
		/// MinCount and MaxCount are used only in the multi-item path; IsTradeItem, Price and Money
		/// go to both dialog forms.
		/// </summary>
		public Argument(ShopItemDataModel shop_item_data, int min_count, int max_count, bool is_trade_item, int price, int money, System.Func<int, bool> buy_callback, System.Action close_callback)
		{
			ShopItemData = shop_item_data;
			MinCount = min_count;
			MaxCount = max_count;
			IsTradeItem = is_trade_item;
			Price = price;
			Money = money;
			BuyCallback = buy_callback;
			CloseCallback = close_callback;
		}

		/// <summary>
		/// 表示するアイテムリスト
		/// </summary>
		public ShopItemDataModel ShopItemData { get; private set; }

		/// <summary>
		/// 各アイテムに表示する最小個数
		/// </summary>
		public int MinCount { get; private set; }

		/// <summary>
		/// 各アイテムに表示する最大個数
		/// </summary>
		public int MaxCount { get; private set; }
 
		/// <summary>
		/// 交易かどうか
		/// </summary>
		public bool IsTradeItem { get; private set; }
 
		/// <summary>
		/// 購入価格（交易のときは交易炭の所持数）
		/// </summary>
		public int Price { get; private set; }

		/// <summary>
		/// ユーザーの所持金
		/// </summary>
		public int Money { get; private set; }

		/// <summary>
		/// 購入ボタン押下時のコールバック
		/// </summary>
		public System.Func<int, bool> BuyCallback { get; private set; }

		/// <summary>
		/// キャンセルボタン押下時のコールバック
		/// </summary>
		public System.Action CloseCallback { get; private set; }
	}

	//------------------------------------------------------
	//- パブリック関数
	//------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="arg"></param>
	public override void Initialize(UIArgument arg)
	{
		// mDialog is declared in AbstractDialogUIController; it is created, attached and
		// registered as the action target before the null check.
		mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, this.transform) as DialogUIPartController;
		AttachUIParts(mDialog);
		RegisterActionTargetUIPart(mDialog, true);

		if (mDialog == null)
		{
			return;
		}

		mDialog.Initialize();

		var self_argument = arg as Argument;
		// Without a matching Argument nothing is shown and both callbacks stay null.
		if (self_argument != null)
		{
			mShopItemData = self_argument.ShopItemData;
			mBuyCallback = self_argument.BuyCallback;
			mCloseCallback = self_argument.CloseCallback;

			// Single items skip the count step: one confirmation with the item's image, and the
			// purchase count is fixed at 1.
			if (mShopItemData.IsSingleItem == true)
			{
				// The dialog's own submit sound is turned off, and the sound is chosen below from
				// the buy callback's result.
				SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);

				var buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };
				mDialog.ShowSingleItem(mShopItemData.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0001), mShopItemData.Name)
										, mShopItemData.AtlasId, mShopItemData.SpriteId, self_argument.IsTradeItem, self_argument.Price, self_argument.Money, buttons,
										() =>
										{
											// mCloseCallback runs before mBuyCallback. The buy
											// callback then returns true to play SubmitBuySE or
											// false to play SubmitCommonSE, and with no buy
											// callback no sound plays.
											mCloseCallback?.Invoke();

											if (mBuyCallback != null)
											{
												if (mBuyCallback(1) == true)
												{
													SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitBuySE);
												}
												else
												{
													SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitCommonSE);
												}
											}
										}, mCloseCallback);
			}
			else
			{
				string[] choices = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003) };
				// Multi-item path: an ItemModel built from the item id, and a count selector
				// between MinCount and MaxCount with the price and money shown; submit moves on to
				// the confirmation step.
				mDialog.ShowItem(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0000), new ItemModel(mShopItemData.ItemId), true, self_argument.MinCount, self_argument.MaxCount, self_argument.IsTradeItem, self_argument.Price, true, self_argument.Money, choices,
				() =>
				{
					// SelectNum is read when submit fires, so the confirmation gets the count
					// chosen at that moment.
					ShowConfirmation(mDialog.SelectNum);
				}, mCloseCallback);
			}
		}
	}

	/// <summary>
	/// 確認ダイアログを表示する
	/// </summary>
	/// <param name="num"></param>
	public void ShowConfirmation(int num)
	{
		var buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };
		// The submit sound is turned off here as well, because this step is reached through the
		// count step of the multi-item path.
		SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
		// ID_1306_0002 takes the item name as {0} and num as {1}; for example, a count of 4 fills
		// {1} with 4.
		mDialog.ShowFullText(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0002), mShopItemData.Name, num), buttons,
		() =>
		{
			// Same order as the single-item path: close callback first, then the buy callback;
			// cancel here only calls mCloseCallback.
			mCloseCallback?.Invoke();

			if (mBuyCallback != null)
			{
				// num is the parameter captured when the confirmation opened, so a count of 4
				// reaches mBuyCallback as 4.
				if (mBuyCallback(num) == true)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitBuySE);
				}
				else
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitCommonSE);
				}
			}
		}, mCloseCallback);
	}
}

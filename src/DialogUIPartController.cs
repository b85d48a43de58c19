/*
 * Runs one dialog panel that can show plain text, an item or recipe with a quantity picker, a
 * calendar entry or a text input field, and passes submit, cancel and special input to callbacks
 * supplied by the caller. Each Show method picks the opening animation, stores the callbacks and
 * fills the button hints. All of them except the full-text and input variants then pack their
 * arguments into a SelectNumSetting, which Setup turns into shown and hidden widgets. Initialize
 * must run first, because it creates the button-hint controller and records the price colors that
 * Setup restores. While a quantity can be picked, arrow input changes the count, and the
 * OnUpdateNum handlers redraw the total price and the material needs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogUIPartController : UIPartController
{
	//	定数定義.
	private static readonly int ENTER_ANIMATION_HASH					= Animator.StringToHash("UI_Dialog_01_01");			//	コメント用出現アニメーションハッシュ.
	private static readonly int ENTER_CRAFT_ANIMATION_HASH				= Animator.StringToHash("UI_Dialog_01_02");			//	クラフト用出現アニメーションハッシュ.
	private static readonly int ENTER_COOKING_ANIMATION_HASH			= Animator.StringToHash("UI_Dialog_01_03");			//	料理用出現アニメーションハッシュ.
	private static readonly int ENTER_CRAFT_WALLFLOOR_ANIMATION_HASH	= Animator.StringToHash("UI_Dialog_01_04");			//	クラフト（壁・床）用出現アニメーションハッシュ.
	/// <summary>
	/// Button ids passed to the button-hint controller and, in ShowInputField, to the option lookup
	/// for joystick assignments.
	/// </summary>
	private static readonly int SUBMIT_BUTTON							= 7;												//	決定ボタン.
	private static readonly int CANCEL_BUTTON							= 8;												//	キャンセルボタン.
	/// <summary>
	/// Submit-then-cancel pair, paired with the two-label arrays that GetButtonInfoSelectNumTexts
	/// returns.
	/// </summary>
	private static readonly int[] BUTTUN_INFO_BUTTONS					= new int[]{ SUBMIT_BUTTON, CANCEL_BUTTON };		//	ボタン情報用ボタン配列.
	/// <summary>
	/// Capacity handed to the hint controller; ShowFullText can ask for at most three buttons
	/// (submit, special, cancel).
	/// </summary>
	private static readonly int MAX_INFO_BUTTON_NUM						= 3;												//	ボタン情報最大数.

	//	変数定義.
	[SerializeField] private GameObject					mFullTextObject					= null;						//	テキスト用オブジェクト.
	[SerializeField] private Text						mFullText						= null;						//	テキスト用テキスト.
	[SerializeField] private GameObject					mSelectItemNumObject			= null;						//	アイテム数選択オブジェクト.
	[SerializeField] private MaterialItemGroupController	mCraftMaterialItemGroupController	= null;
	[SerializeField] private MaterialItemGroupController	mCookingMaterialItemGroupController	= null;			
	[SerializeField] private Text						mHeaderTitleText				= null;						//	ヘッダータイトルテキスト.
	[SerializeField] private RateIconController			mQualityController				= null;						//	品質表示コントローラ.
	[SerializeField] private GameObject					mHeaderNumObject				= null;						//	ヘッダー数オブジェクト.
	[SerializeField] private Text						mHeaderNumText					= null;						//	ヘッダー数テキスト.
	[SerializeField] private GameObject					mPriceObject					= null;						//	値段オブジェクト.
	[SerializeField] private Image						mPriceCoinIcon					= null;						//	値段コインアイコン.
	[SerializeField] private Image						mPriceJunkIcon					= null;						//	値段ガラクタアイコン.
	[SerializeField] private Text						mPriceText						= null;						//	値段テキスト.
	[SerializeField] private Image						mPriceBaseSprite				= null;						//	値段テキストの背景スプライト.
	[SerializeField] private GameObject					mRecoveryObject					= null;						//	回復オブジェクト.
	[SerializeField] private Text						mRecoveryTitleText				= null;						//	回復タイトルテキスト.
	[SerializeField] private Text						mRecoveryText					= null;						//	回復テキスト.
	[SerializeField] private GameObject					mSellPriceObject				= null;						//	売値オブジェクト.
	[SerializeField] private Text						mSellPriceTitleText				= null;						//	売値タイトルテキスト.
	[SerializeField] private Text						mSellPriceText					= null;						//	売値テキスト.
	[SerializeField] private Image						mGroundSprite					= null;						//	地面用スプライト.
	[SerializeField] private Image						mBuildIcon						= null;						//	建築アイコン.
	[SerializeField] private Image						mItemIcon						= null;						//	アイテムアイコン.
	[SerializeField] private Text						mUnknownText					= null;						//	「??」テキスト.
	[SerializeField] private Text						mExplainText					= null;						//	説明テキスト.
	[SerializeField] private Text						mAppendText						= null;						//	追加テキスト.
	[SerializeField] private GameObject					mPossessionObject				= null;						//	所持数オブジェクト.
	[SerializeField] private Text						mPossessionInventoryNumText		= null;						//	バッグ所持数テキスト.
	[SerializeField] private Text						mPossessionChestTitleText		= null;						//	倉庫タイトルテキスト.
	[SerializeField] private Text						mPossessionChestNumText			= null;						//	倉庫所持数テキスト.
	[SerializeField] private NumSelectController		mNumSelectController			= null;						//	数選択コントローラ.
	[SerializeField] private Text						mNumSelectInfoText				= null;						//	数選択情報テキスト.
	[SerializeField] private GameObject					mMoneyObject					= null;						//	金オブジェクト.
	[SerializeField] private Image						mMoneyCoinIcon					= null;						//	金コインアイコン.
	[SerializeField] private Image						mMoneyJunkIcon					= null;						//	金ガラクタアイコン.
	[SerializeField] private Text						mMoneyNumText					= null;						//	金数テキスト.
	[SerializeField] private Transform					mButtonInfoRoot					= null;						//	ボタン情報ルート.
	[SerializeField] private GameObject					mCalenderObject					= null;						//	カレンダーオブジェクト.
	[SerializeField] private Image						mCalenderIcon					= null;						//	カレンダーアイコン.
	[SerializeField] private Text						mCalenderTitle					= null;						//	カレンダータイトル.
	[SerializeField] private Text						mCalenderInfo					= null;						//	カレンダー情報.
	[SerializeField] private Text						mPossessionTitleText					= null;						//	所持タイトルテキスト.
	[SerializeField] private Text						mPossessionInventoryTitleText			= null;						//	バッグタイトルテキスト.
	[SerializeField] private Text						mMaterial01TitleText					= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial01Table01BagTitleText			= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial01Table01ChestTitleText		= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial01Table01MaterialPlaceTitleText	= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial02TitleText					= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial02Table01TitleText				= null;						//	素材テキスト.
	[SerializeField] private Text						mMaterial02Table02TitleText				= null;						//	素材テキスト.

	//	変数宣言.
	[SerializeField] private GameObject					mInputObject					= null;						//	入力オブジェクト.
	[SerializeField] private Text						mInputTitleText					= null;						//	入力タイトルテキスト.
	[SerializeField] private InputField					mInputField						= null;						//	入力フィールド.
	[SerializeField] private Define.Sound.SEEnum		mSubmitCommonSE					= 0;						//	決定音一般SE.
	[SerializeField] private Define.Sound.SEEnum		mSubmitBuySE					= 0;						//	決定音購入時SE.
	[SerializeField] private Define.Sound.SEEnum		mSubmitSaveSE					= 0;						//	決定音保存時SE.
	[SerializeField] private Define.Sound.SEEnum		mSubmitLoadSE					= 0;						//	決定音読込時SE.
	/// <summary>
	/// Created in Initialize; every Show method calls it, so they all fail if Initialize has not
	/// run.
	/// </summary>
	private ButtonInformationController					mButtonInformationController		= null;						//	ボタン情報コントローラ.
	/// <summary>
	/// Called from SubmitAction; a null value also turns off the submit sound in ShowFullText and
	/// ShowInputField.
	/// </summary>
	private System.Action								mOnPositiveResultCallback			= null;						//	肯定結果用コールバック.
	private System.Action								mOnNegativeResultCallback			= null;						//	否定結果用コールバック.
	/// <summary>
	/// Set only by the six-argument ShowFullText and invoked by SpecialAction.
	/// </summary>
	private System.Action								mOnSpecialResultCallback			= null;						//	特殊アクション用コールバック.
	/// <summary>
	/// Unit price that UpdatePrice multiplies by the selected count; -1, its starting value, makes
	/// UpdatePrice do nothing. Setup writes it only when the setting has a price.
	/// </summary>
	private int											mBasePrice						= -1;						//	基礎値段.
	/// <summary>
	/// Gates the four Move actions, so arrow input changes the count only when the current dialog
	/// enabled quantity selection.
	/// </summary>
	private bool										mIsSelectNum					= false;					//	数選択フラグ（数選択中はtrue）.
	/// <summary>
	/// ShowItem, ShowCraft and ShowCookingItem add handlers before calling Setup, and Setup hands
	/// this delegate to the number picker. Delegates are immutable, so handlers added after that
	/// Setup call are not part of what the picker holds.
	/// </summary>
	private event System.Action							OnUpdateNum						= null;						//	数を更新した時のイベント.
	/// <summary>
	/// Points at the craft or cooking material group chosen by Setup, or is null when the dialog
	/// has no materials; UpdateMaterialItems checks for null.
	/// </summary>
	private MaterialItemGroupController					mCurrentMaterialItemGroupController	= null;
	/// <summary>
	/// Chooses which submit sound SubmitAction plays. Buy, Save and Load apply to one submit only
	/// and then fall back to Common.
	/// </summary>
	private SubmitSeTypeEnum							mSubmitSeType					= SubmitSeTypeEnum.Common;	//	決定音タイプ.
	/// <summary>
	/// Both colors are read from the widgets in Initialize so Setup can undo the shortage coloring
	/// when the next dialog opens.
	/// </summary>
	private Color										mDefaultPriceTextColor			= Color.white;				//	値段テキストの通常色.
	private Color										mDefaultPriceBaseSpriteColor	= Color.white;				//	値段背景スプライトの通常色.

	//	プロパティ.
	public Define.Sound.SEEnum		SubmitCommonSE						{ get { return mSubmitCommonSE; } }								//	決定音一般SE.
	public Define.Sound.SEEnum		SubmitBuySE							{ get { return mSubmitBuySE; } }								//	決定音購入時SE.
	public Define.Sound.SEEnum		SubmitSaveSE						{ get { return mSubmitSaveSE; } }								//	決定音保存時SE.
	public Define.Sound.SEEnum		SubmitLoadSE						{ get { return mSubmitLoadSE; } }								//	決定音読込時SE.
	/// <summary>
	/// Reads the picker's current count; when selection is disabled Setup configures the picker as
	/// 1..1.
	/// </summary>
	public int						SelectNum							{ get { return mNumSelectController.Num; } }					//	選択数.
	/// <summary>
	/// Write-only; meant to be set just before a submit that needs a special sound.
	/// </summary>
	public SubmitSeTypeEnum			SubmitSeType						{ set { mSubmitSeType = value; } }
	public string					InputText							{ get { return mInputField.text; } }							//	入力テキスト.
	public bool						IsFocusedInputField					{ get { return mInputField.isFocused; } }						//	入力フィールドがフォーカスされている時はtrue.
	
	//	決定音タイプ列挙型宣言.
	public enum SubmitSeTypeEnum
	{
		Common	,	//	一般.
		Buy		,	//	購入.
		Save	,	//	保存.
		Load	,	//	読込.
		Off		,	//	なし.
	}

	/// <summary>
	/// ダイアログ設定.
	/// </summary>
	private class SelectNumSetting
	{
		/// <summary>
		/// Every field starts at the value Setup treats as "leave this part hidden or empty": null
		/// for strings, -1 for numbers and false for flags. Each Show method sets only the fields
		/// its layout uses.
		/// </summary>
		public string						HeaderText						= null;						//	ヘッダーテキスト.
		public string						ExplainText						= null;						//	説明テキスト.
		public string						AppendText						= null;						//	追加テキスト.
		public string						RecoveryValueText				= null;						//	回復値テキスト.
		public bool							IsBuildingIcon					= false;					//	建物アイコンを設定する場合.
		/// <summary>
		/// The icon is shown only when both AtlasId and SpriteId differ from -1.
		/// </summary>
		public int							AtlasId							= -1;						//	アトラスID（-1で非表示）.
		public int							SpriteId						= -1;						//	スプライトID（-1で非表示）.
		public int							HeaderNum						= -1;						//	ヘッダー数.
		public int							Quality							= -1;						//	品質（-1で非表示）.
		public bool							IsTradeItem						= false;					//	取引アイテムであるトリガー.
		public int							Price							= -1;						//	値段（-1で非表示）.
		public int							SellPrice						= -1;						//	売値（-1で非表示）.
		/// <summary>
		/// When true, the sell-price row is shown with a placeholder text from the text master,
		/// even though SellPrice is -1.
		/// </summary>
		public bool							IsUnknownSellPrice				= false;					//	売値が不明な場合.
		public string						PossessionInventoryName			= null;						//	所持バッグ名（nullで非表示）.
		/// <summary>
		/// Setup hides the whole possession block only when both counts are -1. If just one is -1,
		/// only that number is hidden.
		/// </summary>
		public int							PossessionInventory				= -1;						//	所持バッグ数（-1で非表示）.
		public string						PossessionChestName				= null;						//	所持倉庫名（nullで非表示）.
		public int							PossessionChest					= -1;						//	所持倉庫数（-1で非表示）.
		public bool							IsEnableSelectNum				= false;					//	アイテム数選択の有効化フラグ.
		public int							SelectMinNum					= -1;						//	選択最小数.
		/// <summary>
		/// Setup lowers this further to the material group's MakeableNum when materials are given.
		/// </summary>
		public int							SelectMaxNum					= -1;						//	選択最大数.
		public bool							IsShowMoney						= false;					//	所持金表示の有効化フラグ.
		public int							Money							= -1;						//	所持金数.
		/// <summary>
		/// True picks the craft material group, false the cooking one; it matters only when
		/// MaterialItems is not null.
		/// </summary>
		public bool							IsCraftMaterial					= false;
		public ItemModel[]					MaterialItems					= null;						//	素材アイテム配列.
		public ItemSlotModel[]				StockMaterialItemSlots			= null;						//	在庫素材アイテム配列.
		public int[]						PriorityItemSlotIndexes			= null;						//	優先的に消費させるアイテムスロットインデックス配列.
		public bool							IsShowMaterialQuality			= false;					//	素材品質表示トリガー.
		public bool							IsShowUnknownIcon				= false;					//	「？？」表示トリガー.
		public bool							IsCalender						= false;					//	カレンダー表示トリガー.
		/// <summary>
		/// When true and Money is below Price, Setup paints the price text and its background in
		/// the shortage colors.
		/// </summary>
		public bool							IsShortagePriceChangeTextColor	= false;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		// Clears callbacks left from an earlier use, so a stray submit or cancel before the next
		// Show call does nothing.
		mOnPositiveResultCallback	= null;
		mOnNegativeResultCallback	= null;
		mOnSpecialResultCallback	= null;

		mButtonInformationController = new ButtonInformationController(mButtonInfoRoot, MAX_INFO_BUTTON_NUM);

		// Must come before any Setup call, since Setup may already have switched these widgets to
		// the shortage colors.
		mDefaultPriceTextColor			= mPriceText.color;
		mDefaultPriceBaseSpriteColor	= mPriceBaseSprite.color;
	}

	/// <summary>
	/// テキスト表示.
	/// </summary>
	/// <param name="text"> テキスト </param>
	/// <param name="positive_callback"> 肯定コールバック </param>
	/// <param name="negative_callback"> 否定コールバック </param>
	public void ShowFullText( string text, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		// Passes a null special callback, so the special button is never listed and SpecialAction
		// does nothing.
		ShowFullText( text, button_info_texts, 0, positive_callback, negative_callback, null );
	}
	public void ShowFullText( string text, string[] button_info_texts, int special_button, System.Action positive_callback, System.Action negative_callback, System.Action special_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;
		mOnSpecialResultCallback	= special_callback;

		SystemUtility.Activate( mFullTextObject );
		SystemUtility.Deactivate( mSelectItemNumObject );
		SystemUtility.Deactivate( mMoneyObject );
		SystemUtility.Deactivate( mCalenderObject );
		SystemUtility.Deactivate( mInputObject );

		mIsSelectNum			= false;
		// Text-only dialogs ignore arrow input, so every cursor sound is turned off. Submit and
		// cancel sounds stay on only when a matching callback exists.
		mIsCursorUpSeOff		= true;
		mIsCursorDownSeOff		= true;
		mIsCursorLeftSeOff		= true;
		mIsCursorRightSeOff		= true;
		mIsSubmitSeOff			= mOnPositiveResultCallback == null;
		mIsCancelSeOff			= mOnNegativeResultCallback == null;

		mFullText.text			= text;

		// Button ids are added in the order submit, special, cancel and only for callbacks that
		// are not null. For example, a positive and a negative callback give {SUBMIT_BUTTON,
		// CANCEL_BUTTON}.
		var buttons				= new System.Collections.Generic.List<int>();
		if( positive_callback != null ) { buttons.Add( SUBMIT_BUTTON ); }
		if( special_callback != null ) { buttons.Add( special_button ); }
		if( negative_callback != null ) { buttons.Add( CANCEL_BUTTON ); }
		mButtonInformationController.SetButtonInformations( button_info_texts, buttons.ToArray() );
	}

	/// <summary>
	/// The button_info_texts argument is not used here; the labels come from
	/// GetButtonInfoSelectNumTexts.
	/// </summary>
	public void ShowItem( string text, ItemModel item, bool is_show_possession, int min, int max, bool is_trade_item, int price, bool is_show_money, int money, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;
		// Adds UpdatePrice so the price line follows the selected count.
		OnUpdateNum					+= UpdatePrice;

		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		// Lowers the top of the range to what the money buys. For example, money 1000, price 300
		// and max 10 give max = min(10, 3) = 3. A price of 0 or -1 skips the division.
		if( 0 < price )
		{
			max = Mathf.Min( max, money / price );
		}

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= item.Name;
		// The owned-count badge appears only for dialogs without a price (price -1).
		setting.HeaderNum				= ( price == -1 ) ? item.Count : -1;
		setting.ExplainText				= text;
		setting.AtlasId					= item.Master.AtlasId;
		setting.SpriteId				= item.Master.Id;
		setting.Price					= price;
		setting.IsTradeItem				= is_trade_item;
		setting.IsEnableSelectNum		= true;
		setting.SelectMinNum			= min;
		setting.SelectMaxNum			= max;
		setting.IsShowMoney				= is_show_money;
		setting.Money					= money;

		if( is_show_possession )
		{
			setting.PossessionInventoryName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0017 );
			setting.PossessionChestName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0018 );
			// Item counts are looked up with -1 as the second argument for both the bag and the
			// storage.
			setting.PossessionInventory		= SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount( item.Id, -1 );
			setting.PossessionChest			= SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount( item.Id, -1, false );
		}

		Setup( setting );
		// Called after Setup has stored mBasePrice, so the first total shows at the picker's
		// starting count.
		UpdatePrice();
	}

	public void ShowItemDetail( ItemModel item, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;

		mButtonInformationController.SetButtonInformations( button_info_texts, BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= item.Name;
		setting.HeaderNum				= item.Count;
		// A quality of -1 makes Setup hide the rating widget for items whose master has no
		// quality.
		setting.Quality					= item.Master.HasQuality ? item.Quality : -1;
		setting.ExplainText				= item.Description;
		setting.AtlasId					= item.Master.AtlasId;
		setting.SpriteId				= item.Master.Id;

		Setup( setting );
	}

	public void ShowSingleItem( string name, string text, int atlas_id, int sprite_id, bool is_trade_item, int price, int money, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;

		// Quantity selection stays disabled here, so Setup fixes the count at 1.
		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= name;
		setting.ExplainText				= text;
		setting.AtlasId					= atlas_id;
		setting.SpriteId				= sprite_id;
		setting.Price					= price;
		setting.IsTradeItem				= is_trade_item;
		setting.IsShowMoney				= true;
		setting.Money					= money;
		// The only caller that turns on shortage coloring, comparing money with the single price.
		setting.IsShortagePriceChangeTextColor	= true;

		Setup( setting );
	}

	public void ShowCraft( string name, string text, int atlas_id, int sprite_id, int item_id, string append_text, ItemModel[] material_items, int price, int money, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback, bool is_wallfloor_furniture )
	{
		// Wall and floor furniture gets its own animation and later skips the appended text, the
		// quantity picker and the possession rows.
		SetOpenAnimationHash( is_wallfloor_furniture ? ENTER_CRAFT_WALLFLOOR_ANIMATION_HASH : ENTER_CRAFT_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;
		// Both handlers are added, so a count change redraws the total price and scales the
		// material needs.
		OnUpdateNum					+= UpdatePrice;
		OnUpdateNum					+= UpdateMaterialItems;

		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= name;
		setting.ExplainText				= text;
		setting.AtlasId					= atlas_id;
		setting.SpriteId				= sprite_id;
		if( !is_wallfloor_furniture )
		{
			setting.AppendText				= append_text;
		}
		setting.Price					= price;
		if( !is_wallfloor_furniture )
		{
			setting.IsEnableSelectNum		= true;
		}
		setting.SelectMinNum			= 1;
		// The cap comes from the player's current money in UserManager, not from the money
		// argument. For example, money 950 and price 100 give min(MAX_STACK, 9). A price of 0
		// skips the division and allows a full stack.
		setting.SelectMaxNum			= ( price == 0 ) ? Define.Item.MAX_STACK : Mathf.Min( Define.Item.MAX_STACK, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money / price );
		setting.IsShowMoney				= true;
		setting.Money					= money;
		setting.IsCraftMaterial			= true;
		setting.MaterialItems			= material_items;
		// Materials are counted across bag, chest and material storage, in that order.
		setting.StockMaterialItemSlots	= new ItemSlotModel[]
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
			SingletonMonoBehaviour<UserManager>.Instance.User.Chest,
			SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage
		};
		setting.IsShowMaterialQuality	= false;

		if( !is_wallfloor_furniture )
		{
			setting.PossessionInventoryName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0017 );
			setting.PossessionChestName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0018 );
			setting.PossessionInventory		= SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount( item_id, -1 );
			setting.PossessionChest			= SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount( item_id, -1, false );
		}

		Setup( setting );
	}

	public void ShowSingleCraft( string name, string text, int atlas_id, int sprite_id, bool is_build_icon, string append_text, ItemModel[] material_items, int price, int money, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		// The craft animation is used only when there is at least one material.
		SetOpenAnimationHash( ( material_items == null || material_items.Length == 0 ) ? ENTER_ANIMATION_HASH : ENTER_CRAFT_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;

		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= name;
		setting.ExplainText				= text;
		setting.AtlasId					= atlas_id;
		setting.SpriteId				= sprite_id;
		setting.IsBuildingIcon			= is_build_icon;
		setting.AppendText				= append_text;
		setting.Price					= price;
		setting.Money					= money;
		setting.IsShowMoney				= true;
		setting.IsCraftMaterial			= true;
		setting.MaterialItems			= material_items;
		setting.StockMaterialItemSlots	= new ItemSlotModel[]
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
			SingletonMonoBehaviour<UserManager>.Instance.User.Chest,
			SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage
		};
		setting.IsShowMaterialQuality	= false;

		Setup( setting );
	}

	public void ShowSelectNum( string header_text, string text, int min, int max, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;

		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= header_text;
		setting.ExplainText				= text;
		setting.IsEnableSelectNum		= true;
		setting.SelectMinNum			= min;
		setting.SelectMaxNum			= max;

		Setup( setting );
	}

	public void ShowCookingItem( string name, string text, int atlas_id, int sprite_id, int item_id, string recovery_value_text, int sell_price, ItemModel[] material_items, int[] priority_item_slot_indexes, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_COOKING_ANIMATION_HASH );

		mOnPositiveResultCallback	= positive_callback;
		mOnNegativeResultCallback	= negative_callback;
		// Only material scaling is added; the cooking dialog has no price line to update.
		OnUpdateNum					+= UpdateMaterialItems;

		mButtonInformationController.SetButtonInformations( GetButtonInfoSelectNumTexts(), BUTTUN_INFO_BUTTONS );

		SelectNumSetting setting		= new SelectNumSetting();
		setting.HeaderText				= name;
		setting.ExplainText				= text;
		setting.AtlasId					= atlas_id;
		setting.SpriteId				= sprite_id;
		// When both ids are -1, Setup hides the icon images and shows the "??" text instead.
		setting.IsShowUnknownIcon		= (atlas_id == -1 && sprite_id == -1);
		setting.RecoveryValueText		= recovery_value_text;
		setting.IsCraftMaterial			= false;
		setting.MaterialItems			= material_items;
		// Cooking draws on the bag and the refrigerator; PriorityItemSlotIndexes are passed on to
		// the material group with these slots.
		setting.StockMaterialItemSlots	= new ItemSlotModel[]
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
			SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator
		};
		setting.PriorityItemSlotIndexes	= priority_item_slot_indexes;
		setting.IsShowMaterialQuality	= true;
		setting.SellPrice				= sell_price;
		setting.IsUnknownSellPrice		= (sell_price == -1);
		setting.IsEnableSelectNum		= true;
		setting.SelectMinNum			= 1;
		// With a single argument this returns MAX_STACK, before Setup caps it at MakeableNum.
		setting.SelectMaxNum			= Mathf.Min( Define.Item.MAX_STACK );
		setting.PossessionInventoryName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0017 );
		setting.PossessionInventory		= SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount( item_id, -1 );
		// Here the second possession row shows the refrigerator count under its own label, not the
		// chest count.
		setting.PossessionChestName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0019 );
		setting.PossessionChest			= SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.GetItemCount( item_id, -1 );

		Setup( setting );
	}
	
	public void ShowCalender( int icon_id, string title, string info, string[] button_info_texts, int[] buttons, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		// No submit callback is set, so SubmitAction only plays its sound and calls nothing. The
		// caller supplies its own button ids.
		mOnPositiveResultCallback	= null;
		mOnNegativeResultCallback	= negative_callback;

		mButtonInformationController.SetButtonInformations( button_info_texts, buttons );

		SelectNumSetting setting	= new SelectNumSetting();
		setting.AtlasId				= Define.Sprite.ANIMAL_ATLAS_ID;
		setting.SpriteId			= icon_id;
		setting.HeaderText			= title;
		setting.ExplainText			= info;
		setting.IsCalender			= true;

		// Setup with IsCalender set hides the quantity area again and fills the calendar widgets
		// instead.
		Setup( setting );
	}

	public void ShowInputField( string title_text, string initial_text, int max_character_length, string[] button_info_texts, System.Action positive_callback, System.Action negative_callback )
	{
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );

		mOnPositiveResultCallback = positive_callback;
		mOnNegativeResultCallback = negative_callback;

		SystemUtility.Deactivate( mFullTextObject );
		SystemUtility.Deactivate( mSelectItemNumObject );
		SystemUtility.Deactivate( mMoneyObject );
		SystemUtility.Deactivate( mCalenderObject );
		SystemUtility.Activate( mInputObject );

		mIsSelectNum			= false;
		mIsCursorUpSeOff		= true;
		mIsCursorDownSeOff		= true;
		mIsCursorLeftSeOff		= true;
		mIsCursorRightSeOff		= true;
		// Same sound rules as ShowFullText: no cursor sounds, and submit and cancel sounds only
		// when a callback is present.
		mIsSubmitSeOff			= mOnPositiveResultCallback == null;
		mIsCancelSeOff			= mOnNegativeResultCallback == null;

		mInputTitleText.text	= title_text;
		// The limit is set before the initial text, so the field may cut off an initial text that
		// is too long.
		mInputField.characterLimit	= max_character_length;
		mInputField.text		= initial_text;

		// Removing old listeners first stops an earlier dialog's handler from firing a second
		// submit.
		mInputField.onEndEdit.RemoveAllListeners();
		// Ending an edit submits the dialog unless the edit was cancelled, for example by Escape.
		mInputField.onEndEdit.AddListener( text => { if( !mInputField.wasCanceled ) { SubmitAction(); } } );
		// Hints are given as raw keys and joystick buttons: Return and the submit assignment, then
		// Escape and the cancel assignment.
		mButtonInformationController.SetRawButtonInfomations( button_info_texts,
		                                                      new KeyCode[]{ KeyCode.Return, KeyCode.Escape },
		                                                      new int[]{ SingletonMonoBehaviour<UserManager>.Instance.Option.GetAssignmentJoystickButton( SUBMIT_BUTTON ), SingletonMonoBehaviour<UserManager>.Instance.Option.GetAssignmentJoystickButton( CANCEL_BUTTON ) } );
	}

	public void FocusInputField()
	{
		// Gives keyboard focus to the field; callers can check IsFocusedInputField.
		mInputField.ActivateInputField();
	}

	/// <summary>
	/// 上移動時のアクション.
	/// </summary>
	public override void MoveUpAction()
	{
		if( mIsSelectNum )
		{
			// The cursor sound is turned off when ArrowUp returns false, so a move the picker
			// refuses plays no sound.
			mIsCursorUpSeOff = !mNumSelectController.ArrowUp();
		}
	}

	/// <summary>
	/// 下移動時のアクション.
	/// </summary>
	public override void MoveDownAction()
	{
		if( mIsSelectNum )
		{
			// Same rule as MoveUpAction, applied to ArrowDown.
			mIsCursorDownSeOff = !mNumSelectController.ArrowDown();
		}
	}

	/// <summary>
	/// 左移動時のアクション.
	/// </summary>
	public override void MoveLeftAction()
	{
		if( mIsSelectNum )
		{
			// Same rule as MoveUpAction, applied to ArrowLeft.
			mIsCursorLeftSeOff = !mNumSelectController.ArrowLeft();
		}
	}

	/// <summary>
	/// 右移動時のアクション.
	/// </summary>
	public override void MoveRightAction()
	{
		if( mIsSelectNum )
		{
			// Same rule as MoveUpAction, applied to ArrowRight.
			mIsCursorRightSeOff = !mNumSelectController.ArrowRight();
		}
	}

	/// <summary>
	/// 決定時のアクション.
	/// </summary>
	public override void SubmitAction()
	{
		// A sound that is turned off skips only the sound; the positive callback below still runs.
		if( !IsSubmitSeOff )
		{
			switch( mSubmitSeType )
			{
			case SubmitSeTypeEnum.Common:	SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( (int)mSubmitCommonSE ); break;
			// After one purchase sound the type falls back to Common, so later submits play the
			// common sound.
			case SubmitSeTypeEnum.Buy:		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( (int)mSubmitBuySE ); mSubmitSeType = SubmitSeTypeEnum.Common; break;
			case SubmitSeTypeEnum.Save:		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( (int)mSubmitSaveSE ); mSubmitSeType = SubmitSeTypeEnum.Common; break;
			case SubmitSeTypeEnum.Load:		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( (int)mSubmitLoadSE ); mSubmitSeType = SubmitSeTypeEnum.Common; break;
			case SubmitSeTypeEnum.Off:	break;	//	なし.
			}
		}

		if( mOnPositiveResultCallback != null )
		{
			// Runs after the sound, so a callback that closes or reuses the dialog does not affect
			// which sound plays.
			mOnPositiveResultCallback.Invoke();
		}
	}

	/// <summary>
	/// キャンセル時のアクション.
	/// </summary>
	public override void CancelAction()
	{
		if( mOnNegativeResultCallback != null )
		{
			mOnNegativeResultCallback.Invoke();
		}
	}

	/// <summary>
	/// スペシャル時のアクション.
	/// </summary>
	public void SpecialAction()
	{
		if( mOnSpecialResultCallback != null )
		{
			// Always plays the common submit sound, ignoring IsSubmitSeOff and the submit sound
			// type, but only when a special callback is set.
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( (int)mSubmitCommonSE );
			mOnSpecialResultCallback.Invoke();
		}
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	private void Setup( SelectNumSetting setting )
	{
		// The quantity layout replaces both the full-text and the input layouts; each section
		// below then shows or hides its own widgets.
		SystemUtility.Deactivate( mFullTextObject );
		SystemUtility.Activate( mSelectItemNumObject );
		SystemUtility.Deactivate( mInputObject );

		// ヘッダータイトル.
		SetText( mHeaderTitleText, setting.HeaderText );

		// 品質表示.
		if( setting.Quality == -1 ) { SystemUtility.Deactivate( mQualityController ); }
		else
		{
			SystemUtility.Activate( mQualityController );
			mQualityController.SetRate( setting.Quality );
		}

		// ヘッダー数.
		if( setting.HeaderNum == -1 ) { SystemUtility.Deactivate( mHeaderNumObject ); }
		else
		{
			SystemUtility.Activate( mHeaderNumObject );
			SetText( mHeaderNumText, setting.HeaderNum.ToString() );
		}
		
		// 値段.
		if( setting.Price == -1 ) { SystemUtility.Deactivate( mPriceObject ); }
		else
		{
			SystemUtility.Activate( mPriceObject );
			SetText( mPriceText, SystemUtility.GetMoneyString( setting.Price ) );
			if( setting.IsTradeItem )
			{
				SystemUtility.Deactivate( mPriceCoinIcon );
				SystemUtility.Activate( mPriceJunkIcon );
			}
			else
			{
				SystemUtility.Activate( mPriceCoinIcon );
				SystemUtility.Deactivate( mPriceJunkIcon );
			}
			// Stored only when a price is shown; UpdatePrice later multiplies it by the selected
			// count.
			mBasePrice = setting.Price;
			if( setting.IsShortagePriceChangeTextColor && setting.Money < setting.Price )
			{
				mPriceText.color	= Define.UI.Shop.SHOTAGE_TEXT_COLOR;
				Color color			= Define.UI.Dialog.SHORTAGE_PRICE_BASE_SPRITE_COLOR;
				// Only the RGB part of the color changes; the alpha already on the background
				// image is kept, so its transparency stays the same.
				color.a				= mPriceBaseSprite.color.a;
				mPriceBaseSprite.color	= color;
			}
			else
			{
				mPriceText.color	= mDefaultPriceTextColor;
				Color color			= mDefaultPriceBaseSpriteColor;
				color.a				= mPriceBaseSprite.color.a;
				mPriceBaseSprite.color	= color;
			}
		}

		// 回復.
		if( setting.RecoveryValueText == null ) { SystemUtility.Deactivate( mRecoveryObject ); }
		else
		{
			SystemUtility.Activate( mRecoveryObject );
			SetText( mRecoveryTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0054 ) );
			SetText( mRecoveryText, setting.RecoveryValueText );
		}

		// 売値.
		if( setting.SellPrice == -1 && !setting.IsUnknownSellPrice ) { SystemUtility.Deactivate( mSellPriceObject ); }
		else
		{
			SystemUtility.Activate( mSellPriceObject );
			SetText( mSellPriceTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0055 ) );
			SetText( mSellPriceText, setting.IsUnknownSellPrice ? SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0032 ) : SystemUtility.GetMoneyString( setting.SellPrice ) );
		}

		// With no materials the current group is cleared, so UpdateMaterialItems does nothing.
		if( setting.MaterialItems == null ) { mCurrentMaterialItemGroupController = null; }
		else
		{
			SetText( mMaterial01TitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0052 ) );
			SetText( mMaterial02TitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0052 ) );
			SetText( mMaterial01Table01BagTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0038 ) );
			SetText( mMaterial01Table01ChestTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0050 ) );
			SetText( mMaterial01Table01MaterialPlaceTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0051 ) );
			SetText( mMaterial02Table01TitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0038 ) );
			SetText( mMaterial02Table02TitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0053 ) );

			if( setting.IsCraftMaterial ) { mCurrentMaterialItemGroupController = mCraftMaterialItemGroupController; }
			else { mCurrentMaterialItemGroupController = mCookingMaterialItemGroupController; }
			// The chosen group is initialized and filled before MakeableNum is read on the next
			// lines.
			mCurrentMaterialItemGroupController.Initialize();
			mCurrentMaterialItemGroupController.SetItems( setting.MaterialItems, setting.StockMaterialItemSlots, setting.PriorityItemSlotIndexes, setting.IsShowMaterialQuality );

			// Caps the picker at what the stock can make. For example, a money cap of 9 and a
			// MakeableNum of 4 give a maximum of 4.
			setting.SelectMaxNum		= Mathf.Min( setting.SelectMaxNum, mCurrentMaterialItemGroupController.MakeableNum );
		}

		// アイコン.
		if( setting.AtlasId == -1 || setting.SpriteId == -1 )
		{
			SystemUtility.Deactivate( mGroundSprite );
			SystemUtility.Deactivate( mBuildIcon );
			SystemUtility.Deactivate( mItemIcon );
		}
		else
		{
			Image icon_image	= null;
			if( setting.IsBuildingIcon )
			{
				icon_image		= mBuildIcon;
				SystemUtility.Activate( mGroundSprite );
				SystemUtility.Activate( mBuildIcon );
				SystemUtility.Deactivate( mItemIcon );
			}
			else
			{
				icon_image		= mItemIcon;
				SystemUtility.Deactivate( mGroundSprite );
				SystemUtility.Deactivate( mBuildIcon );
				SystemUtility.Activate( mItemIcon );
			}
			// The sprite is assigned inside the load callback; the Image has already been chosen
			// and activated.
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite( setting.AtlasId, setting.SpriteId, sprite => icon_image.sprite = sprite );
		}

		// 「？？」アイコン.
		if( setting.IsShowUnknownIcon ) { SystemUtility.Activate( mUnknownText ); }
		else { SystemUtility.Deactivate( mUnknownText ); }

		// 追加テキスト.
		if( setting.AppendText == null ) { SetText( mAppendText, string.Empty ); }
		else { SetText( mAppendText, setting.AppendText ); }

		// 所持数.
		if( setting.PossessionInventory == -1 && setting.PossessionChest == -1 ) { SystemUtility.Deactivate( mPossessionObject ); }
		else
		{
			SystemUtility.Activate( mPossessionObject );

			SetText( mPossessionTitleText, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0016 ) );

			// A count of -1 becomes null, and SetText hides that number while the other one stays
			// visible.
			SetText( mPossessionInventoryNumText, ( setting.PossessionInventory == -1 ) ? null : setting.PossessionInventory.ToString() );
			SetText( mPossessionChestNumText, ( setting.PossessionChest == -1 ) ? null : setting.PossessionChest.ToString() );
			// Labels are replaced only when a name is given; otherwise the label keeps its current
			// text.
			if( setting.PossessionInventoryName != null ) { mPossessionInventoryTitleText.text = setting.PossessionInventoryName; }
			if( setting.PossessionChestName != null ) { mPossessionChestTitleText.text = setting.PossessionChestName; }
		}

		// 数選択可否.
		mIsSelectNum			= setting.IsEnableSelectNum;
		if( setting.IsEnableSelectNum )
		{
			SystemUtility.Activate( mNumSelectController );
			mNumSelectController.Setup( setting.SelectMinNum, setting.SelectMaxNum );
			// Hands over the OnUpdateNum handlers collected up to this point.
			mNumSelectController.OnChangeNumAction	= OnUpdateNum;

			SetText( mNumSelectInfoText, setting.ExplainText );

			SystemUtility.Deactivate( mExplainText );
		}
		else
		{
			SystemUtility.Deactivate( mNumSelectController );
			// With selection disabled the picker is hidden and set to 1..1, so SelectNum reads 1.
			mNumSelectController.Setup( 1, 1 );

			SetText( mExplainText, setting.ExplainText );
		}
		
		// カーソルSEを再生しない.
		mIsCursorUpSeOff		= !mIsSelectNum;
		mIsCursorDownSeOff		= !mIsSelectNum;
		mIsCursorLeftSeOff		= !mIsSelectNum;
		mIsCursorRightSeOff		= !mIsSelectNum;
		
		// 所持金.
		if( setting.IsShowMoney )
		{
			SystemUtility.Activate( mMoneyObject );
			SetText( mMoneyNumText, SystemUtility.GetMoneyString( setting.Money ) );
			// Money uses the same coin or junk icon choice as the price, based on IsTradeItem.
			if( setting.IsTradeItem )
			{
				SystemUtility.Deactivate( mMoneyCoinIcon );
				SystemUtility.Activate( mMoneyJunkIcon );
			}
			else
			{
				SystemUtility.Activate( mMoneyCoinIcon );
				SystemUtility.Deactivate( mMoneyJunkIcon );
			}
		}
		else { SystemUtility.Deactivate( mMoneyObject ); }

		// カレンダー.
		if( setting.IsCalender )
		{
			// Runs after the generic sections, hiding the quantity area that was activated at the
			// start and the item icon the icon section may have shown.
			SystemUtility.Deactivate( mSelectItemNumObject );
			SystemUtility.Activate( mCalenderObject );
			SystemUtility.Deactivate( mItemIcon );
			SetText( mCalenderTitle, setting.HeaderText );
			SetText( mCalenderInfo, setting.ExplainText );
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite( setting.AtlasId, setting.SpriteId, sprite => mCalenderIcon.sprite = sprite );
		}
		else
		{
			SystemUtility.Deactivate( mCalenderObject );
		}
	}

	/// <summary>
	/// テキストを設定する.
	/// </summary>
	/// <param name="text_ui"> UIテキスト </param>
	/// <param name="text"> テキスト </param>
	private void SetText( Text text_ui, string text )
	{
		// A null text hides the widget instead of clearing it; callers pass string.Empty to show
		// it empty.
		if( text == null ) { SystemUtility.Deactivate( text_ui ); }
		else
		{
			SystemUtility.Activate( text_ui );
			text_ui.text = text;
		}
	}

	/// <summary>
	/// 値段を更新.
	/// </summary>
	private void UpdatePrice()
	{
		// -1 means no price has been set; otherwise the total is the unit price times the count,
		// for example 120 × 3 gives 360.
		if( mBasePrice == -1 ) { return; }
		mPriceText.text = SystemUtility.GetMoneyString( mBasePrice * SelectNum );
	}

	private void UpdateMaterialItems()
	{
		if( mCurrentMaterialItemGroupController != null )
		{
			// Scales the material rows to the new count; does nothing when the dialog has no
			// materials.
			mCurrentMaterialItemGroupController.SetMultiNum( SelectNum );
		}
	}

	private string[] GetButtonInfoSelectNumTexts()
	{
		// Two labels in the same order as BUTTUN_INFO_BUTTONS: the first for submit and the second
		// for cancel.
		return new string[]{ SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0002 ),
							SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0003 ) };
	}
}

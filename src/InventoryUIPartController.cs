/*
 * Drives the player inventory list panel on top of the shared item-slot base class: it binds the
 * user's inventory model, the title and money texts, and the explanation and list controllers. It
 * picks open and close animation hashes by whether the panel is the main list or sits beside a
 * chest list. One Initialize overload shows the live inventory slots and keeps refreshing them;
 * the other shows a fixed item array with a selection callback and turns refreshing off, so
 * UpdateItems returns early. Shift switches roles at run time, and swaps and sorts write to the
 * inventory model before the list is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// インベントリー操作を行うコントローラークラス.
/// </summary>
public class InventoryUIPartController : AbstractItemSlotUIPartController
{
	/// <summary>
	/// タイトルテキスト.
	/// </summary>
	[SerializeField]
	private Text mTitleText;

	/// <summary>
	/// 所持金数テキスト.
	/// </summary>
	[SerializeField]
	private Text mMoneyNumText;

	/// <summary>
	/// インベントリーモデル.
	/// </summary>
	private InventoryModel mInventory;

	/// <summary>
	/// アイテムを送る時のSE.
	/// </summary>
	[SerializeField]
	private Define.Sound.SEEnum mSendItemSE;

	/// <summary>
	/// 常にアイテムを更新するかどうか.
	/// </summary>
	private bool mIsNeedUpdateItems = true;

	/// <summary>
	/// メニューリストを開いた時のアニメーションのハッシュ.
	/// </summary>
	private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_01");

	/// <summary>
	/// メニューリストを閉じた時のアニメーションのハッシュ.
	/// </summary>
	private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_02");

	/// <summary>
	/// チェストリストメインでメニューリストを開いた時のアニメーションのハッシュ.
	/// </summary>
	private static readonly int ENTER_WHEN_CHEST_MAIN_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_03");

	/// <summary>
	/// チェストリストメインでメニューリストを閉じた時のアニメーションのハッシュ.
	/// </summary>
	private static readonly int EXIT_WHEN_CHEST_MAIN_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_04");

	/// <summary>
	/// インベントリーリスト→チェストリストへ移動するアニメーションのハッシュ.
	/// </summary>
	private static readonly int SHIFT_INVENTORY_TO_CHEST_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_05");

	/// <summary>
	/// チェストリスト→インベントリーリストへ移動するアニメーションのハッシュ.
	/// </summary>
	private static readonly int SHIFT_CHEST_TO_INVENTORY_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_01_06");

	/// <summary>
	/// インベントリーのアイテムスロット.
	/// </summary>
	protected override ItemSlotModel mItemSlot { get { return mInventory; } }

	/// <summary>
	/// インデックス.
	/// </summary>
	protected override int mCurrentSlotIndex { get { return mItemListController.CursorIndex; } }

	/// <summary>
	/// アイテムを送る時のSE.
	/// </summary>
	public Define.Sound.SEEnum SendItemSE { get { return mSendItemSE; } }

	/// <summary>
	/// マウスエンターアクション.
	/// </summary>
	public System.Action OnMouseEnterAction { get; set; }

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="is_main">メインリストかどうか.</param>
	/// <param name="restrict_shift_item_categories">移動できないアイテムのカテゴリー配列.</param>
	/// <param name="is_saleable_only">販売できるアイテムのみ表示するかどうか.</param>
	/// <param name="swap_items_callback">入れ替え処理をするアイテムブロックのコールバック.</param>
	public void Initialize(bool is_main = true, int[] restrict_shift_item_categories = null, bool is_saleable_only = false,
	                System.Action<ItemBlockUIPartController, ItemBlockUIPartController> swap_items_callback = null)
	{
		mIsMain = is_main;

		// Shift plays its transition clips through this component, so it must be fetched here
		// before Shift is ever called.
		mEventHandleableAnimator = mAnimator.gameObject.GetComponent<EventHandleableAnimator>();

		// As main list the plain enter and exit clips are used; as the side list next to a chest
		// the chest-main variants are used instead.
		SetOpenAnimationHash(mIsMain ? ENTER_ANIMATION_HASH : ENTER_WHEN_CHEST_MAIN_ANIMATION_HASH);
		SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_CHEST_MAIN_ANIMATION_HASH);

		// The inventory must be assigned before mItemSlot, UpdateItems or any swap handler reads
		// it.
		mInventory = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory;

		mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0038);
		mMoneyNumText.text = SystemUtility.GetMoneyString(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money);

		// The explanation controller is initialized first because it is passed into the list
		// controller on the next line.
		mItemExplainController.Initialize();
		mItemListController.Initialize(mItemExplainController, mInventory.Level, restrict_shift_item_categories, is_saleable_only);
		if (mIsMain)
		{
			mItemListController.ActivateAlwaysShowCursor();
		}
		else
		{
			mItemListController.DeactiveAllCursor();
		}
		// A caller-supplied swap callback replaces OnSwapItems entirely, so swaps in that mode
		// never pass through the inventory-only handling below.
		if (swap_items_callback == null)
		{
			mItemListController.OnSwapItemsCallback += OnSwapItems;
		}
		else
		{
			mItemListController.OnSwapItemsCallback += swap_items_callback;
		}

		mItemListController.OnMouseEnterToMoveCursorCallback += PlayCursorSound;
		// OnMouseEnterAction is read only at this point, so it has to be set before Initialize;
		// assigning it afterwards does not reach the list.
		if (OnMouseEnterAction != null)
		{
			mItemListController.OnMouseEnterToMoveCursorCallback += OnMouseEnterAction;
		}

		// Set back to true because the other overload leaves it false, and UpdateItems would
		// otherwise return without filling the list.
		mIsNeedUpdateItems = true;
		UpdateItems();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="is_main">メインリストかどうか.</param>
	/// <param name="items">アイテムの配列.</param>
	/// <param name="select_item">決定時の挙動.</param>
	public void Initialize(bool is_main, ItemModel[] items, System.Action<ItemModel, bool> select_item)
	{
		mIsMain = is_main;

		mEventHandleableAnimator = mAnimator.gameObject.GetComponent<EventHandleableAnimator>();

		SetOpenAnimationHash(mIsMain ? ENTER_ANIMATION_HASH : ENTER_WHEN_CHEST_MAIN_ANIMATION_HASH);
		SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_CHEST_MAIN_ANIMATION_HASH);

		// The selection callback is only stored in this overload; the first overload leaves it as
		// it was.
		mSelectItemCallback = select_item;
		mInventory = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory;

		mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0038);
		mMoneyNumText.text = SystemUtility.GetMoneyString(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money);

		mItemExplainController.Initialize();
		mItemListController.Initialize(mItemExplainController, mInventory.Level, null);
		if (mIsMain)
		{
			mItemListController.ActivateAlwaysShowCursor();
		}
		else
		{
			mItemListController.DeactiveAllCursor();
		}
		// Turning refreshing off keeps the supplied array on screen: later UpdateItems calls from
		// Shift, SortItems or ForceUpdateItems return early instead of replacing it with the
		// inventory slots. Passing null as the in-hand item means no block is marked as held.
		mIsNeedUpdateItems = false;
		mItemListController.SetItems(ItemBlockUIPartController.StoringTypeEnum.Inventory, 0, items, null);
	}

	/// <summary>
	/// 消えるアニメーションを開始した時に毎回コールされます.
	/// </summary>
	public override void ClosingCallback()
	{
		// Quick slots are recalculated from the inventory whenever this close callback runs.
		mInventory.UpdateQuickSlots();
	}

	/// <summary>
	/// メインか否かによって、リストを切り替える.
	/// </summary>
	/// <param name="is_main">メインリストかどうか.</param>
	/// <param name="lift_item">持ち上げているアイテムのアイテムブロック.</param>
	public void Shift(bool is_main, ItemBlockUIPartController lift_item = null)
	{
		// Nothing happens when the role is unchanged, so the shift animation is not replayed.
		if (mIsMain == is_main) { return; }

		mIsMain = is_main;
		// Only the close hash follows the new role; the open hash keeps the value chosen in
		// Initialize.
		SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_CHEST_MAIN_ANIMATION_HASH);
		if (mIsMain)
		{
			mItemListController.ActivateAlwaysShowCursor();
			// On becoming main, the lifted block is handed to the list and the slots are redrawn
			// so changes made while on the side appear.
			mItemListController.SetLiftItem(lift_item, false);
			UpdateItems();
		}
		else
		{
			mItemListController.DeactiveAllCursor();
		}
		// The clip follows the new role: becoming main plays chest-to-inventory, becoming the side
		// list plays inventory-to-chest.
		mEventHandleableAnimator.Play(mIsMain ? SHIFT_CHEST_TO_INVENTORY_ANIMATION_HASH : SHIFT_INVENTORY_TO_CHEST_ANIMATION_HASH);
	}

	/// <summary>
	/// 強制的にアイテム情報を更新する.
	/// </summary>
	public void ForceUpdateItems()
	{
		mInventory.UpdateQuickSlots();
		UpdateItems();
	}

	/// <summary>
	/// キャンセル時の挙動.
	/// </summary>
	public override void CancelAction()
	{
		base.CancelAction();
		// After the base cancel, the list is refreshed only when the list reports a selection and
		// has no cursor back index.
		if (mItemListController.IsSelected && !mItemListController.IsExistCursorBackIndex)
		{
			ForceUpdateItems();
		}
	}

	/// <summary>
	/// アイテムをソートする.
	/// </summary>
	public void SortItems()
	{
		mInventory.SortSlots();
		UpdateItems();
	}

	/// <summary>
	/// アイテムブロックを更新する.
	/// </summary>
	/// <param name="item_block">更新するアイテムブロック.</param>
	/// <param name="is_equip">装備されているかどうか.</param>
	public void UpdateItemBlock(ItemBlockUIPartController item_block, bool is_equip)
	{
		// Blocks belonging to any other storing type are left untouched.
		if (item_block.StoringType == ItemBlockUIPartController.StoringTypeEnum.Inventory)
		{
			ItemModel item = mInventory.GetSlotItem(item_block.SlotIndex);
			// The block is marked when the caller says it is equipped or when its slot holds the
			// same item object as the one in hand.
			item_block.SetItem(item, is_equip || item == mInventory.GetItemInHand());
		}
	}

	/// <summary>
	/// アイテム入れ替え時の挙動.
	/// </summary>
	/// <param name="item_block1">入れ替え対象のアイテムブロック.</param>
	/// <param name="item_block2">入れ替え対象のアイテムブロック.</param>
	private void OnSwapItems(ItemBlockUIPartController item_block1, ItemBlockUIPartController item_block2)
	{
		// A pair with either block outside the inventory is ignored here.
		if (item_block1.StoringType != ItemBlockUIPartController.StoringTypeEnum.Inventory ||
				item_block2.StoringType != ItemBlockUIPartController.StoringTypeEnum.Inventory) { return; }

		// Both slots are re-read after the swap; the in_hand null check keeps an empty slot from
		// matching an empty hand (null == null).
		mInventory.SwapItem(item_block2.SlotIndex, item_block1.SlotIndex);
		ItemModel in_hand = mInventory.GetItemInHand();
		ItemModel item1 = mInventory.GetSlotItem(item_block1.SlotIndex);
		item_block1.SetItem(item1, item1 == in_hand && in_hand != null);
		ItemModel item2 = mInventory.GetSlotItem(item_block2.SlotIndex);
		item_block2.SetItem(item2, item2 == in_hand && in_hand != null);
	}

	/// <summary>
	/// アイテム情報を更新する.
	/// </summary>
	protected override void UpdateItems()
	{
		if (!mIsNeedUpdateItems) { return; }

		// The list is filled from slot 0 with the in-hand item passed along, then CheckEmptySlot
		// runs on the new contents.
		mItemListController.SetItems(ItemBlockUIPartController.StoringTypeEnum.Inventory, 0, mInventory.Slots, mInventory.GetItemInHand());
		CheckEmptySlot();
	}
}

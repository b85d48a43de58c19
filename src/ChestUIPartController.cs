/*
 * Drives a storage item-grid panel that runs in one of two modes: bound to a StorageModel whose
 * slots are paged into tabs, or fed a flat ItemModel array that SetupItems splits into fixed-size
 * pages held in mTabItems. Either Initialize sets the storage type, picks the main or sub
 * open/close animations, loads arrow and tab sprites, then wires the item list and shows the
 * current page. Tabs are built only after both tab sprites have loaded, and every tab move, sort
 * or shift ends in UpdateItems, which hands the selected tab's page to the item list. Shift
 * switches between the main and sub roles and recomputes whether a lifted item may be put down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// チュストUI制御クラス
public class ChestUIPartController : AbstractItemSlotUIPartController
{
  // パラメータ ================================================

  private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_01");     // メインに入場
  private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_02");      // ピックアップを解除(メインを退場)
  private static readonly int ENTER_WHEN_INVENTORY_MAIN_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_03");     // サブ状態から入場
  private static readonly int EXIT_WHEN_INVENTORY_MAIN_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_04");      // サブ状態から退場
  private static readonly int SHIFT_CHEST_TO_INVENTORY_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_05");      // サブ状態からメイン状態へシフト
  private static readonly int SHIFT_INVENTORY_TO_CHEST_ANIMATION_HASH = Animator.StringToHash("UI_Chest_01_06");      // メイン状態からサブ状態へシフト
  /// <summary>
  /// SetUIColor plays one of these color clips on mColorAnimator per storage type; the hashes are
  /// computed once when the class loads.
  /// </summary>
  private static readonly int TO_CHEST_COLOR_ANIMATION_HASH = Animator.StringToHash("UI_Chest_02_01");
  private static readonly int TO_REFRIGERATOR_COLOR_ANIMATION_HASH = Animator.StringToHash("UI_Chest_02_02");
  private static readonly int TO_MATERIAL_STORING_SITE_COLOR_ANIMATION_HASH = Animator.StringToHash("UI_Chest_02_03");
  private static readonly int TO_SHIPPING_BOX_COLOR_ANIMATION_HASH = Animator.StringToHash("UI_Chest_02_05");

  // インスペクタ参照用

  [SerializeField]
  private Animator mColorAnimator;         // 色のAnimator
  [SerializeField]
  private Image mLeftArrowIcon;            // 左矢印アイコン画像
  [SerializeField]
  private Image mRightArrowIcon;           // 右矢印アイコン画像
  [SerializeField]
  private ScrollableTabsController mScrollableTabController;       // スクロール可能タブ制御クラス
  [SerializeField]
  private Image mTabSpriteBaseOffImage;    // タブ画像（OFF）
  [SerializeField]
  private Image mTabSpriteBaseOnImage;     // タブ画像（ON）
  [SerializeField]
  private UICustomOutline mTabTextOutline; // タブのテキストの縁

  [SerializeField]
  private Define.Sound.SEEnum mChangeTabSE = Define.Sound.SEEnum.None;     // タブ切り替え音再生設定
  [SerializeField]
  private Define.Sound.SEEnum mChangePageSE = Define.Sound.SEEnum.None;    // ページ切り替え音再生設定

  /// <summary>
  /// Null after the array-based Initialize; sorting, swapping, slot refresh, mCurrentSlotIndex and
  /// the storage branch of UpdateItems all read it.
  /// </summary>
  private StorageModel mStorage;

  public Define.Sound.SEEnum ChangeTabSE { get { return mChangeTabSE; } }          // StartBasedScrollableGridUIController用のタブ切り変え音再生設定
  public Define.Sound.SEEnum ChangePageSE { get { return mChangePageSE; } }        // StartBasedScrollableGridUIController用のページ切り替え音再生設定

  private Define.Storage.TypeEnum mStorageType;     // ストレージの種類

  public Define.Storage.TypeEnum StorageType { get { return mStorageType; } }      // ストレージの種類

  protected override ItemSlotModel mItemSlot { get { return mStorage; } }

  /// <summary>
  /// Pairs the selected tab with the cursor position in the item list and lets the storage turn
  /// that pair into an absolute slot index.
  /// </summary>
  protected override int mCurrentSlotIndex { get { return mStorage.GetIndexInTab(mScrollableTabController.CurrentIndex, mItemListController.CursorIndex); } }

  // シフト制限対象アイテム中類リスト配列
  private int[] mRestrictShiftItemCategories;

  // プロパティ ================================================

  // アイテム分割可能かどうか
  public override bool CanSplitItem
  {
    // True only when an item is lifted, it holds more than one unit, the cursor is over an empty
    // slot, and either no restriction list was given or the lifted item's category id appears in
    // that list.
    get
    {
      ItemBlockUIPartController liftItem = mItemListController.GetLiftItem();
      return liftItem != null && liftItem.Item.Count > 1 &&
        CurrentItem == null &&
        (mRestrictShiftItemCategories == null || Array.IndexOf(mRestrictShiftItemCategories, Define.Item.GetCategoryId(liftItem.Item.Id)) != -1);
    }
  }

  // 矢印アイコンのGameObject
  public GameObject ArrowIconObject
  {
    get
    {
      // Returns the left icon's parent, falls back to the right icon's parent, and returns null
      // when neither icon is assigned.
      if (mLeftArrowIcon != null)
      {
        return mLeftArrowIcon.transform.parent.gameObject;
      }
      else if (mRightArrowIcon != null)
      {
        return mRightArrowIcon.transform.parent.gameObject;
      }
      
      return null;
    }
  }

  /// <summary>
  /// Must be assigned before the storage-bound Initialize, which subscribes its value at that
  /// moment; assigning it afterwards has no effect on the item list.
  /// </summary>
  public Action OnMouseEnterAction { get; set; }

  /// <summary>
  /// Non-null only in array mode; UpdateItems and CreateTabs use it to tell the two modes apart.
  /// </summary>
  private ItemModel[][] mTabItems = null;     // アイテムの配列（タブ数分の配列が入っている）

  /// <summary>
  /// SetupTab resets this to zero, each tab sprite load callback adds one, and CreateTabs waits
  /// until it reaches two.
  /// </summary>
  private int mLoadTabSpriteCount = 0;        // タブ画像の読み込み数（off/on二つで二カウント）


  // 初期化
  public void Initialize(StorageModel storage, bool is_main = true, int[] restrict_shift_item_categories = null,
    Action<ItemBlockUIPartController, ItemBlockUIPartController> swap_items = null, Action on_tab_click = null)
  {
    this.mStorage = storage;
    // Cleared so CreateTabs and UpdateItems take the storage path even if this controller was used
    // in array mode before.
    mTabItems = null;
    mStorageType = mStorage.Type;
    mIsMain = is_main;

    mEventHandleableAnimator = mAnimator.gameObject.GetComponent<EventHandleableAnimator>();   // mAnimatorをもとにEventHandleableAnimatorコンポーネントを取得

    //メインの場合（チェスト単体で表示されている場合）
    SetOpenAnimationHash(mIsMain ? ENTER_ANIMATION_HASH : ENTER_WHEN_INVENTORY_MAIN_ANIMATION_HASH);
    SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_INVENTORY_MAIN_ANIMATION_HASH);

    // 矢印アイコン画像の設定
    SetupArrowIcons();

    // シフト制限アイテム中項目
    mRestrictShiftItemCategories = restrict_shift_item_categories;
    // Has to come after mStorageType is set, because the tab sprites and outline color are chosen
    // from it; the tab count later comes from mStorage.TabCount.
    SetupTab();

    // アイテム説明制御クラスの初期化
    mItemExplainController.Initialize();

    // The explain controller is initialized first because it is handed to the item list here.
    mItemListController.Initialize(mItemExplainController, Define.Item.MAX_INVENTORY_ROW_COUNT);

    // 共通初期化
    if (mIsMain)
    {
      // As main the cursor is always shown; as sub every cursor is hidden.
      mItemListController.ActivateAlwaysShowCursor();
    }
    else
    {
      mItemListController.DeactiveAllCursor();
    }

    // Without a caller-supplied handler, swaps go through OnSwapItems, which handles only
    // storage-to-storage swaps.
    if (swap_items == null)
    {
      mItemListController.OnSwapItemsCallback += OnSwapItems;
    }
    else
    {
      mItemListController.OnSwapItemsCallback += swap_items;
    }

    mItemListController.OnMouseEnterToMoveCursorCallback += PlayCursorSound;

    if (OnMouseEnterAction != null)
    {
      mItemListController.OnMouseEnterToMoveCursorCallback += OnMouseEnterAction;
    }

    UpdateItems();

    // Assigned rather than added, so each Initialize replaces the earlier handler; the caller's
    // hook runs before the page is refreshed.
    mScrollableTabController.OnClickTabCallback = () =>
    {
      if (on_tab_click != null)
      {
        on_tab_click();
      }
      UpdateItems();
    };
  }

  // カスタム初期化
  public void Initialize(Define.Storage.TypeEnum storage_type, ItemModel[] items, Action<ItemModel, bool> select_item, Action on_tab_click = null)
  {
    // Array mode binds no storage, always behaves as main, and sends item selection to
    // select_item.
    this.mStorage = null;
    mStorageType = storage_type;
    mIsMain = true;

    mSelectItemCallback = select_item;

    mEventHandleableAnimator = mAnimator.gameObject.GetComponent<EventHandleableAnimator>();   // mAnimatorをもとにEventHandleableAnimatorコンポーネントを取得

    //メインの場合（チェスト単体で表示されている場合）
    SetOpenAnimationHash(mIsMain ? ENTER_ANIMATION_HASH : ENTER_WHEN_INVENTORY_MAIN_ANIMATION_HASH);
    SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_INVENTORY_MAIN_ANIMATION_HASH);

    // 矢印アイコン画像の設定
    SetupArrowIcons();

    // Must run before SetupTab, because CreateTabs sizes the tab list from mTabItems once the
    // sprites are loaded.
    SetupItems(items);
    SetupTab();

    // アイテム説明制御クラスの初期化
    mItemExplainController.Initialize();

    mItemListController.Initialize(mItemExplainController, Define.Item.MAX_INVENTORY_ROW_COUNT);

    // 共通初期化
    if (mIsMain)
    {
      mItemListController.ActivateAlwaysShowCursor();
    }
    else
    {
      mItemListController.DeactiveAllCursor();
    }

    // Only the internal handler is registered here, and OnSwapItems ignores blocks that are not
    // typed as storage.
    mItemListController.OnSwapItemsCallback += OnSwapItems;

    UpdateItems();

    mScrollableTabController.OnClickTabCallback = () =>
    {
      if (on_tab_click != null)
      {
        on_tab_click();
      }
      UpdateItems();
    };
  }

  // オープンのコールバック
  public override void OpeningCallback()
  {
    // Recolors for the current storage type each time the panel opens.
    SetUIColor(mStorageType);
  }




  // シフト処理
  public void Shift(bool is_main, ItemBlockUIPartController lift_item = null)
  {
    // A call with the role already in effect returns early, so no animation is replayed.
    if (mIsMain == is_main)
    {
      return;
    }

    mIsMain = is_main;
    // Only the close animation is retargeted; the open animation keeps the hash chosen in
    // Initialize.
    SetCloseAnimationHash(mIsMain ? EXIT_ANIMATION_HASH : EXIT_WHEN_INVENTORY_MAIN_ANIMATION_HASH);
    if (mIsMain)
    {
      mItemListController.ActivateAlwaysShowCursor();

      // ストレージに置けるか
      bool canPut = false;
      // canPut stays false when nothing is lifted. For the shipping box it is the inverse of the
      // item's CanSell flag; otherwise it is true only when a restriction list exists and the
      // item's category is absent from it. SetLiftItem applies the same rule.
      if (lift_item != null && lift_item.IsSetItem)
      {
        if (mStorageType == Define.Storage.TypeEnum.ShippingBox)
        {
          // 中身が出荷できないものならtrue
          canPut = !lift_item.Item.Master.CanSell;
        }
        else if (mRestrictShiftItemCategories != null)
        {
          canPut = Array.IndexOf(mRestrictShiftItemCategories, Define.Item.GetCategoryId(lift_item.Item.Id)) == -1;
        }
      }

      // リフト状態を保存
      mItemListController.SetLiftItem(lift_item, canPut);

      // Reloads the visible page after the lift state is stored.
      UpdateItems();
    }
    else
    {
      mItemListController.DeactiveAllCursor();
    }

    // Becoming main plays the inventory-to-chest shift clip; becoming sub plays the reverse.
    mEventHandleableAnimator.Play(mIsMain ? SHIFT_INVENTORY_TO_CHEST_ANIMATION_HASH : SHIFT_CHEST_TO_INVENTORY_ANIMATION_HASH);
  }


  // タブを次に進める
  public void ScrollForwardTab()
  {
    // The tab index has just changed, so the grid is reloaded for the new tab.
    mScrollableTabController.Move(1, true);
    UpdateItems();
  }

  // タブを前に戻す
  public void ScrollBackwardTab()
  {
    mScrollableTabController.Move(-1, true);
    UpdateItems();
  }

  // 整列
  public void SortItems(Define.Item.SortTypeEnum sort_type, bool is_all = false)
  {
    // is_all sorts every slot in the storage; otherwise only the selected tab's slots are sorted.
    // Both paths work on mStorage.
    if (is_all)
    {
      mStorage.SortAllSlots(sort_type);
    }
    else
    {
      mStorage.SortSlots(mScrollableTabController.CurrentIndex, sort_type);
    }

    UpdateItems();
  }



  // アイテムブロックの更新
  //  item_block : アイテムブロック
  //  is_equip   : 装備に更新するかどうか
  public void UpdateItemBlock(ItemBlockUIPartController item_block, bool is_equip)
  {
    // Blocks not typed as storage are left untouched; storage blocks are reloaded from their own
    // slot index.
    if (item_block.StoringType == ItemBlockUIPartController.StoringTypeEnum.Storage)
    {
      item_block.SetItem(mStorage.GetSlotItem(item_block.SlotIndex), is_equip);
    }
  }



  // 色を切り替え
  private void SetUIColor(Define.Storage.TypeEnum storage_type)
  {
    // 色変化用のアニメーターに報告するととエラーが出るので弾く
    if (mColorAnimator == null) return;

    // Plays on layer 0 from normalized time 0, so the color clip restarts. Storage types without a
    // case keep their current color.
    switch (storage_type)
    {
      case Define.Storage.TypeEnum.Chest:
        mColorAnimator.Play(TO_CHEST_COLOR_ANIMATION_HASH, 0, 0f);
        break;

      case Define.Storage.TypeEnum.Refrigerator:
        mColorAnimator.Play(TO_REFRIGERATOR_COLOR_ANIMATION_HASH, 0, 0f);
        break;

      case Define.Storage.TypeEnum.MaterialStoringSite:
        mColorAnimator.Play(TO_MATERIAL_STORING_SITE_COLOR_ANIMATION_HASH, 0, 0f);
        break;

      case Define.Storage.TypeEnum.ShippingBox:
        mColorAnimator.Play(TO_SHIPPING_BOX_COLOR_ANIMATION_HASH, 0, 0f);
        break;
    }
  }



  // 矢印アイコンのスプライトを設定
  private void SetupArrowIcons()
  {
    if (mLeftArrowIcon != null)
    {
      // The sprite arrives through a callback from the common atlas and is assigned whenever the
      // load completes.
      SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetSpriteId(Define.Key.Kind.KEYBOARD_LEFT_ARROW), (Sprite sprite) =>
        {
          mLeftArrowIcon.sprite = sprite;
        });
    }

    if (mRightArrowIcon != null)
    {
      SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetSpriteId(Define.Key.Kind.KEYBOARD_RIGHT_ARROW), (Sprite sprite) =>
        {
          mRightArrowIcon.sprite = sprite;
        });
    }
  }

  // アイテムを設定する（nullの場合は、空のアイテムが入る）
  private void SetupItems(ItemModel[] items)
  {
    // The tab count is the item count divided by the per-tab size, plus one for a partial
    // remainder, and null or empty input still yields one tab. For example, with a per-tab size of
    // 10, 25 items give 25 / 10 = 2, and the remainder of 5 adds a third tab.
    int tabLength = items == null || items.Length == 0 ? 1 : items.Length / Define.Storage.MAX_SLOT_LENGTH_PER_TAB;
    if (items != null && items.Length % Define.Storage.MAX_SLOT_LENGTH_PER_TAB > 0)
    {
      tabLength += 1;
    }
    mTabItems = new ItemModel[tabLength][];

    for (int i = 0, point = 0; i < mTabItems.Length; i++)
    {
      mTabItems[i] = new ItemModel[Define.Storage.MAX_SLOT_LENGTH_PER_TAB];
      if (items != null)
      {
        // Copies at most one page starting at point. The last tab takes only what remains (5 items
        // in the example above) and the rest of its slots stay null; null input leaves every slot
        // null.
        Array.Copy(items, point, mTabItems[i], 0, Mathf.Min(items.Length - point, mTabItems[i].Length));
      }
      point += Define.Storage.MAX_SLOT_LENGTH_PER_TAB;
    }
  }

  // タブの設定を行う
  private void SetupTab()
  {
    // Reset before loading so CreateTabs waits for both new sprites.
    mLoadTabSpriteCount = 0;

    // タブの色を設定
    int tabSpriteIdOff;
    int tabSpriteIdOn;
    Color tabOutlineColor;
    switch (mStorageType)
    {
      case Define.Storage.TypeEnum.Chest:
        tabSpriteIdOff = Define.Sprite.Tab.ID_CHEST_OFF;
        tabSpriteIdOn = Define.Sprite.Tab.ID_CHEST_ON;
        tabOutlineColor = Define.UI.Tab.CHEST_OUTLINE_COLOR;
        break;

      case Define.Storage.TypeEnum.Refrigerator:
        tabSpriteIdOff = Define.Sprite.Tab.ID_REFRIGERATOR_OFF;
        tabSpriteIdOn = Define.Sprite.Tab.ID_REFRIGERATOR_ON;
        tabOutlineColor = Define.UI.Tab.REFRIGERATOR_OUTLINE_COLOR;
        break;

      case Define.Storage.TypeEnum.MaterialStoringSite:
        tabSpriteIdOff = Define.Sprite.Tab.ID_MATERIAL_STORING_SITE_OFF;
        tabSpriteIdOn = Define.Sprite.Tab.ID_MATERIAL_STORING_SITE_ON;
        tabOutlineColor = Define.UI.Tab.MATERIAL_STORING_SITE_OUTLINE_COLOR;
        break;

      case Define.Storage.TypeEnum.ShippingBox:
        tabSpriteIdOff = Define.Sprite.Tab.ID_SHIPPING_BOX_OFF;
        tabSpriteIdOn = Define.Sprite.Tab.ID_SHIPPING_BOX_ON;
        tabOutlineColor = Define.UI.Tab.SHIPPING_BOX_OUTLINE_COLOR;
        break;

      // Storage types without a case return here with no sprites loaded, so CreateTabs is never
      // reached and no tabs are built.
      default:
        return;
    }

    // 縁が設定してあったら色を変更
    if (mTabTextOutline != null)
    {
      mTabTextOutline.effectColor = tabOutlineColor;
    }

    // スプライトをセットアップ
    if (mTabSpriteBaseOffImage != null)
    {
      // Each load callback counts itself and calls CreateTabs, so whichever callback finishes
      // second builds the tabs. If either image is unassigned, its load never starts and the count
      // stays below two.
      SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.TAB_ATLAS_ID, tabSpriteIdOff, (Sprite sprite) =>
        {
          mTabSpriteBaseOffImage.sprite = sprite;
          mLoadTabSpriteCount++;
          CreateTabs();
        });
    }

    if (mTabSpriteBaseOnImage != null)
    {
      SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.TAB_ATLAS_ID, tabSpriteIdOn, (Sprite sprite) =>
        {
          mTabSpriteBaseOnImage.sprite = sprite;
          mLoadTabSpriteCount++;
          CreateTabs();
        });
    }
  }

  // タブ生成
  private void CreateTabs()
  {
    if (mLoadTabSpriteCount < 2) return;

    string tabNameFormat = TextUtility.GetTabNameFormat(mStorageType);
    // Array mode takes its tab count from the number of pages, storage mode from
    // mStorage.TabCount. Names are numbered from 1, so tab index 0 gets the label 1.
    string[] tabNames = new string[mTabItems != null ? mTabItems.Length : mStorage.TabCount];
    for (int i = 0; i < tabNames.Length; i++)
    {
      tabNames[i] = string.Format(tabNameFormat, i + 1);
    }

    mScrollableTabController.Initialize(tabNames);
  }

  // スワップ処理
  // @Param popup item. push UIposition item.
  private void OnSwapItems(ItemBlockUIPartController item_block1, ItemBlockUIPartController item_block2)
  {
    // Only swaps where both blocks are storage slots are handled here.
    if (item_block1.StoringType != ItemBlockUIPartController.StoringTypeEnum.Storage ||
      item_block2.StoringType != ItemBlockUIPartController.StoringTypeEnum.Storage)
    {
      return;
    }

    // After the swap in the model, each block is reloaded from its own slot so the display matches
    // the new contents.
    mStorage.SwapItem(item_block2.SlotIndex, item_block1.SlotIndex);

    ItemModel item;
    item = mStorage.GetSlotItem(item_block1.SlotIndex);
    item_block1.SetItem(item, false);
    item = mStorage.GetSlotItem(item_block2.SlotIndex);
    item_block2.SetItem(item, false);
  }

  // アイテムの更新処理
  protected override void UpdateItems()
  {
    int slotIndex = 0;    // start・・・0
    ItemModel[] items = null;

    // Storage mode copies one page from mStorage.Slots, starting at the per-tab size times the tab
    // index. slotIndex is the storage's base index for that tab, which lets the list map its rows
    // back to slots.
    if (mTabItems == null)
    {
      slotIndex = mStorage.GetIndexInTab(mScrollableTabController.CurrentIndex, 0);
      items = new ItemModel[Define.Storage.MAX_SLOT_LENGTH_PER_TAB];
      Array.Copy(mStorage.Slots, items.Length * mScrollableTabController.CurrentIndex, items, 0, items.Length);
    }
    else
    {
      // Array mode starts every tab at slot index 0 and hands over the page array itself.
      if (mTabItems.Length > 0)
      {
        slotIndex = 0;
        items = mTabItems[mScrollableTabController.CurrentIndex];
      }
      else
      {
        return;
      }
    }

    mItemListController.SetItems(ItemBlockUIPartController.StoringTypeEnum.Storage, slotIndex, items);
    CheckEmptySlot();
  }

  // 持ち上げ中のアイテムを設定
  public override void SetLiftItem(ItemBlockUIPartController item_block)
  {
    // Uses the same put rule as Shift; the result goes to the item list together with the block.
    bool canPut = false;
    if (item_block != null && item_block.IsSetItem)
    {
      if (mStorageType == Define.Storage.TypeEnum.ShippingBox)
      {
        // 出荷できるアイテムならfalse
        canPut = !item_block.Item.Master.CanSell;
      }
      else if (mRestrictShiftItemCategories != null)
      {
        canPut = Array.IndexOf(mRestrictShiftItemCategories, Define.Item.GetCategoryId(item_block.Item.Id)) == -1;
      }
    }

    mItemListController.SetLiftItem(item_block, canPut);
  }
}

/*
 * Drives a scrollable shop list. CreateShopList gives the table view only the item count; the
 * table calls CreateItemCallback for each row object it builds and UpdateItemCallback whenever a
 * row is rebound to a data index. mShowListIndex is the selected data index, and mCurrentIndex is
 * the row slot showing it. MoveCursor keeps the selection, the cursor's parent and the explanation
 * callback in step, and asks the table to scroll when a move passes the near index or nears the
 * bottom of the pooled rows. While a trade item id is set, affordability is judged against that
 * item's count in inventory plus storage instead of player money.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ショップリストUI制御
public class ShopListUIPartController : UIPartController {

  // UIテーブルビュー
  [SerializeField]
  UITableViewController mUITableViewController;

  // カーソルUI
  CursorUIPartController mUICursor;
  // ボタン
  ButtonController mButtons;
  // UIカーソルのペアレント
  Transform[] mUICursorParents;

  // Id番号とボタンの辞書
  Dictionary<int, GameObject> mUICursorDictionary = new Dictionary<int, GameObject>();
  // ショプリストアイテムのリスト
  List<ShopListItemListController> mShopListItemList = new List<ShopListItemListController>();
  // コントローラーとインデックスの対応表
  Dictionary<int, int> mShopItemListIndexTable = new Dictionary<int, int>();

  /// <summary>
  /// Item data indexed by the data index the table view reports. It is null when CreateShopList
  /// receives null.
  /// </summary>
  ShopItemDataModel[] mShopItemDatas;

  // 商品説明表示"コールバック
  Action<ShopItemDataModel> mSetShopExplainCallback;
  // 売り買い完了"コールバック
  public Action<ShopItemDataModel> mCompleteBuyCallback;

  // 表示中リストインデックス
  int mShowListIndex;
  // 現在のインデックス
  int mCurrentIndex;

  // トレードアイテムのid
  int mTradeItemId = -1;


  // 初期化処理
  public void Initialize( Action<ShopItemDataModel> set_shop_explain_callback, Action<ShopItemDataModel> complete_buy_callback ) {

    mSetShopExplainCallback = set_shop_explain_callback;

    // This uses += so each Initialize call adds another subscriber. The explain callback above is
    // simply overwritten.
    mCompleteBuyCallback += complete_buy_callback;

    // -1 selects normal money pricing. Any other value switches row colouring to the trade item's
    // count.
    mTradeItemId = -1;

  }

  // ショップリスト作成
  public void CreateShopList( List<ShopItemDataModel> shop_item_list ) {

    //商品データリスト
    if( shop_item_list == null ) {
      mShopItemDatas = null;
    }else{
      mShopItemDatas = shop_item_list.ToArray();
    }

    // カレント初期化
    mCurrentIndex = 0;

    // 表示リスト初期化
    mShowListIndex = 0;

    // The scroll handler and both row callbacks are registered before BuildTableView hands the
    // table its data count.
    mUITableViewController.Initialize();
    mUITableViewController.OnScrollEvent = OnUITableScrollAction;

    mUITableViewController.Setup( CreateItemCallback, UpdateItemCallback );

    BuildTableView();

    // BuildTableView clears mUICursorDictionary, so its count here covers only rows added through
    // CreateItemCallback since then.
    mUICursorParents = new Transform[mUICursorDictionary.Count];

    SetUpItemBlocks();

    // With no rows there is nothing to attach a cursor to, so no cursor is created or updated.
    if( mUICursorDictionary.Count == 0 ) {
      return;
    }

    // 左右矢印挿入
    Transform cursorTransform = mUICursorDictionary[0].transform.Find( "Controller/Null_Cursor" );

    // The cursor is first placed under the Null_Cursor child of row 0. MoveCursor later reparents
    // it to the current row's slot.
    mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Cursor, cursorTransform ) as CursorUIPartController;
    mUICursor.ToNomal();

    SystemUtility.Activate( mUICursor );

    UpdateCursor();
  }

  // 取引アイテムのIDの登録
  public void SetTradeItemId( int item_id ) {
    // SetItemModelAsIcon reads this id each time it paints a row. Rows already painted keep their
    // old colouring until UpdateItems runs or the table rebinds them.
    mTradeItemId = item_id;
  }

  // カーソル上移動
  public override void MoveUpAction() {
    // MoveCursor returns false while the table is scrolling. That refusal is stored in the
    // inherited mIsCursorUpSeOff flag.
    mIsCursorUpSeOff = !MoveCursor( -1 );
  }

  // カーソル下移動
  public override void MoveDownAction() {
    mIsCursorDownSeOff = !MoveCursor( 1 );
  }

  // 決定で売買
  public override void SubmitAction() {

    if( mCompleteBuyCallback != null ) {
      // Passes the selected data entry rather than a row, so the receiver gets the item no matter
      // which pooled row shows it.
      mCompleteBuyCallback( mShopItemDatas[mShowListIndex] );
    }

  }

  // キャンセル
  public override void CancelAction() {

    // The cursor is reactivated and reset to its normal look before this part is popped.
    MoveBackCursor();
    SingletonMonoBehaviour<UIManager>.Instance.Pop();

  }

  /// <summary> インターフェイスの生成 </summary>
  void BuildTableView() {

    mUICursorDictionary.Clear();
    mShopListItemList.Clear();
    mShopItemListIndexTable.Clear();

    // Only the count is passed. Row contents are filled through the two callbacks registered in
    // CreateShopList.
    mUITableViewController.SetData( mShopItemDatas.Length );

  }

  // ブロックインデックス
  void SetUpItemBlocks() {

    for( int i = 0; i < mUICursorDictionary.Count; i++ ) {
      // Slots are looked up by keys 0 to Count-1. This requires that CreateItemCallback received
      // consecutive indices starting at zero.
      mUICursorParents[i] = mUICursorDictionary[i].transform.Find( "Controller/Null_Cursor" );
    }
  }

  // 子を生成するコールバック
  void CreateItemCallback( int index, GameObject obj ) {

    ShopListItemListController controller;
    controller = obj.GetComponent<ShopListItemListController>();

    SetItemModelAsIcon( index, controller );

    mShopListItemList.Add( controller );
    // Rows are keyed by the controller's hash code. This lets UpdateItems later find which data
    // index a pooled row currently shows.
    mShopItemListIndexTable.Add( controller.GetHashCode(), index );
    mUICursorDictionary.Add( index, obj );
  }

  // 子が更新されるコールバック
  void UpdateItemCallback( int index, GameObject obj ) {

    ShopListItemListController controller;
    controller = obj.GetComponent<ShopListItemListController>();

    // The explanation is refreshed for the current selection every time any row is rebound, not
    // only the selected one.
    mSetShopExplainCallback( mShopItemDatas[mShowListIndex] );

    // After painting, the row's entry in mShopItemListIndexTable is updated because pooled rows
    // take new data indices as the table scrolls.
    SetItemModelAsIcon( index, controller );

    // テーブル更新後のインデックス値更新
    mShopItemListIndexTable[controller.GetHashCode()] = index;

    controller.OnClickAction = SubmitAction;
    // The lambda captures this binding's index. Rebinding assigns a new lambda, so hover always
    // selects the item the row now shows, and the sound plays only when the selection changes.
    controller.OnEnterAction = () => {
      if( mShowListIndex != index ) {
        PlayCursorSound();
      }
      mShowListIndex = index;
      UpdateCursor();
    };

  }

  // リストアイテムの更新
  public void UpdateItems() {

    for( int i = 0; i < mShopListItemList.Count; i++ ) {
      // Each row is repainted with the data index it currently shows, found through its hash code.
      // This refreshes affordability colours after money or item counts change.
      SetItemModelAsIcon( SystemUtility.GetValue<int, int>( mShopItemListIndexTable, mShopListItemList[i].GetHashCode() ), mShopListItemList[i] );
    }

    // 説明欄情報
    mSetShopExplainCallback( mShopItemDatas[mShowListIndex] );

  }

  // アクセスと名前のアイコンの代入
  void SetItemModelAsIcon( int index, ShopListItemListController controller ) {

    ShopItemDataModel data = mShopItemDatas[index];

    // A null entry is drawn with sprite 0 and price 0, and its name is left unchanged.
    if( null != data ) {

      // アイコンのスプライト
      controller.SetSprite( data.SpriteId, data.AtlasId);

      //商品名
      controller.SetName( data.Name );
      //金額
      controller.SetPrice( data.Price );

      int money = 0;

      // トレードしていない時
      if( mTradeItemId == -1 ) {

        // Normal shops compare prices against player money. Trade shops compare against the trade
        // item's total count, inventory plus storage.
        controller.ShowPriceIcon();
        money = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money;

      }else{

        controller.ShowGarbageIcon();
        money = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount( mTradeItemId, -1 );
        money += SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount( mTradeItemId );

      }

      //文字色の変更
      if( money < data.Price ) {

        // A price equal to what is held counts as affordable. With 100 held, a price of 100 gets
        // the enabled colours and 101 does not.
        controller.SetIconColor( false );
        controller.SetMoneyColor( false );

      }else{

        controller.SetIconColor( true );
        controller.SetMoneyColor( true );

      }

    }else{

      controller.SetSprite( 0, 0 );
      controller.SetPrice( 0 );

    }

  }

  // カーソルバック
  void MoveBackCursor() {

    SystemUtility.Activate( mUICursor );
    mUICursor.ToNomal();

    UpdateCursor();
  }

  // カーソルの更新
  void UpdateCursor() {
    // A zero move reapplies the cursor parent and explanation for the current selection without
    // changing it.
    MoveCursor( 0 );
  }


  /// <summary> カーソル移動 </summary>
  /// <param name="vertical_increment"> 上下の移動量 </param>
  /// <param name="is_force"> 強制移動かどうか </param>
  /// <returns></returns>
  bool MoveCursor( int vertical_increment, bool is_force = false ) {

    // 入力無効
    if( !is_force && mUITableViewController.IsMoving() ) {
      // Unless forced, input is refused while the table is moving. The false return lets callers
      // record the refusal.
      return false;
    }

    // 移動有り
    if( vertical_increment != 0 ) {

      // 表示リストインデックス更新
      int v_index = mShowListIndex + vertical_increment;

      // 範囲外ならループ
      if( v_index < 0 ) {
        // The selection wraps: moving up from 0 goes to the last item, moving down from the last
        // goes to 0, and the table is scrolled straight to that index.
        v_index = mShopItemDatas.Length - 1;
        mUITableViewController.SetScrollIndex( v_index, true );

      }else if( v_index >= mShopItemDatas.Length ) {
        v_index = 0;
        mUITableViewController.SetScrollIndex( v_index, true );

      }

      // 表示用インデックス設定
      mShowListIndex = v_index;

      // スクロールエリアに近いインデックス
      int near_index = mUITableViewController.GetNearIndex();

      // 上移動
      if( vertical_increment < 0 && ( v_index - near_index ) < 0 ) {

        // テーブルビュー上移動
        mUITableViewController.ScrollBack( ref mShowListIndex, true, true );

        // 下
      }else if( vertical_increment > 0 && ( v_index >= mShopListItemList.Count - 2 + near_index ) ) {

        // テーブルビュー下移動
        mUITableViewController.ScrollFront( ref mShowListIndex, true, true );

      }
    }

    // The cursor slot is the data index modulo the number of pooled rows. For example, data index
    // 8 with 6 rows uses slot 2.
    mCurrentIndex = mShowListIndex % mShopListItemList.Count;

    // カーソル画像のペアレント更新
    mUICursor.transform.SetParent( mUICursorParents[mCurrentIndex], false );

    // 選択しているアイテムの更新
    mSetShopExplainCallback( mShopItemDatas[mShowListIndex] );

    return true;
  }

  // スクロール時コールバック
  void OnUITableScrollAction() {

    // After a scroll, the selection is clamped into the visible window from near to near +
    // ViewCount - 1. With near 4 and ViewCount 5, a selection of 2 becomes 4 and a selection of 10
    // becomes 8.
    int nearIndex = mUITableViewController.GetNearIndex();
    int farIndex = nearIndex + mUITableViewController.ViewCount;
    int limitIndex = mShowListIndex;
    if( mShowListIndex < nearIndex ) {
      limitIndex = nearIndex;
    } else if( mShowListIndex >= farIndex ) {
      limitIndex = farIndex - 1;
    }

    if( limitIndex != mShowListIndex ) {
      mShowListIndex = limitIndex;
      // The move is forced so it applies even though the table is still scrolling.
      MoveCursor( 0, true );
    }
  }
}

/*
 * Frames a shop screen with a title, a coin or trade icon, the funds held, an explanation panel,
 * and two slots that the list and tab parts are reparented into. Initialize picks the mode from
 * trade_item_id: -1 means money, and any other value means the funds shown are that item's count
 * in inventory plus storage. UpdatePlayerMoney repeats that choice on every call. Nothing else
 * here refreshes the funds text, so it has to be called again after funds change.
 */
using UnityEngine;
using UnityEngine.UI;

// ショップUI制御
public class ShopWindowUIPartController : UIPartController {

  // 入場アニメーション
  // 退場アニメーション
  static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash( "UI_ShopList_01_01" );
  static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash( "UI_ShopList_01_02" );


  // アニメーター
  [SerializeField]
  Animator mAnimator;

  // タイトルテキスト
  [SerializeField]
  Text mTitleText;

  // お金アイコンのグループオブジェクト
  [SerializeField]
  Image mMoneyCoinIcon;

  /// <summary>
  /// Icon shown instead of the coin when the shop trades against an item rather than money.
  /// </summary>
  [SerializeField]
  Image mMoneyJunkIcon;

  // プレイヤーの所持金テキスト
  [SerializeField]
  Text mPlayerMoneyText;

  // アイテムリスト置き場
  [SerializeField]
  Transform mShopListRoot;
  // 購入テキスト群置き場
  [SerializeField]
  Transform mShopTabRoot;

  // ShopItem説明コントローラー
  [SerializeField]
  ShopListItemExplainController mShopListItemExplainController;

  // トレードアイテムのID
  int mTradeItemId = -1;


  // 初期化処理
  public void Initialize( string title, int trade_item_id = -1 ) {
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );
		SetCloseAnimationHash( EXIT_ANIMATION_HASH );
    mTitleText.text = title;

    // 制限付き商品購入
    mTradeItemId = trade_item_id;

    // トレードしていない時
    if( mTradeItemId == -1 ) {
      
      // Exactly one of the two icons is visible, matching the funds source that UpdatePlayerMoney
      // uses.
      SystemUtility.Activate ( mMoneyCoinIcon );
      SystemUtility.Deactivate( mMoneyJunkIcon );

    }else{

      SystemUtility.Deactivate ( mMoneyCoinIcon );
      SystemUtility.Activate( mMoneyJunkIcon );

    }


    // プレイヤーの持ち金
    UpdatePlayerMoney();

    mShopListItemExplainController.Initialize();

  }

  // 商品リスト欄のUIパーツを指定
  public void SetListUIPart( UIPartController ui_part ) {

    if( ui_part == null ) {
      return;
    }

    // With worldPositionStays false the part keeps its local layout, so it sits in the slot as
    // authored instead of keeping its old world position.
    ui_part.transform.SetParent( mShopListRoot, false );

  }

  // 購入テキスト欄のUIパーツを指定
  public void SetTabUIPart( UIPartController ui_part ) {

    // A null part is ignored, and whatever is already in the slot stays there.
    if( ui_part == null ) {
      return;
    }

    ui_part.transform.SetParent( mShopTabRoot, false );

  }

  // プレイヤーの所持金の更新
  public void UpdatePlayerMoney() {

    if( mTradeItemId == -1 ) {
      mPlayerMoneyText.text = SystemUtility.GetMoneyString( SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money );
    }else{
      
      // The trade item's counts from inventory and storage are summed. ShopListUIPartController
      // compares prices against the same total, and the sum is then formatted as money.
      int money = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(mTradeItemId, -1);
      money += SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount ( mTradeItemId );

      mPlayerMoneyText.text = SystemUtility.GetMoneyString ( money );

    }

  }

  // アイテムの説明の表頭テキストのセット
  public void SetItemExplainPossessionTitleText( string inventory_title, string chest_title ) {
    mShopListItemExplainController.SetPossessionTitleText( inventory_title, chest_title );
  }

  // お店のアイテムの説明のセット
  public void SetShopItemExplain( string description ) {
    // Passes -1 for both possession counts. Callers that have counts use the three-argument
    // overload.
    mShopListItemExplainController.SetExplain( description, -1, -1 );

  }

  // お店のアイテムの説明のセット
  public void SetShopItemExplain( string description, int inventory_count, int chest_count ) {

    mShopListItemExplainController.SetExplain( description, inventory_count, chest_count );

  }
}

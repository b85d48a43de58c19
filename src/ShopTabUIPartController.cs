/*
 * Wraps a ScrollableTabsController as the shop's tab bar, setting its enter and exit animations
 * and passing on tab moves, movement checks and the click callback. TabValue maps the current tab
 * index through the optional tab_values array.
 */
using UnityEngine;

// ショップのタブUI制御
public class ShopTabUIPartController : UIPartController {

  // タブ切替アニメーション
  static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash( "UI_Menu_01_01" );
  static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash( "UI_Menu_01_02" );


  // タブコントローラー
  [SerializeField]
  ScrollableTabsController mScrollableTabsController;

  // タブ値
  int[] mTabValues;


  // 初期化処理
  public void Initialize( string[] tab_names, int[] tab_values = null, System.Action on_click_tab_callback = null ) {

		SetOpenAnimationHash( ENTER_ANIMATION_HASH );
		SetCloseAnimationHash( EXIT_ANIMATION_HASH );
    mScrollableTabsController.Initialize( tab_names );

    mTabValues = tab_values;
    mScrollableTabsController.OnClickTabCallback = on_click_tab_callback;

  }

  // タブインデックスの取得
  public int TabIndex {
    get { return mScrollableTabsController.CurrentIndex; }
  }

  // タブ値
  public int TabValue {
    // Without an array this is just the index. With tab_values {10, 20, 30} and tab 1 selected, it
    // returns 20. The array needs an entry for every tab.
    get { return mTabValues != null ? mTabValues[mScrollableTabsController.CurrentIndex] : TabIndex; }
  }

  // タブを進める
  public void IncrementTabIndex() {
    mScrollableTabsController.Move( 1 );
  }

  // タブを戻す
  public void DecrementTabIndex() {
    mScrollableTabsController.Move( -1 );
  }

  // 動作中か
  public bool IsMoving() {
    return mScrollableTabsController.IsMoving();
  }

}

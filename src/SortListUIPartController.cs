/*
 * Shows a titled grid of buttons, two per row. It reports the chosen index to a callback and then
 * pops itself from the UI manager. The cursor is kept both as a flat index and as a row and column
 * pair, where index = row * 2 + column. Keyboard moves update the pair and rebuild the index;
 * pointer hover sets the index and rebuilds the pair. With an odd number of buttons, the last row
 * holds one button in column 0, and the wrap rules allow for this.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// ソート制御
public class SortListUIPartController : UIPartController {

  // ボタン11個入力時のアニメーション
  // チェストボタン入力時のアニメーション
  // 冷蔵庫ボタン入力時のアニメーション
  // 物置き場ボタン入力時のアニメーション
  static readonly int ENTER_10_BUTTONS_ANIMATION_HASH =Animator.StringToHash( "UI_SortList_01_01" );
  static readonly int TO_CHEST_COLOR_ANIMATION_HASH =Animator.StringToHash( "UI_SortList_02_01" );
  static readonly int TO_REFRIGERATOR_COLOR_ANIMATION_HASH =Animator.StringToHash( "UI_SortList_02_02" );
  static readonly int TO_MATERIAL_STORING_SITE_COLOR_ANIMATION_HASH =Animator.StringToHash( "UI_SortList_02_03" );


  // タイトルテキスト
  [SerializeField]
  Text mTitleText;

  // ボタン
  [SerializeField]
  ButtonController[] mButtons;
  // ボタンインフォ
  [SerializeField]
  Transform mButtonInfoRoot;

  // カーソルUI
  CursorUIPartController mCursor;

  // 決定時コールバック
  Action<int> mOnButtonSubmitAction;

  // カーソルインデックス
  int mCursorIndex;
  // 横のカーソルインデックス
  int mRowIndex;
  // 上下のカーソルインデックス
  int mColIndex;

  // ボタンの数が奇数個か
  bool mIsOddButtonLength;
  // 最大行インデックス
  int mMaxRowIndex;


  // ボタンインフォ
  public Transform ButtonInfoRoot {
    get { return mButtonInfoRoot; }
  }

  // カーソルインデックス
  public int CursorIndex {
    get { return mCursorIndex; }
  }


  // 初期化処理
  public void Initialize( string title, string[] button_texts, int cursor_index, Action<int> on_button_submit_action = null ) {

		SetOpenAnimationHash( ENTER_10_BUTTONS_ANIMATION_HASH );
    // カーソル生成
    mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Cursor, transform ) as CursorUIPartController;
    // The cursor is created hidden and is shown only when there is at least one button for it to
    // sit on.
    SystemUtility.Deactivate( mCursor );

    // タイトル
    mTitleText.text = title;

    // ボタン
    SetupButtonList( button_texts );

    if( mButtons != null && mButtons.Length > 0 ) {

      SystemUtility.Activate( mCursor );

      // カーソルインデックス初期化
      mCursorIndex = cursor_index;
      // DivRem splits the flat index into a row and a column. For example, index 5 gives row 2,
      // column 1.
      mRowIndex = Math.DivRem( mCursorIndex, 2, out mColIndex );

      UpdateCursor();

    }

    // 決定時インデックス
    mOnButtonSubmitAction = on_button_submit_action;

    // These are only read by MoveCursor, so setting them after the first UpdateCursor is enough.
    // With 5 buttons, odd is true and mMaxRowIndex is 2, the row holding only button 4.
    mIsOddButtonLength = mButtons.Length % 2 > 0;

    mMaxRowIndex = mButtons.Length / 2;

  }


  #region カーソル移動

  // カーソル上移動
  public override void MoveUpAction() {
    MoveCursor( -1, 0 );
  }

  // カーソル下移動
  public override void MoveDownAction() {
    MoveCursor( 1, 0 );
  }

  // カーソル左移動
  public override void MoveLeftAction() {
    MoveCursor( 0, -1 );
  }

  // カーソル右移動
  public override void MoveRightAction() {
    MoveCursor( 0, 1 );
  }

  #endregion


  // 決定
  public override void SubmitAction() {

    if( mOnButtonSubmitAction != null ) {
      mOnButtonSubmitAction( mCursorIndex );
    }

    // Submit and cancel both pop this part. The callback runs first and sees the index that was
    // chosen.
    SingletonMonoBehaviour<UIManager>.Instance.Pop();

  }

  // キャンセル
  public override void CancelAction() {
    SingletonMonoBehaviour<UIManager>.Instance.Pop();
  }


  // カーソル移動
  void MoveCursor( int v, int h ) {

    // 縦の移動
    if( v != 0 ) {

      int row_index = mRowIndex + v;

      // 上にカーソルを上げる場合
      if( row_index < 0 ) {

        // The row count is mMaxRowIndex, plus one in column 0 when the count is odd. With 5
        // buttons, moving up from row 0 goes to row 2 in column 0 but to row 1 in column 1. Moving
        // down past the last valid row wraps to 0.
        row_index = mMaxRowIndex + ( ( mIsOddButtonLength && mColIndex == 0 ) ? 1 : 0 ) - 1;

        // それ以外
      }else if( row_index >= mMaxRowIndex + ( ( mIsOddButtonLength && mColIndex == 0 ) ? 1 : 0 ) ) {

        row_index = 0;
      }

      mRowIndex = row_index;

    }

    // 横の移動
    if( h != 0 ) {

      int col_index = mColIndex + h;

      // カーソルが最終行にいる時かつ合計個数が奇数個の時
      if( mIsOddButtonLength && mRowIndex == mMaxRowIndex ) {
        // On the single-button last row, horizontal moves stay in column 0. Elsewhere the column
        // wraps between 0 and 1.
        col_index = 0;
      }else if( col_index < 0 ) {
        col_index = 1;
      }else if( col_index > 1 ) {
        col_index = 0;
      }

      mColIndex = col_index;

    }

    // The flat index is rebuilt from the row and column after either move. For example, row 1,
    // column 1 is button 3.
    mCursorIndex = mRowIndex * 2 + mColIndex;

    UpdateCursor();

  } // MoveCursor()


  // カーソル更新
  void UpdateCursor() {
    // Attaches the shared cursor to the current button. This needs mCursorIndex to lie within
    // mButtons.
    mButtons[mCursorIndex].SetCursor( mCursor.transform );
  }


  // ボタンリスト初期化
  void SetupButtonList( string[] button_texts ) {

    for( int i = 0; i < mButtons.Length; i++ ) {

      // button_texts needs an entry for every button in mButtons.
      mButtons[i].SetText( button_texts[i] );

      // A copy is taken for each iteration so each lambda keeps its own button index instead of
      // the loop variable's final value.
      int index = i;

      // Clicking reports mCursorIndex rather than this button's own index, so the value comes from
      // the last hover or keyboard move.
      mButtons[i].OnClickAction = ( controller ) => SubmitAction();

      mButtons[i].OnEnterAction = ( controller ) => {

        if( mCursorIndex != index ) {
          PlayCursorSound();
        }

        mCursorIndex = index;

        // Hover keeps the row and column in step with the new index, so later keyboard moves start
        // from this button.
        mRowIndex = Math.DivRem( index, 2, out mColIndex );

        UpdateCursor();

      };

    }

  }

}

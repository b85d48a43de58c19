/*
 * Drives a two-column, scrollable list of recollection events with group tabs above it, and
 * replays a cleared event when it is submitted. Initialize builds the tabs from the recollection
 * groups, and CreateEventList must run next: it builds the pooled table cells and places the
 * cursor. The movement handlers, the table callbacks and OnUITableScrollAction all share four
 * indices: mShowListIndex (position in the event array), mTableViewIndex (which pooled cell holds
 * the cursor), mCurrentIndex (visible row) and mTableViewCount (pooled cell count). After any of
 * them changes, the cursor object is re-parented under the matching cell's
 * "Controller/Null_Cursor" node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/*
 * @file   EventListUIPartController.cs
 * @brief  イベントリストのパーツ
 * @date   20180821
 */
public class EventListUIPartController : UIPartController
{
  
  //----------
  // public：
  //----------


  public Define.Sound.SEEnum ChangeTabSE
  {
    get { return this.mChangeTabSE; }
  }


  /// <summary>
  /// タブのインデックス
  /// </summary>
  public int TabIndex
  {
    // Reads straight from the tab controller, so it reports the tab the user last moved to, not a
    // value cached here.
    get { return this.mScrollableTabsController.CurrentIndex; }
  }


  //==============================
  // <summary>初期化（外部用）</summary>
  // <param name="on_click_tab_callback">タブをクリックした際のコールバック</param>
  //==============================
  public void Initialize(System.Action on_click_tab_callback = null)
  {
    // These hashes are the clips the base class plays when the part opens and closes.
    SetOpenAnimationHash(ENTER_ANIMATION_HASH);
    SetCloseAnimationHash(EXIT_ANIMATION_HASH);

    // インデックスを初期化
    this.mTableViewIndex  = 0;
    this.mShowListIndex   = 0;
    this.mCurrentIndex    = 0;

    // タブを作成
    {
      // The names, icons and exclamation flags are built from the same group id array, so element
      // i of each belongs to the same tab.
      var group_ids = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetRecollectionGroupIds();

      var names = this.GetTabNames(group_ids);
      var icons = this.GetTabIcons(group_ids);
      var exclamations = this.GetTabExclamations(group_ids);

      SystemUtility.Activate(this.mScrollableTabsController);
      this.mScrollableTabsController.Initialize(names, icons, exclamations, null);
      // A null callback is accepted and is simply stored on the tab controller.
      this.mScrollableTabsController.OnClickTabCallback = on_click_tab_callback;
    }
  }


  //==============================
  // <summary>タブの名前を取得</summary>
  // <param name="group_ids">イベントグループIDの配列</param>
  //==============================
  private string[] GetTabNames(int[] group_ids)
  {
    // Each group id is resolved to its group master, and the master's NameId is turned into
    // display text.
    string[] names = new string[group_ids.Length];
    for(int i = 0; i < group_ids.Length; i++)
    {
      var master = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEventGroup(group_ids[i]);
      names[i] = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(master.NameId);
    }
    return names;
  }


  //==============================
  // <summary>タブのアイコンを取得</summary>
  // <param name="group_ids">イベントグループIDの配列</param>
  //==============================
  private ScrollableTabsController.IconData[] GetTabIcons(int[] group_ids)
  {
    var icons = new ScrollableTabsController.IconData[group_ids.Length];
    for(int i = 0; i < group_ids.Length; i++)
    {
      var master = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEventGroup(group_ids[i]);
      // Every tab icon comes from the shared tab atlas, picked by the group's IconId.
      icons[i] = new ScrollableTabsController.IconData(Define.Sprite.TAB_ATLAS_ID, master.IconId);
    }
    return icons;
  }


  //==============================
  // <summary>タブの「!」表示の有無の配列を取得</summary>
  // <param name="group_ids">イベントグループIDの配列</param>
  //==============================
  private bool[] GetTabExclamations(int[] group_ids)
  {
    var exclamations = new bool[group_ids.Length];
    for(int i = 0; i < group_ids.Length; i++)
    {
      // A tab gets a "!" when its group holds at least one event that has not been replayed yet.
      var events = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetGroupedRecollectionEvents(group_ids[i]);
      exclamations[i] = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckContainsNotReplayedEvent(events);
    }
    return exclamations;
  }


  //==============================
  // <summary>イベントリストを作る</summary>
  // <param name="event_list">作るリスト</param>
  //==============================
  public void CreateEventList( EventMasterModel[] event_list )
  {
    // Resetting the indices here means a new list always opens with the cursor on the first event
    // and the first cell.
    this.mTableViewIndex = 0;
    this.mShowListIndex  = 0;
    this.mCurrentIndex   = 0;

    this.mEventList = event_list;

    // TableViewの構築
    {
      this.mUITableViewMultiController.Initialize();
      // The create callback fills a cell and registers it in mUICursorDictionaly, while the update
      // callback refills a reused cell and wires its click and hover actions.
      this.mUITableViewMultiController.Setup(this.CreateEventCallBack, this.UpdateEventCallBack);
      this.mUITableViewMultiController.OnScrollEvent = this.OnUITableScrollAction;
      this.BuildTableView();
    }
    // The pool size is taken from the cells registered so far, so it must be read after
    // BuildTableView.
    this.mTableViewCount = mUICursorDictionaly.Count;

    // 配列の長さをキャッシュ
    this.mShowListCount = this.mEventList.Length;

    // カーソルの位置を戻して生成
    {
      // This lookup needs a cell registered under key 0, so the event list must not be empty here.
      var cursor_transform = this.mUICursorDictionaly[this.mTableViewIndex].transform.Find(UI_CURSORNULL_PATH);
      this.mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, cursor_transform) as CursorUIPartController;
      this.mUICursor.ToNomal();
      SystemUtility.Activate( this.mUICursor );
      this.UpdateCursor();
    }
  }


  //==============================
  // <summary>上に移動するボタンに登録</summary>
  //==============================
  public override void MoveUpAction()
  {
    if (this.IsMoving())    { return; }

    // カーソルが移動したら音を鳴らすためのフラグを設定
    this.mIsCursorUpSeOff = !this.MoveCursor(-2);
    this.ScrollUp();
  }


  //==============================
  // <summary>下に移動するボタンに登録</summary>
  //==============================
  public override void MoveDownAction()
  {
    // カーソルが移動しないだけでも音を鳴らないようにするためのフラグを設定
    this.mIsCursorDownSeOff = true;
    if (this.IsMoving())    { return; }

    // Once past the busy check the flag is cleared, even if MoveCursor then leaves the index where
    // it was.
    this.mIsCursorDownSeOff = false;

    this.MoveCursor(2);
    this.ScrollDown();
  }


  //==============================
  // <summary>左に移動するボタンに登録</summary>
  //==============================
  public override void MoveLeftAction()
  {
    // カーソルが移動しないだけでも音を鳴らないようにするためのフラグを設定
    this.mIsCursorLeftSeOff = true;
    if (this.IsMoving())    { return; }

    // Only a cell with an odd index (the right column) can step left, and the && keeps MoveCursor
    // from running for left-column cells. For example, cell 3 moves to cell 2, while cell 2 stays
    // put and its flag stays true.
    this.mIsCursorLeftSeOff = !(mTableViewIndex % 2 != 0 && this.MoveCursor(-1));
  }


  //==============================
  // <summary>右に移動するボタンに登録</summary>
  //==============================
  public override void MoveRightAction()
  {
    // カーソルが移動しないだけでも音を鳴らないようにするためのフラグを設定
    this.mIsCursorRightSeOff = true;
    if (this.IsMoving())    { return; }

    // 可視化リストの最後だった場合は処理を行わない
    if (this.mShowListIndex == this.mShowListCount - 1) { return; }

    // Only an even (left-column) cell can step right. Together with the last-item check above,
    // this stops the cursor from moving into an empty right slot at the end of the list.
    this.mIsCursorRightSeOff = !(mTableViewIndex % 2 != 1 && this.MoveCursor(1));
  }


  //==============================
  // <summary>決定キーボタンに登録</summary>
  //==============================
  public override void SubmitAction()
  {
    if (this.IsMoving())    { return; }

		// Events that are not cleared do nothing on submit. For cleared ones, the event is marked
		// as replayed before the tab and cell badges are refreshed, so both stop showing "!" for
		// it.
		var current_event = mEventList[mShowListIndex];
		// クリア済みかどうかチェック
		if (!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(current_event.Id))
		{
			return;
		}

    // 再生済み
    SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.SetReplayed(current_event.Id, true);

    // タブの「!」表示も更新
    var group_ids = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetRecollectionGroupIds();
    // Flags for every group are recomputed, and the tab controller receives the whole array.
    var is_on_exclamations = this.GetTabExclamations(group_ids);
    this.mScrollableTabsController.UpdateCurrentTabExclamation(is_on_exclamations);

    var parent_script = this.mUICursorDictionaly[this.mTableViewIndex];
    // Only the cell under the cursor is redrawn, which is enough because only its event changed
    // state.
    this.SetItemModelAsIcon(this.mShowListIndex, parent_script.GetComponent<EventListPanelUIPartController>());

    // The current map, player position and rotation are stored so that the event manager has the
    // place to return to after the replay.
    SingletonMonoBehaviour<EventManager>.Instance.MemoirsMapId    = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
    SingletonMonoBehaviour<EventManager>.Instance.MemoirsPosition = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position;
    SingletonMonoBehaviour<EventManager>.Instance.MemoirsRotation = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation;

    SingletonMonoBehaviour<UIManager>.Instance.IsActiveUIDestroy = false;
    // UIを閉じるとログ等が消えてしまうので、消さない
    FarmTopUIController ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
    if ( ui != null ) { ui.HideLog(); }

    // The replay flag and the event id are set before the scene change so that the event scene can
    // read them.
    SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent = true;
    SingletonMonoBehaviour<EventManager>.Instance.SetRecollectionEvent(current_event.Id);
    SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
  }


  //==============================
  // <summary>キャンセルボタンに登録</summary>
  //==============================
  public override void CancelAction()
  {
    // The close animation is started before this UI is popped from the UI manager's stack.
    this.Close();
    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
  }


  //==============================
  // <summary>タブを右に移動（外部用）</summary>
  //==============================
  public void IncrementTabIndex()
  {
    // Steps the tabs by one; the second argument is passed as false on both the right and the left
    // step.
    this.mScrollableTabsController.Move(1, false);
  }


  //==============================
  // <summary>タブを左に移動（外部用）</summary>
  //==============================
  public void DecrementTabIndex()
  {
    this.mScrollableTabsController.Move(-1, false);
  }


  //============================
  // <summary>CallBack登録（CreateCallBack）</summary>
  // <param name="index">配列のインデックス</param>
  // <param name="obj">TableのCell</param>
  //============================
  void CreateEventCallBack(int index, GameObject obj)
  {
    // Runs when a pooled cell is first created: it draws the event at that index and records the
    // cell under the same index.
    var script_parent = obj.GetComponent<EventListPanelUIPartController>();

    SetItemModelAsIcon(index, script_parent);
    // Dictionary.Add throws on a key that is already present, which is why BuildTableView clears
    // the dictionary before a rebuild.
    this.mUICursorDictionaly.Add( index, obj );
  }


  //============================
  // <summary>CallBack登録（UpdateCallBack）</summary>
  // <param name="index">配列のインデックス</param>
  // <param name="obj">TableのCell</param>
  //============================
  void UpdateEventCallBack(int index, GameObject obj)
  {
    var script_parent = obj.GetComponent<EventListPanelUIPartController>();

    SetItemModelAsIcon(index, script_parent);
    // Click and hover handlers are attached here rather than at creation. The lambda captures this
    // call's index, so hovering a reused cell reports the event it currently shows.
    script_parent.OnClickAction = this.OnItemClickAction;
    script_parent.OnEnterAction = ()=>
    {
      this.OnItemEnterAction(index);
    };
  }


  //==============================
  // <summary>TableViewの構築</summary>
  // <param name="first_index">Tableの1番表示するid</param>
  //==============================
  void BuildTableView(int first_index = 0)
  {
    // The dictionary is emptied first because SetData makes the table create its cells again, and
    // those register under the same keys.
    this.mUICursorDictionaly.Clear();
    this.mUITableViewMultiController.SetData(this.mEventList.Length, first_index);
  }


  //==============================
  // <summary>TableViewTableのCellのアイテムモデルを設定</summary>
  // <param name="index">配列のインデックス</param>
  // <param name="controller">TableCell</param>
  //==============================
  void SetItemModelAsIcon(int index, EventListPanelUIPartController controller)
  {
    // A cleared event shows its title and a coloured icon, and shows "!" until it has been
    // replayed.
    var is_clear = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mEventList[index].Id);

    if (is_clear)
    {
      //イベント名
		  controller.SetName(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(this.mEventList[index].TitleId));

		  controller.SetIconColor(true);
		  controller.SetExclamation(true);

		  // 既読なら「!」を非表示
		  var is_replayed = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsReplayed(this.mEventList[index].Id);
		  if (is_replayed) controller.SetExclamation(false);
	  }
    else
    {
      // An event that is not cleared shows a common placeholder text, a greyed icon and no "!".
      controller.SetName(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032));
      controller.SetIconColor(false);
      controller.SetExclamation(false);
    }
  }


  //==============================
  // <summary>カーソルを動かす</summary>
  //==============================
  void UpdateCursor()
  {
    // With an increment of 0, MoveCursor changes no index and does not re-parent the cursor; it
    // only returns false.
    this.MoveCursor(0);
  }


  //==============================
  // <summary>上Tableに移動 </summary>
  //==============================
  private void ScrollUp()
  {
    if (mUITableViewMultiController.IsMoving()) { return; }

    // Scrolls back only when the cursor is within the top SCROLL_UP_MAX rows. mShowListIndex is
    // passed by ref, so the table controller may rewrite it before the callback fixes the cell
    // index.
    if (mCurrentIndex <= SCROLL_UP_MAX)
    {
      var pre_show_list_index = this.mShowListIndex;

      this.mUITableViewMultiController.ScrollBack(ref this.mShowListIndex, ()=>
      {
        this.SetScrollUp(pre_show_list_index);
        // The row index is mirrored against the pool size; values above the last row are pulled
        // back by the clamp in MoveCursor.
        this.mCurrentIndex = this.mTableViewCount - this.mCurrentIndex;
        this.mUICursor.transform.SetParent(this.mUICursorDictionaly[this.mTableViewIndex].transform.Find(UI_CURSORNULL_PATH), false);
      }, true, true);
    }
  }


  //==============================
  // <summary>下Tableに移動 </summary>
  //==============================
  private void ScrollDown()
  {
    if (mUITableViewMultiController.IsMoving()) { return; }

    // With 10 cells there are 5 rows, so the threshold is 5/2 - 3 = 2, and moving down onto row 2
    // or lower starts a forward scroll.
    if (mCurrentIndex >= this.mTableViewCount/2 - SCROLL_DOWN_MAX)
    {
      this.mUITableViewMultiController.ScrollFront(ref this.mShowListIndex, ()=>
      {
        this.SetScrollDown();
        // Folds the row index to 0 or 1 after the forward scroll.
        this.mCurrentIndex = this.mCurrentIndex % 2;
        this.mUICursor.transform.SetParent(this.mUICursorDictionaly[this.mTableViewIndex].transform.Find(UI_CURSORNULL_PATH), false);
      }, true, false);
    }
  }


  //==============================
  // <summary>スクロールアップした後のインデックス補正 </summary>
  // <param name="pre_show_list_index">スクロール前の配列のインデックス</param>
  //==============================
  private void SetScrollUp(int pre_show_list_index)
  {
    int stages = this.mUITableViewMultiController.GetStages();
    int scroll_back_index;
    int change_index = -1;
    // Works out which cell holds the cursor after a backward scroll, counting from the end of the
    // list. With stages 2, 8 events, pre index 5 and 10 cells: scroll_back = 2 - 1 = 1, so the
    // cell is (8 - 1) % 10 = 7. With 7 events and pre index 4: scroll_back = 0, so the cell is (7
    // - 1 - 0) % 10 = 6. Mathf.Abs handles the negative index left by moving up from the top row.
    if (this.mShowListCount % stages == 0)
    {
      scroll_back_index = stages - Mathf.Abs(pre_show_list_index % stages);
      change_index = (this.mShowListCount - scroll_back_index) % this.mTableViewCount;
    }
    else
    {
      scroll_back_index = Mathf.Abs(pre_show_list_index % stages);
      change_index = (this.mShowListCount - 1 - scroll_back_index) % this.mTableViewCount;
    }
    this.mTableViewIndex = change_index;
  }


  //==============================
  // <summary>スクロールダウンした後のインデックス補正 </summary>
  //==============================
  private void SetScrollDown()
  {
    // After a forward scroll, the cell index is folded into the first row of cells.
    this.mTableViewIndex = this.mTableViewIndex % this.mUITableViewMultiController.GetStages();
  }


  //==============================
  // <summary>カーソルを動かす </summary>
  //==============================
  private bool MoveCursor(int increment)
  {
    // Moves the cursor by increment (±1 for columns, ±2 for rows) across the list, the cell pool
    // and the visible rows, and returns true only when mShowListIndex changed. It returns false
    // without moving while the table is animating.
    if (this.mUITableViewMultiController.IsMoving()) { return false; }

    // 移動前のインデックス
    int pre_show_list_index = this.mShowListIndex;

    if (increment != 0)
    {
      int show_list_index = this.mShowListIndex + increment;
      int table_view_index = this.mTableViewIndex + increment;

      // mShowListIndex takes the raw sum first, so it can leave the list range, for example -2
      // after moving up from the top row, or past the end on a down move.
      this.mShowListIndex = show_list_index;

      if (show_list_index > -1)
      {
        // The cell index only advances in place when the new cell exists and the event it would
        // show exists.
        if (table_view_index >= 0 && table_view_index < this.mTableViewCount && show_list_index < this.mShowListCount)
        {
          this.mTableViewIndex  = table_view_index;
        }

        if (show_list_index >= 0 && show_list_index < this.mShowListCount)
        {
          this.mShowListIndex = show_list_index;
        }

        // increment / 2 is ±1 for vertical moves and 0 for horizontal ones. The row is then
        // clamped to 0 through mTableViewCount/2 - 1.
        if (mCurrentIndex + increment / 2  < this.mTableViewCount/2)
        {
          mCurrentIndex += increment/2;
        }

        if (mCurrentIndex >= this.mTableViewCount/2 - 1)
        {
          mCurrentIndex = this.mTableViewCount/2 - 1;
        }

        if (mCurrentIndex <= 0)
        {
          mCurrentIndex = 0;
        }

        // Wraps backward through the pool. With 10 cells, stepping up from cell 1 at list index 11
        // gives a table index of -1, so the cursor lands on cell 10 + (-1) = 9.
        if (mShowListIndex != 0 && table_view_index <= -1 && show_list_index > 0)
        {
          mTableViewIndex = mTableViewCount + table_view_index;
        }

        // Wraps forward through the pool, keeping the column. With 10 cells, stepping down from
        // cell 9 gives 11, so the cursor lands on cell 11 % 2 = 1.
        if (table_view_index >= this.mTableViewCount)
        {
          mTableViewIndex = table_view_index % 2;
        }

        this.mUICursor.transform.SetParent(this.mUICursorDictionaly[this.mTableViewIndex].transform.Find(UI_CURSORNULL_PATH), false);
      }

      if(Mathf.Abs(increment) >= 2 )
      {
        // Vertical moves keep the raw list index even when it went below 0, so that ScrollUp and
        // SetScrollUp can act on it.
        this.mShowListIndex = show_list_index;
      }
    }

    return pre_show_list_index != this.mShowListIndex;
  }


  //==============================
  // <summary>UIテーブルのアイテムをクリックしたときの処理(Submit時の処理)</summary>
  //==============================
  private void OnItemClickAction()
  {
    this.SubmitAction();
  }


  //==============================
  // <summary>UIテーブルのアイテムに乗ったときの処理</summary>
  // <param name="index">選択したアイテムのインデックス</param>
  //==============================
  private void OnItemEnterAction(int index)
  {
    // The cursor sound plays only when hovering moves the selection to a different event.
    if(this.mShowListIndex != index)
    {
      this.PlayCursorSound();
    }
    this.mShowListIndex = index;
    // The cell index is the list index folded into the pooled cells.
    this.mTableViewIndex = index % this.mTableViewCount;
    this.mUICursor.transform.SetParent(this.mUICursorDictionaly[this.mTableViewIndex].transform.Find(UI_CURSORNULL_PATH), false);
  }


  //==============================
  // <summary>UIテーブルをスクロール時の処理</summary>
  //==============================
  private void OnUITableScrollAction()
  {
    // Keeps the selection inside the visible window after the user drags the table. With near 4,
    // 10 cells and stages 2, the window is 4 through 11; a selection of 13 becomes 12 - 2 = 10,
    // which is cell 0.
    var near_index = mUITableViewMultiController.GetNearIndex();
    var n_far_index = near_index + mTableViewCount - mUITableViewMultiController.GetStages();
    var new_index = mTableViewIndex;
    if (mShowListIndex < near_index)
    {
      mShowListIndex = near_index;
      new_index = mShowListIndex % mTableViewCount;
    }
    else if (mShowListIndex >= n_far_index)
    {
      mShowListIndex = n_far_index - mUITableViewMultiController.GetStages();
      new_index = mShowListIndex % mTableViewCount;
    }
    // The cursor is re-parented only when the cell actually changed.
    if (new_index != mTableViewIndex)
    {
      mTableViewIndex = new_index;
      mUICursor.transform.SetParent(mUICursorDictionaly[mTableViewIndex].transform.Find(UI_CURSORNULL_PATH), false);
    }
  }


  //==============================
  // <summary>動作中なら真</summary>
  //==============================
  public bool IsMoving()
  {
    // Every input handler checks this first, so no input acts while the table or the tabs are
    // animating.
    return this.mUITableViewMultiController.IsMoving() || this.mScrollableTabsController.IsMoving();
  }


  //-----------
  // private：
  //-----------


  static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Menu_01_01");
  static readonly int EXIT_ANIMATION_HASH  = Animator.StringToHash("UI_Menu_01_02");

  static readonly int SCROLL_UP_MAX   = 2;                                              // UIテーブルスクロールの判定（上）
  static readonly int SCROLL_DOWN_MAX = 3;                                              // UIテーブルスクロールの判定（下）

  const string UI_CURSORNULL_PATH = "Controller/Null_Cursor";                           // カーソルを配置するノードのパス


  [SerializeField] Animator             mAnimator = null;
  [SerializeField] UITableViewMultiController mUITableViewMultiController = null;
  [SerializeField] RectTransform        mRectTransform = null;
  [SerializeField] ScrollableTabsController mScrollableTabsController = null;

  private   CursorUIPartController               mUICursor = null;
  /// <summary>
  /// Pooled cell objects, keyed by the list index they were created for. The cursor is parented to
  /// a child node of whichever cell mTableViewIndex names.
  /// </summary>
  private   Dictionary<int, GameObject> mUICursorDictionaly = new Dictionary<int, GameObject>();
  private   int                         mTableViewIndex     = 0;              // テーブルビューのインデックス
  private   int                         mTableViewCount     = 0;              // テーブルビューのカウント
  private   int                         mShowListIndex      = 0;              // 配列のインデックス
  private   int                         mShowListCount      = 0;              // 配列の長さ
  /// <summary>
  /// Ranges over the visible rows, 0 through mTableViewCount/2 - 1, after MoveCursor's clamp.
  /// </summary>
  private   int                         mCurrentIndex      = 0;              // Ui上の位置のインデックス
  private   EventMasterModel[]              mEventList          = null;           // EventMaster配列

  [SerializeField]   Define.Sound.SEEnum            mChangeTabSE;

}

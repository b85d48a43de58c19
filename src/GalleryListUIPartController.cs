/*
 * Drives the gallery thumbnail grid. A pooled table view shows the thumbnails, with locked entries
 * given image -1, and the cursor moves over the grid by key, by pointer entry or by scrolling.
 * Three indices are kept in step: mShowListIndex is the position in the full thumbnail list,
 * mTableViewIndex is the pooled panel slot that shows it, and mCurrentIndex is the cursor's row
 * among the slots. Key moves go through MoveCursor and then ScrollUp or ScrollDown, whose
 * scroll-finished callbacks re-anchor the cursor, while OnUITableScrollAction pulls the indices
 * back into view after free scrolling. Initialize must run before any input, since it builds the
 * panel tables and the cursor that every other method uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GalleryListUIPartController : UIPartController {

  private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Menu_01_01");
  private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Menu_01_02");

  /// <summary>
  /// A horizontal step moves one entry and a vertical step moves one row of WIDTH_PANEL_COUNT
  /// entries, so increment / WIDTH_PANEL_COUNT is 0 for horizontal moves and ±1 for vertical ones.
  /// </summary>
  private static readonly int MOVE_CURSOR_HORIZONTAL = 1;
  private static readonly int MOVE_CURSOR_VERTICAL = 4;

  private static readonly int WIDTH_PANEL_COUNT = 4;

  /// <summary>
  /// Values of mTableViewIndex % WIDTH_PANEL_COUNT at which moves are refused: right moves are
  /// refused in column 3 and left moves in column 0.
  /// </summary>
  private static readonly int RIGHT_SURPLUS = 3;
  private static readonly int LEFT_SURPLUS = 0;

  /// <summary>
  /// ScrollUp scrolls back only while mCurrentIndex is at most SCROLL_UP_MAX, and ScrollDown
  /// scrolls forward only once mCurrentIndex is at least SCROLL_DOWN_MAX.
  /// </summary>
  private static readonly int SCROLL_UP_MAX = 2;
  private static readonly int SCROLL_DOWN_MAX = 3;

  /// <summary>
  /// ScrollDown only scrolls forward while the table's scroll position is below this value.
  /// </summary>
  private static readonly float SCROLL_LIMIT = 970f;
  
  [SerializeField]
  private Animator mAnimator;

  [SerializeField]
  private UITableViewMultiController mUITableViewController;
  
  [SerializeField]
  private RectTransform mRectTransform;

  [SerializeField]
  private GameObject mAchievementCrown;
  [SerializeField]
  private Text mAchievementText;

  [SerializeField]
  private Text mWindowTitle;

  /// <summary>
  /// Pooled panel objects keyed by the list index they were created with. CreatePanelCallback fills
  /// this, and its count becomes mTableViewCount.
  /// </summary>
  private Dictionary<int, GameObject> mUICursorDictionary = new Dictionary<int, GameObject>();
  private Action<int> mSubmitActionCallback;
  private CursorUIPartController mUICursor;
  /// <summary>
  /// Cursor anchor ("Controller/Null_Cursor") of each panel slot, indexed like mTableViewIndex. The
  /// cursor is reparented to one of these whenever it moves.
  /// </summary>
  private Transform[] mUICursorParents;

  /// <summary>
  /// Cursor row among the panel slots, clamped in MoveCursor to 0..mTableViewCount /
  /// WIDTH_PANEL_COUNT - 1.
  /// </summary>
  private int mCurrentIndex;
  /// <summary>
  /// Panel slot holding the cursor, in 0..mTableViewCount - 1. It wraps around when the list index
  /// moves past the pooled slots.
  /// </summary>
  private int mTableViewIndex;
  private int mTableViewCount;
  /// <summary>
  /// Position in GALLERY_THUMBNAIL_IDS under the cursor. A vertical move can briefly leave it
  /// negative or at mShowListCount, and ScrollUp and ScrollDown test for exactly those values.
  /// </summary>
  private int mShowListIndex;
  private int mShowListCount;

  private List<GalleryListPanelUIPartController> mPanelList = new List<GalleryListPanelUIPartController>();
  /// <summary>
  /// Maps a panel component's hash code to the list index that panel currently shows. The entry is
  /// overwritten whenever the panel is reused.
  /// </summary>
  private Dictionary<int, int> mGalleryListIndexTable = new Dictionary<int, int>();

  private int mCursorSeId;

  public void Initialize(Action<int> callback) {
    SetOpenAnimationHash(ENTER_ANIMATION_HASH);
    SetCloseAnimationHash(EXIT_ANIMATION_HASH);

    mCurrentIndex = 0;

    mTableViewIndex = 0;
    mShowListIndex = 0;

    mWindowTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0004);

    mUITableViewController.Initialize();
    mUITableViewController.Setup(CreatePanelCallback, UpdatePanelCallback);
    mUITableViewController.OnScrollEvent = OnUITableScrollAction;

    // BuildTableView must run before mTableViewCount is read and before panel 0 is looked up,
    // because both depend on the panels that CreatePanelCallback registers.
    BuildTableView();
    mTableViewCount = mUICursorDictionary.Count;

    mShowListCount = Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length;

    var parent = mUICursorDictionary[mTableViewIndex].transform.Find("Controller/Null_Cursor");
    mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, parent) as CursorUIPartController;
    mUICursor.ToNomal();

    SystemUtility.Activate(mUICursor);

    UpdateCursor();
    // Allocated only after the table is built, because its length is the registered panel count.
    // SetupItemBlocks then fills it.
    mUICursorParents = new Transform[mTableViewCount];
    SetupItemBlocks();

    mSubmitActionCallback = callback;

    // The common cursor sound is copied into mCursorSeId and the inherited field is set to None.
    // From here on, this class's own move, scroll and pointer handlers play the sound.
    mCursorSeId = (int)mCursorCommonSE;
    mCursorCommonSE = Define.Sound.SEEnum.None;

    SetupAchievement();
  }

  public override void SubmitAction() {
    // Only entries whose unlocking event is finished respond. Submitting a locked entry does
    // nothing.
    var event_id = Define.UI.Gallery.GetGalleryIconEventId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[mShowListIndex]);
    if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(event_id)) {
      mSubmitActionCallback(Define.UI.Gallery.GetGalleryImageId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[mShowListIndex]));
    }
  }

  public override void CancelAction() {
    // Puts the cursor back on slot 0 and shows it before the close animation and the pop.
    MoveBackCursor();
    Close();
    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
  }

  public override void MoveUpAction() {
    // Input is ignored while the table is still scrolling, so the indices cannot change under a
    // running scroll.
    if (mUITableViewController.IsMoving()) return;

    var is_cursor_move = MoveCursor(-MOVE_CURSOR_VERTICAL);
    // When the list index did not change, the up-sound-off flag is set and no scroll is attempted.
    mIsCursorUpSeOff = !is_cursor_move;

    if (is_cursor_move) {
      ScrollUp();
    }
  }

  public override void MoveDownAction() {
    if (mUITableViewController.IsMoving()) return;

    var is_cursor_move = MoveCursor(MOVE_CURSOR_VERTICAL);
    mIsCursorDownSeOff = !is_cursor_move;

    if (is_cursor_move) {
      ScrollDown();
    }
  }

  public override void MoveRightAction() {
    // The column check short-circuits. In the rightmost column (e.g. slot 7, since 7 % 4 == 3),
    // MoveCursor is never called and the sound-off flag is set.
    mIsCursorRightSeOff = (mTableViewIndex % WIDTH_PANEL_COUNT != RIGHT_SURPLUS && MoveCursor(MOVE_CURSOR_HORIZONTAL)) == false;
  }

  public override void MoveLeftAction() {
    mIsCursorLeftSeOff = (mTableViewIndex % WIDTH_PANEL_COUNT != LEFT_SURPLUS && MoveCursor(-MOVE_CURSOR_HORIZONTAL)) == false;
  }

  private void BuildTableView() {
    // Both tables are cleared before SetData because CreatePanelCallback adds to them with
    // Dictionary.Add, which throws on a repeated key.
    mUICursorDictionary.Clear();
    mGalleryListIndexTable.Clear();
    mUITableViewController.SetData(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length, 0);
  }

  private void SetupItemBlocks() {
    // Expects the mUICursorDictionary keys to run from 0 to Count - 1, one per registered panel.
    for (var i = 0; i < mUICursorDictionary.Count; i++) {
      mUICursorParents[i] = mUICursorDictionary[i].transform.Find("Controller/Null_Cursor");
    }
  }

  private void SetupAchievement() {
    var count = 0;
    for (var i = 0; i < Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length; i++) {
      if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.UI.Gallery.GetGalleryIconEventId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[i]))) {
        count++;
      }
    }

    mAchievementText.text = count.ToString() + "/" + Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length.ToString();
    // The crown appears only when every thumbnail is unlocked, e.g. at 12/12 but not at 11/12.
    if (count == Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length) {
      SystemUtility.Activate(mAchievementCrown);
    }
  }

  private void CreatePanelCallback(int index, GameObject obj) {
    var item_panel = obj.GetComponent<GalleryListPanelUIPartController>();
    var event_id = Define.UI.Gallery.GetGalleryIconEventId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[index]);

    mPanelList.Add(item_panel);
    // The list index is recorded against the panel's hash code, and the panel object against its
    // list index.
    mGalleryListIndexTable.Add(item_panel.GetHashCode(), index);
    mUICursorDictionary.Add(index, obj);

    if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(event_id)) {
      item_panel.SetImage(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[index]);
    }
    else {
      item_panel.SetImage(-1);
    }
  }

  private void UpdatePanelCallback(int index, GameObject obj) {
    var item_panel = obj.GetComponent<GalleryListPanelUIPartController>();
    var event_id = Define.UI.Gallery.GetGalleryIconEventId(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[index]);

    // A reused panel overwrites its recorded index instead of adding a new one, so repeated
    // scrolling does not throw.
    mGalleryListIndexTable[item_panel.GetHashCode()] = index;

    if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(event_id)) {
      item_panel.SetImage(Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS[index]);
    }
    else {
      item_panel.SetImage(-1);
    }

    // クリック処理を登録
    item_panel.OnClickAction = OnItemClickAction;
    // The lambda captures this call's index, so entering the panel reports the entry it was last
    // refreshed with.
    item_panel.OnEnterAction = () => { OnItemEnterAction(index); };
  }

  private void UpdateCursor() {
    MoveCursor(0);
  }

  private void MoveBackCursor() {
    mTableViewIndex = 0;
    SystemUtility.Activate(mUICursor);
    mUICursor.ToNomal();
    UpdateCursor();
  }

  /// <summary>
  /// Scrolls back when the cursor is in the top rows and the table is not at the top, or when a
  /// move up left the list index negative. Otherwise it only recomputes the cursor row for the
  /// first rows of the list.
  /// </summary>
  private void ScrollUp() {
    if ((mCurrentIndex <= SCROLL_UP_MAX && mUITableViewController.GetScrollPos() > 0f) || mShowListIndex < 0) {
      if (mShowListCount / WIDTH_PANEL_COUNT > mShowListIndex / WIDTH_PANEL_COUNT) {
        if (mShowListIndex / WIDTH_PANEL_COUNT >= SCROLL_UP_MAX) {
          mCurrentIndex++;
        }
      }

      // After the scroll, the cursor goes to the highest-numbered active slot with the same slot %
      // GetStages(), and its row is derived from that slot.
      mUITableViewController.ScrollBack(ref mShowListIndex, () => {
        var equal_line = mTableViewIndex % mUITableViewController.GetStages();

        for(var i = mTableViewCount-1; i >= 0; i--) {
          if (mUICursorDictionary[i].gameObject.activeSelf && i % mUITableViewController.GetStages() == equal_line) {
            mTableViewIndex = i;
            break;
          }
        }
        mCurrentIndex = mTableViewIndex / mUITableViewController.GetStages();
        mUICursor.transform.SetParent(mUICursorParents[mTableViewIndex], false);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mCursorSeId);
      }, true, true);
    }
    else if (mShowListIndex / WIDTH_PANEL_COUNT < SCROLL_UP_MAX) {
      // Near the top of the list the cursor row equals the list row; for example, list index 5
      // gives row 1.
      mCurrentIndex = mShowListIndex / WIDTH_PANEL_COUNT;
    }
  }

  /// <summary>
  /// Scrolls forward when the cursor row is at least SCROLL_DOWN_MAX and the scroll position is
  /// under SCROLL_LIMIT, or when a move down pushed the list index to mShowListCount or beyond.
  /// </summary>
  private void ScrollDown() {
    if ((mCurrentIndex >= SCROLL_DOWN_MAX && mUITableViewController.GetScrollPos() < SCROLL_LIMIT) || mShowListIndex >= mShowListCount) {
      if (mShowListCount / WIDTH_PANEL_COUNT > mShowListIndex / WIDTH_PANEL_COUNT) {
        mCurrentIndex--;
      }
      else {
        mCurrentIndex = mTableViewIndex / mUITableViewController.GetStages();
      }

      // Once the scroll finishes, the cursor moves to slot mTableViewIndex % GetStages(), the same
      // column in the first slot row, and mCurrentIndex restarts at 0.
      mUITableViewController.ScrollFront(ref mShowListIndex, () => {
        mTableViewIndex = mTableViewIndex % mUITableViewController.GetStages();
        mCurrentIndex = 0;
        mUICursor.transform.SetParent(mUICursorParents[mTableViewIndex], false);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mCursorSeId);
      }, true, true);
    }
  }

  /// <summary>
  /// Steps the list index and panel slot by increment and returns whether the list index changed.
  /// An increment of 0 changes nothing and returns false. A move past either end of the slots wraps
  /// the slot: with 16 slots, slot 13 + 4 gives 17 % 16 = 1, and slot 2 - 4 gives 16 + (-2) = 14.
  /// </summary>
  private bool MoveCursor(int increment) {
    var before = mShowListIndex;
    var last = mTableViewIndex;

    if (increment != 0) {
      var future = mTableViewIndex + increment;
      var show_future = mShowListIndex + increment;

      if (show_future > -1) {
        if (future >= 0 && future < mTableViewCount && show_future < mShowListCount) {
          mTableViewIndex = future;
        }

        if (show_future >= 0 && show_future < mShowListCount) {
          mShowListIndex = show_future;
        }

        // Only vertical moves change the row here, because increment / WIDTH_PANEL_COUNT is 0 for
        // horizontal moves. The row is then clamped to the slot rows.
        if (mCurrentIndex + increment / WIDTH_PANEL_COUNT < mTableViewCount / WIDTH_PANEL_COUNT) {
          mCurrentIndex += increment / WIDTH_PANEL_COUNT;
        }

        if (mCurrentIndex >= mTableViewCount / WIDTH_PANEL_COUNT - 1) {
          mCurrentIndex = mTableViewCount / WIDTH_PANEL_COUNT - 1;
        }

        if (mCurrentIndex <= 0) {
          mCurrentIndex = 0;
        }

        if (mShowListIndex != 0) {
          if (future <= -1 && show_future > 0) {
            mTableViewIndex = mTableViewCount + future;
          }
        }
  
        if (future >= mTableViewCount && show_future >= 0 && show_future < mShowListCount) {
          mTableViewIndex = (mTableViewIndex + increment) % mTableViewCount;
        }

        if (last != mTableViewIndex) {
          SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mCursorSeId);
        }

        mUICursor.transform.SetParent(mUICursorParents[mTableViewIndex], false);
      }

      // Vertical moves take show_future even when it is out of range. ScrollUp and ScrollDown use
      // that negative or too-large value to decide to scroll.
      if (Mathf.Abs(increment) >= 2) {
        mShowListIndex = show_future;
      }
    }

    return before != mShowListIndex;
  }

  private void OnItemClickAction() {
    SubmitAction();
  }

  private void OnItemEnterAction(int index) {
    // Pointer entry plays the cursor sound only when the position actually changes, then maps the
    // list index to its slot; for example, index 21 with 16 slots gives slot 5.
    if (mShowListIndex !=  index || mTableViewIndex != index % mTableViewCount) {
      SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mCursorSeId);
    }
    mShowListIndex = index;
    mTableViewIndex = index % mTableViewCount;
    mUICursor.transform.SetParent(mUICursorParents[mTableViewIndex], false);
  }

  /// <summary>
  /// After a free scroll, keeps the list index inside the window [near_index, max_index). For
  /// example, near_index 8 with 16 slots and 4 stages gives max_index 20, so list index 22 becomes
  /// 16 and the slot becomes 0.
  /// </summary>
  private void OnUITableScrollAction() {
    var near_index = mUITableViewController.GetNearIndex();
    var max_index = near_index + (mTableViewCount - mUITableViewController.GetStages());
    var index = mTableViewIndex;
    if (mShowListIndex < near_index) {
      mShowListIndex = near_index;
      index = mShowListIndex % mTableViewCount;
    }
    else if (mShowListIndex >= max_index) {
      mShowListIndex = max_index - mUITableViewController.GetStages();
      index = mShowListIndex % mTableViewCount;
    }

    // The cursor is reparented only when the slot actually changes.
    if (index != mTableViewIndex) {
      mTableViewIndex = index;
      mUICursor.transform.SetParent(mUICursorParents[mTableViewIndex], false);
    }
  }
}

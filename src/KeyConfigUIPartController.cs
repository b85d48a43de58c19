/*
 * Drives a scrollable key-binding screen. It copies the user's option settings into new
 * KeySettingModel instances and lays them out as a flat row list: one joystick toggle row, then a
 * header and its binding rows for each action category. Those rows are bound to pooled list item
 * controllers supplied by a table view. Navigation input and pointer callbacks move one shared
 * cursor between rows, and between the keyboard, mouse and joystick buttons within a row. Choosing
 * a button stores the target setting, after which Update polls input every frame until a press is
 * captured or the capture is abandoned, and then clears conflicting bindings. Nothing reaches the
 * user's options until SubmitAction finds every required binding set, writes the edited copies
 * back and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class KeyConfigUIPartController : UIPartController {
    /// <summary>
    /// Hashed once so Initialize can hand the open animation to the base class without rehashing
    /// the state name each time.
    /// </summary>
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_KeyConfig_01_01");

    [SerializeField]
    private Text mTitleText = null;
    [SerializeField]
    private Text mHeaderTitleText1 = null;
    [SerializeField]
    private Text mHeaderTitleText2 = null;
    [SerializeField]
    private Text mHeaderTitleText3 = null;
    [SerializeField]
    private UITableViewController mUITableViewController = null;
    [SerializeField]
    private Transform mButtonInfoRoot = null;

    /// <summary>
    /// Created in Initialize and parented to this panel. Every list item controller positions this
    /// single cursor instance rather than owning its own.
    /// </summary>
    private CursorUIPartController mUICursor = null;
    private bool mEditIsUseJoystick = false;
    /// <summary>
    /// Pending settings. Rows and conflict clearing edit these objects, and they are written to the
    /// user's options only on a successful submit.
    /// </summary>
    private KeySettingModel[] mEditKeySettings = null;
    private ListItem[] mListItems = null;
    private List<KeyConfigListItemController> mKeyConfigListItemControllerList = null;
    /// <summary>
    /// Index into mListItems of the selected data row. This differs from mCurrentCursorIndex, which
    /// indexes the pooled controller list.
    /// </summary>
    private int mShowListIndex = 0;
    private int mCurrentCursorIndex = 0;
    /// <summary>
    /// Starts at -1 so the first pointer hover always counts as a change and plays the cursor
    /// sound.
    /// </summary>
    private int mSubItemButtonIndex = -1;
    private KeyConfigListItemController mCurrentKeyConfigListItemController = null;

    private KeyAssignButtonController mKeyAssignButtonController = null;
    private Define.Input.ControllerType mAssignmentControllerType = Define.Input.ControllerType.Keyboard;
    /// <summary>
    /// Non-null means a capture has been requested. Update raises mIsAssigningButton one frame
    /// after this is set and clears it once capture ends.
    /// </summary>
    private KeySettingModel mAssignmentKeySetting = null;

    private System.Action mUpdateButtonGridAction = null;
    /// <summary>
    /// While true, every navigation, submit and cancel handler returns immediately, so the panel
    /// cannot close or move mid-capture.
    /// </summary>
    private bool mIsAssigningButton = false;

    /// <summary>
    /// A struct, so edits to a local copy are lost. KeySetting is a reference into
    /// mEditKeySettings, though, so changes made through it do persist.
    /// </summary>
    private struct ListItem {
        public KeyConfigListItemController.ItemTypeEnum ItemType;
        public string[] ToggleTexts;
        public int ToggleOnIndex;
        public string TitleText;
        public KeySettingModel KeySetting;
    }

    /// <summary>
    /// Header titles are paired with CATEGORIES by position: entry i titles the header for
    /// CATEGORIES[i].
    /// </summary>
    private static readonly int[] CATEGORY_TITLE_TEXT_IDS = new int[] {
        -1,
        Define.Text.UI.ID_1727_0010,
        Define.Text.UI.ID_1727_0011,
        Define.Text.UI.ID_1727_0012,
        Define.Text.UI.ID_1727_0013,
        Define.Text.UI.ID_1727_0014,
        Define.Text.UI.ID_1727_0015,
        Define.Text.UI.ID_1727_0016,
        Define.Text.UI.ID_1727_0017,
        Define.Text.UI.ID_1727_0018,
        Define.Text.UI.ID_1727_0019,
        Define.Text.UI.ID_1727_0020,
    };
    /// <summary>
    /// Enum.GetValues yields every declared category in ascending value order, which sets the order
    /// of the sections in the list.
    /// </summary>
    private static readonly Define.Input.ActionCategoryEnum[] CATEGORIES = (Define.Input.ActionCategoryEnum[])System.Enum.GetValues(typeof(Define.Input.ActionCategoryEnum));

    /// <summary>
    /// Maps an action id to the action ids allowed to keep the same binding. An empty array allows
    /// no sharing. An action missing from the map skips conflict clearing entirely in
    /// CheckMultiAssignAction.
    /// </summary>
    private static readonly Dictionary<int, int[]> ALLOW_MULTI_ASSIGN_ACTIONS = new Dictionary<int, int[]>() {
        {7,  new int[] {12, 15, 20, 25, 39, 37, 31, 34}},
        {8,  new int[] {17, 19}},
        {5,  new int[] {}},
        {6,  new int[] {}},
        {3,  new int[] {23, 29}},
        {4,  new int[] {24, 30}},
        {1,  new int[] {}},
        {2,  new int[] {11}},
        {11, new int[] {2}},
        {12, new int[] {7, 15, 20, 25, 39, 37, 31, 34}},
        {15, new int[] {7, 12, 20, 25, 39, 37, 31, 34}},
        {17, new int[] {8, 19}},
        {19, new int[] {8, 17}},
        {10, new int[] {13, 21, 26, 40, 38, 32, 35}},
        {13, new int[] {10, 21, 26, 40, 38, 32, 35}},
        {9,  new int[] {22, 27, 41, 33, 36}},
        {20, new int[] {7, 12, 15, 25, 39, 37, 31, 34}},
        {21, new int[] {10, 13, 26, 40, 38, 32, 35}},
        {22, new int[] {9, 27, 41, 33, 36}},
        {23, new int[] {3, 29}},
        {24, new int[] {4, 30}},
        {25, new int[] {7, 12, 15, 20, 39, 37, 31, 34}},
        {26, new int[] {10, 13, 21, 40, 38, 32, 35}},
        {27, new int[] {9, 22, 41, 33, 36}},
        {29, new int[] {3, 23}},
        {30, new int[] {4, 24}},
        {31, new int[] {7, 12, 15, 20, 25, 39, 37, 34}},
        {32, new int[] {10, 13, 21, 26, 40, 38, 35}},
        {33, new int[] {9, 22, 27, 41, 36}},
        {34, new int[] {7, 12, 15, 20, 25, 39, 37, 31}},
        {35, new int[] {10, 13, 21, 26, 40, 38, 32}},
        {36, new int[] {9, 22, 27, 41, 33}},
        {37, new int[] {7, 12, 15, 20, 25, 39, 31, 34}},
        {38, new int[] {10, 13, 21, 26, 40, 32, 35}},
        {39, new int[] {7, 12, 15, 20, 25, 37, 31, 34}},
        {40, new int[] {10, 13, 21, 26, 38, 32, 35}},
        {41, new int[] {9, 22, 27, 33, 36}},
        {44, new int[] {}},
        {42, new int[] {}},
        {45, new int[] {}},
        {43, new int[] {}},
        {48, new int[] {}},
        {46, new int[] {}},
        {49, new int[] {}},
        {47, new int[] {}},
        {50, new int[] {}},
        {51, new int[] {}}
    };

    public Transform ButtonInfoRoot { get { return mButtonInfoRoot; } }

    /// <summary>
    /// The optional callback runs after a successful save, so a caller can refresh its own button
    /// hints.
    /// </summary>
    public void Initialize(System.Action update_button_grid_action = null) {
        SetOpenAnimationHash(ENTER_ANIMATION_HASH);

        mUpdateButtonGridAction = update_button_grid_action;

        mKeyConfigListItemControllerList = new List<KeyConfigListItemController>();

        // The copies must exist before CreateListItems, because SubItem rows hold references to
        // these copies rather than to the stored settings.
        CopyOptionSettings();
        CreateListItems();

        if (mTitleText != null) mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0000);
        if (mHeaderTitleText1 != null) mHeaderTitleText1.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0001);
        if (mHeaderTitleText2 != null) mHeaderTitleText2.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0002);
        if (mHeaderTitleText3 != null) mHeaderTitleText3.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0003);

        // Created before the table is set up, because UpdateItemCallback reads mUICursor when
        // binding the selected row.
        mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
        mUICursor.ToNomal();
        SystemUtility.Activate(mUICursor);

        // The callbacks are registered before SetData, so controllers built for the rows are
        // collected and bound through them.
        mUITableViewController.Initialize();
        mUITableViewController.Setup(CreateItemCallback, UpdateItemCallback);
        mUITableViewController.OnScrollEvent += OnUITableScrollAction;
        mUITableViewController.SetData(mListItems.Length);

        mCurrentCursorIndex = 0;
        mShowListIndex = 0;
        // Runs last because it reads mKeyConfigListItemControllerList, which only
        // CreateItemCallback fills. Row 0 is always the toggle row, so the cursor starts there.
        UpdateCursor(mKeyConfigListItemControllerList[mCurrentCursorIndex].CursorIndex);

        mIsAssigningButton = false;
    }

    public override void MoveUpAction() {
        if (mIsAssigningButton) return;

        // The inherited flag is set when MoveCursor refuses to move because the table is still
        // scrolling. The cursor is re-placed either way.
        mIsCursorUpSeOff = !MoveCursor(-1);

        UpdateCursor(mCurrentKeyConfigListItemController.CursorIndex);
    }
    public override void MoveDownAction() {
        if (mIsAssigningButton) return;

        mIsCursorDownSeOff = !MoveCursor(1);

        UpdateCursor(mCurrentKeyConfigListItemController.CursorIndex);
    }

    /// <summary>
    /// Left and right step through the buttons inside the current row. UpdateCursor with no index
    /// then snaps the cursor to that row's current button.
    /// </summary>
    public override void MoveLeftAction() {
        if (mIsAssigningButton) return;

        mCurrentKeyConfigListItemController.DecrementButtonIndex();

        UpdateCursor();
    }
    public override void MoveRightAction() {
        if (mIsAssigningButton) return;

        mCurrentKeyConfigListItemController.IncrementButtonIndex();

        UpdateCursor();
    }

    /// <summary>
    /// Submit first validates the pending settings. A missing required keyboard key or joystick
    /// button keeps the panel open instead of saving.
    /// </summary>
    public override void SubmitAction() {
        if (mIsAssigningButton) return;

        int sub_index;
        // sub_index is 0 for a missing keyboard key and 2 for a missing joystick button. These
        // match the row button indices used by AssignButton.
        int available_index = GetEmptyKeyAssignIndex(out sub_index);

        if (available_index != -1) {
            //未設定ボタンのあるリストへスクロス
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, new TextDialogUIController.Argument(
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_1000),
                    new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) },
                    () => {
                        SingletonMonoBehaviour<UIManager>.Instance.Pop();
                    }
                ));

            // Scrolls the first incomplete row into view, selects it, and puts the cursor on the
            // missing button.
            mUITableViewController.SetScrollIndex(available_index);
            mShowListIndex = available_index;
            UpdateCursor(sub_index);

            return;
        }

        // Only this point writes the edited copies back. CancelAction pops without it, so all
        // edits made in this panel are discarded on cancel.
        SingletonMonoBehaviour<UserManager>.Instance.Option.IsUseJoystick = mEditIsUseJoystick;
        SingletonMonoBehaviour<UserManager>.Instance.Option.SetKeySettings(mEditKeySettings);
        SingletonMonoBehaviour<UserManager>.Instance.TrySaveOptionModel();

        // Runs after saving so the callback sees the updated options.
        if (mUpdateButtonGridAction != null) mUpdateButtonGridAction();

        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    public override void CancelAction() {
        if (mIsAssigningButton) return;

        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    /// <summary>
    /// Asks for confirmation first. The first dialog callback resets the bindings and the second
    /// only closes the dialog.
    /// </summary>
    public void InitializeSettings() {
        if (mIsAssigningButton) return;

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, new TextDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_1001),
                new string[] {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001)
                },
                () => {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop();

                    // Replaces only the key settings. mEditIsUseJoystick is kept, so the rebuilt
                    // toggle row still shows the current choice.
                    mEditKeySettings = SingletonMonoBehaviour<UserManager>.Instance.Option.GenerateDefaultKeySettings();

                    // Rebuilding the rows creates new ListItem entries that reference the new
                    // defaults. The loop below then rebinds the existing pooled controllers in
                    // place through their stored Index, without recreating them.
                    CreateListItems();
                    for (int i = 0; i < mKeyConfigListItemControllerList.Count; i++) {
                        KeyConfigListItemController controller = mKeyConfigListItemControllerList[i];
                        ListItem item = mListItems[controller.Index];

                        switch (item.ItemType) {
                            case KeyConfigListItemController.ItemTypeEnum.Toggle:
                                controller.SetupToggle(item.ToggleTexts, item.ToggleOnIndex, OnToggleValueChange, OnButtonEnterAction);
                                break;
                            case KeyConfigListItemController.ItemTypeEnum.Header:
                                controller.SetupHeader(item.TitleText);
                                break;
                            case KeyConfigListItemController.ItemTypeEnum.SubItem:
                                controller.SetupSubItem(item.KeySetting, OnButtonClickAction, OnButtonEnterAction);

                                break;
                        }
                    }
                },
                () => {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop();
                }
            ));
    }

    /// <summary>
    /// Starts a capture for the button under the cursor. Only SubItem rows qualify, and only for a
    /// controller type the setting allows.
    /// </summary>
    public void AssignButton() {
        if (mIsAssigningButton) return;

        ListItem item = mListItems[mShowListIndex];
        if (mCurrentKeyConfigListItemController.ItemType != KeyConfigListItemController.ItemTypeEnum.SubItem) return;

        // Cursor positions 0, 1 and 2 are the keyboard, mouse and joystick buttons of a row. Any
        // other value keeps the previously stored controller type.
        switch (mCurrentKeyConfigListItemController.CursorIndex) {
            case 0:
                mAssignmentControllerType = Define.Input.ControllerType.Keyboard;
                break;
            case 1:
                mAssignmentControllerType = Define.Input.ControllerType.Mouse;
                break;
            case 2:
                mAssignmentControllerType = Define.Input.ControllerType.Joystick;
                break;
            default:
                break;
        }
        // AvailableControllerType is a bit flag set. For example, a setting that allows only the
        // keyboard rejects the mouse column because the AND with the mouse flag is 0.
        if ((item.KeySetting.AvailableControllerType & mAssignmentControllerType) == 0) return;

        mKeyAssignButtonController = mCurrentKeyConfigListItemController.CurrentSubItemButtonController;
        mAssignmentKeySetting = item.KeySetting;

        mKeyAssignButtonController.ActivateSpriteBaseCursor();
        // Scrolling stays off until Update ends the capture and turns it back on.
        mUITableViewController.ActiveScroll(false);
    }
    /// <summary>
    /// Clears the binding in the column under the cursor. The row's KeySetting is a shared
    /// reference, so the change persists even though item is a struct copy.
    /// </summary>
    public void RemoveAssignButton() {
        if (mIsAssigningButton) return;

        ListItem item = mListItems[mShowListIndex];
        if (mCurrentKeyConfigListItemController.ItemType != KeyConfigListItemController.ItemTypeEnum.SubItem) return;

        switch (mCurrentKeyConfigListItemController.CursorIndex) {
            case 0:
                item.KeySetting.SetKeyboardKeyCode(KeyCode.None);
                break;
            case 1:
                item.KeySetting.SetMouseButton(-1);
                break;
            case 2:
                item.KeySetting.SetJoystickButton(-1);
                break;
            default:
                break;
        }

        // A cleared keyboard or joystick binding makes SubmitAction refuse to save until it is
        // reassigned. A cleared mouse binding does not.
        mCurrentKeyConfigListItemController.CurrentSubItemButtonController.DeactivateIcon();
    }

    /// <summary>
    /// Builds a new KeySettingModel from each stored one, so edits here touch only mEditKeySettings
    /// until submit.
    /// </summary>
    private void CopyOptionSettings() {
        mEditIsUseJoystick = SingletonMonoBehaviour<UserManager>.Instance.Option.IsUseJoystick;

        KeySettingModel[] option_key_settings = SingletonMonoBehaviour<UserManager>.Instance.Option.KeySettings;
        mEditKeySettings = new KeySettingModel[option_key_settings.Length];
        for (int i = 0; i < option_key_settings.Length; i++) {
            mEditKeySettings[i] = new KeySettingModel(option_key_settings[i]);
        }
    }

    /// <summary>
    /// Row layout is the toggle at index 0, then for each category a Header followed by that
    /// category's settings in mEditKeySettings order.
    /// </summary>
    private void CreateListItems() {
        List<KeySettingModel> holding_key_settings = new List<KeySettingModel>(mEditKeySettings);
        List<ListItem> items = new List<ListItem>();

        // ToggleOnIndex 1 means the joystick is in use, matching the button_index == 1 test in
        // OnToggleValueChange.
        items.Add(new ListItem {
            ItemType = KeyConfigListItemController.ItemTypeEnum.Toggle,
            ToggleTexts = new string[] {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0004),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_0005)
            },
            ToggleOnIndex = mEditIsUseJoystick ? 1 : 0
        });
        List<KeySettingModel> tmp_key_settings = null;
        // Bounded by both arrays, so categories beyond the title table get no section and their
        // settings never appear as rows.
        for (int i = 0; i < CATEGORIES.Length && i < CATEGORY_TITLE_TEXT_IDS.Length; i++) {
            // A None category gets neither a header nor rows.
            if (CATEGORIES[i] == Define.Input.ActionCategoryEnum.None) continue;
            items.Add(new ListItem {
                ItemType = KeyConfigListItemController.ItemTypeEnum.Header,
                TitleText = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(CATEGORY_TITLE_TEXT_IDS[i])
            });
            // The search runs over the shrinking holding list, so a setting already placed cannot
            // appear twice.
            tmp_key_settings = holding_key_settings.FindAll(x => { return Define.Option.GetKeySettingActionCategory(x.Action) == CATEGORIES[i]; });
            for (int j = 0; j < tmp_key_settings.Count; j++) {
                items.Add(new ListItem {
                    ItemType = KeyConfigListItemController.ItemTypeEnum.SubItem,
                    TitleText = tmp_key_settings[j].Name,
                    KeySetting = tmp_key_settings[j]
                });
                holding_key_settings.Remove(tmp_key_settings[j]);
            }
        }

        mListItems = items.ToArray();
    }

    /// <summary>
    /// The table reports each controller it builds. The resulting count is the pool size used by
    /// the modulo in UpdateCursor.
    /// </summary>
    private void CreateItemCallback(int index, GameObject obj) {
        KeyConfigListItemController controller = obj.GetComponent<KeyConfigListItemController>();

        if (controller != null) {
            mKeyConfigListItemControllerList.Add(controller);
        }
    }
    /// <summary>
    /// Called whenever a pooled controller is shown for a data row, including after scrolling
    /// reuses it.
    /// </summary>
    private void UpdateItemCallback(int index, GameObject obj) {
        KeyConfigListItemController controller = obj.GetComponent<KeyConfigListItemController>();

        if (controller != null) {
            ListItem item = mListItems[index];

            // Stores the row on the controller so RefreshListItemControllers and
            // OnButtonEnterAction can map back from controller to data row.
            controller.Index = index;

            SetupKeyConfigListItemController(controller, item);

            // Restores the cursor onto the selected row when that row is redrawn in a reused
            // controller.
            if (index == mShowListIndex) {
                controller.SetCursorToCurrentSubItemButton(mUICursor.transform, true);
            }
        }
    }

    /// <summary>
    /// Steps the selection by v (-1 or 1), wrapping at both ends and skipping Headers. It returns
    /// false without moving while the table is still animating.
    /// </summary>
    private bool MoveCursor(int v) {
        if (mUITableViewController.IsMoving()) return false;

        // loop_count starts at -1, so after a single plain step it is 0. Each skipped header or
        // wraparound adds 1. For example, a down step from row 2 over a header at 3 to row 4 gives
        // 1.
        int loop_count = -1;
        // This ends because row 0 is always a Toggle, so some non-Header row is always reached.
        do {
            mShowListIndex += v;
            if (mShowListIndex < 0) {
                mShowListIndex = mListItems.Length - 1;
                ++loop_count;
            } else if (mShowListIndex >= mListItems.Length) {
                mShowListIndex = 0;
                ++loop_count;
            }
            ++loop_count;
        } while (mListItems[mShowListIndex].ItemType == KeyConfigListItemController.ItemTypeEnum.Header);

        int near_index = mUITableViewController.GetNearIndex();

        // After a skip or wrap the table jumps directly. In the example above, SetScrollIndex(4 -
        // 1) = 3 keeps the skipped header visible. Wrapping up from row 0 to the last row L-1
        // gives L-2.
        if (loop_count > 0) {
            mUITableViewController.SetScrollIndex(mShowListIndex > 0 ? mShowListIndex - loop_count : mShowListIndex);
        } else if (v < 0 && (mShowListIndex - near_index) < 0) {
            mUITableViewController.ScrollBack(ref mShowListIndex);
        } else if (v > 0 && (mShowListIndex >= (mKeyConfigListItemControllerList.Count - 2 + near_index))) {
            mUITableViewController.ScrollFront(ref mShowListIndex);
        }

        return true;
    }
    /// <summary>
    /// sub_item_index -1 keeps the row's current button. is_update_toggle is passed through to the
    /// controller, and pointer and per-frame refreshes pass false.
    /// </summary>
    private void UpdateCursor(int sub_item_index = -1, bool is_update_toggle = true) {
        // A header row cannot hold the cursor, so the current controller is left unchanged.
        if (mListItems[mShowListIndex].ItemType == KeyConfigListItemController.ItemTypeEnum.Header) return;

        // Picks the pooled controller for the row by modulo. For example, with 10 controllers, row
        // 23 uses controller 3.
        mCurrentCursorIndex = mShowListIndex % (mKeyConfigListItemControllerList.Count);
        mCurrentKeyConfigListItemController = mKeyConfigListItemControllerList[mCurrentCursorIndex];
        if (mCurrentKeyConfigListItemController == null) return;

        if (sub_item_index == -1) mCurrentKeyConfigListItemController.SetCursorToCurrentSubItemButton(mUICursor.transform, is_update_toggle);
        else mCurrentKeyConfigListItemController.SetCursor(mUICursor.transform, sub_item_index, is_update_toggle);
    }

    /// <summary>
    /// Keeps the selection inside the visible window after a scroll, so the cursor never points at
    /// an off-screen row.
    /// </summary>
    private void OnUITableScrollAction() {
        int near_index = mUITableViewController.GetNearIndex();
        // far_index is exclusive. With near 4 and ViewCount 8, rows 4 to 11 are visible, and a
        // selection of 13 is pulled back to 11.
        int far_index = near_index + mUITableViewController.ViewCount;

        int t = mShowListIndex;
        if (mShowListIndex < near_index) t = near_index;
        else if (mShowListIndex >= far_index) t = far_index - 1;

        if (t != mShowListIndex) {
            mShowListIndex = t;
            UpdateCursor();
        }
    }

    /// <summary>
    /// Starts a capture for the given button and setting, like AssignButton but without turning
    /// table scrolling off.
    /// </summary>
    private void OnAssignButtonClick(KeyAssignButtonController button, Define.Input.ControllerType controller_type, KeySettingModel key_setting) {
        if ((key_setting.AvailableControllerType & controller_type) == 0) return;

        mKeyAssignButtonController = button;
        mAssignmentControllerType = controller_type;
        mAssignmentKeySetting = key_setting;

        mKeyAssignButtonController.ActivateSpriteBaseCursor();
    }

    /// <summary>
    /// Scans rows in list order and returns the first setting that lacks a keyboard key or a
    /// joystick button its flags allow. Keyboard is checked first within a row, mouse is never
    /// required, and the result is -1 when all are set.
    /// </summary>
    private int GetEmptyKeyAssignIndex(out int sub_index) {
        sub_index = -1;

        KeySettingModel key_setting;
        for (int i = 0; i < mListItems.Length; i++) {
            key_setting = mListItems[i].KeySetting;
            // Toggle and Header rows have no KeySetting and are skipped.
            if (key_setting == null) continue;
            if (((key_setting.AvailableControllerType & Define.Input.ControllerType.Keyboard) > 0) && key_setting.KeyboardKeyCode == KeyCode.None) {
                sub_index = 0;
                return i;
            }
            if (((key_setting.AvailableControllerType & Define.Input.ControllerType.Joystick) > 0) && key_setting.JoystickButtonId == -1) {
                sub_index = 2;
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// After a new binding, clears the same binding from every other setting except the actions the
    /// map lets share it.
    /// </summary>
    private void CheckMultiAssignAction(KeySettingModel assign_key_setting) {
        int[] allow_multi_assign_action_ids = SystemUtility.GetValue(ALLOW_MULTI_ASSIGN_ACTIONS, assign_key_setting.Action, null);
        // Action ids missing from ALLOW_MULTI_ASSIGN_ACTIONS skip clearing, so their bindings may
        // overlap freely.
        if (allow_multi_assign_action_ids == null) return;

        for (int i = 0; i < mEditKeySettings.Length; i++) {
            // For example, assigning to action 3, whose allowed list is {23, 29}, leaves 3, 23 and
            // 29 untouched and checks every other setting.
            if (mEditKeySettings[i].Action == assign_key_setting.Action || System.Array.IndexOf(allow_multi_assign_action_ids, mEditKeySettings[i].Action) != -1) continue;

            // All three fields are compared, not only the one just captured. So a matching
            // joystick or mouse binding held by another action is also cleared when a keyboard key
            // is assigned.
            if (mEditKeySettings[i].KeyboardKeyCode == assign_key_setting.KeyboardKeyCode) mEditKeySettings[i].SetKeyboardKeyCode(KeyCode.None);
            if (mEditKeySettings[i].JoystickButtonId == assign_key_setting.JoystickButtonId) mEditKeySettings[i].SetJoystickButton(-1);
            if (mEditKeySettings[i].MouseButtonId == assign_key_setting.MouseButtonId) mEditKeySettings[i].SetMouseButton(-1);
        }

        // Conflicts may sit in rows other than the edited one, so every pooled controller is
        // redrawn from its stored row.
        RefreshListItemControllers();
    }
    private void RefreshListItemControllers() {
        for (int i = 0; i < mKeyConfigListItemControllerList.Count; i++) {
            SetupKeyConfigListItemController(mKeyConfigListItemControllerList[i], mListItems[mKeyConfigListItemControllerList[i].Index]);
        }
    }

    /// <summary>
    /// Dispatches on row type. SubItem rows get the click handler that starts a capture, and all
    /// but Header rows get the hover handler.
    /// </summary>
    private void SetupKeyConfigListItemController(KeyConfigListItemController controller, ListItem item) {
        switch (item.ItemType) {
            case KeyConfigListItemController.ItemTypeEnum.Toggle:
                controller.SetupToggle(item.ToggleTexts, item.ToggleOnIndex, OnToggleValueChange, OnButtonEnterAction);
                break;
            case KeyConfigListItemController.ItemTypeEnum.Header:
                controller.SetupHeader(item.TitleText);
                break;
            case KeyConfigListItemController.ItemTypeEnum.SubItem:
                controller.SetupSubItem(item.KeySetting, OnButtonClickAction, OnButtonEnterAction);

                break;
        }
    }

    /// <summary>
    /// Pointer hover updates the selection to the hovered row and button. The sound plays only when
    /// either one actually changes.
    /// </summary>
    private void OnButtonEnterAction(KeyConfigListItemController controller, int button_index) {
        if (mShowListIndex != controller.Index || mSubItemButtonIndex != button_index) PlayCursorSound();

        mShowListIndex = controller.Index;
        mSubItemButtonIndex = button_index;

        // During a capture the selection is recorded but the cursor stays on the button being
        // assigned.
        if (mIsAssigningButton) return;

        UpdateCursor(mSubItemButtonIndex, false);
    }
    /// <summary>
    /// A click relies on the preceding hover having set mShowListIndex and the current controller,
    /// because AssignButton reads those fields.
    /// </summary>
    private void OnButtonClickAction(KeyConfigListItemController controller, int button_index) {
        AssignButton();
    }
    private void OnToggleValueChange(KeyConfigListItemController controller, int button_index) {
        mEditIsUseJoystick = (button_index == 1);
        // Written through the array, since assigning to a copied ListItem struct would not
        // persist.
        mListItems[mCurrentCursorIndex].ToggleOnIndex = button_index;
        controller.SetCursor(mUICursor.transform, button_index);
    }

    /// <summary>
    /// Runs every frame: it refreshes the cursor on binding rows, then advances the capture state.
    /// </summary>
    private void Update() {
        if (mListItems[mCurrentCursorIndex].ItemType == KeyConfigListItemController.ItemTypeEnum.SubItem) {
            UpdateCursor(-1, false);
        }

        // The first frame after a capture request only raises the flag. Polling starts on the next
        // frame.
        if (!mIsAssigningButton) {
            if (mAssignmentKeySetting != null) mIsAssigningButton = true;
            return;
        }

        // A capture that ended on the previous frame finishes here by unlocking input handlers and
        // re-enabling table scrolling.
        if (mAssignmentKeySetting == null) {
            mIsAssigningButton = false;
            mUITableViewController.ActiveScroll(true);
            return;
        }

        // Each case assigns input of its own controller type. Input from another device abandons
        // the capture and leaves the binding unchanged.
        switch (mAssignmentControllerType) {
            case Define.Input.ControllerType.Keyboard: {
                    KeyCode keyboard_key_code = SingletonMonoBehaviour<InputManager>.Instance.PollingKeyboardKey();

                    // Keys listed in EXCLUDE_ASSIGN_KEYS are never bound. Pressing one falls
                    // through to the joystick check instead of assigning.
                    if (keyboard_key_code != KeyCode.None && System.Array.IndexOf(Define.Input.EXCLUDE_ASSIGN_KEYS, keyboard_key_code) == -1) {
                        mAssignmentKeySetting.SetKeyboardKeyCode(keyboard_key_code);
                        mKeyAssignButtonController.SetIcon(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetKeyboardKeySpriteId(mAssignmentKeySetting.KeyboardKeyCode));

                        mKeyAssignButtonController.DeactivateSpriteBaseCursor();

                        CheckMultiAssignAction(mAssignmentKeySetting);

                        mAssignmentKeySetting = null;
                    } else {
                        int joy = SingletonMonoBehaviour<InputManager>.Instance.PollingJoystickButton(true);
                        if (joy != -1) {
                            mKeyAssignButtonController.DeactivateSpriteBaseCursor();
                            mAssignmentKeySetting = null;
                        }
                    }
                } break;
            case Define.Input.ControllerType.Mouse: {
                    int mouse_button = SingletonMonoBehaviour<InputManager>.Instance.PollingMouseButton();

                    // Any keyboard key or joystick button abandons a mouse capture.
                    if (mouse_button != -1) {
                        mAssignmentKeySetting.SetMouseButton(mouse_button);
                        mKeyAssignButtonController.SetIcon(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetMouseButtonSpriteId(mAssignmentKeySetting.MouseButtonId));

                        mKeyAssignButtonController.DeactivateSpriteBaseCursor();

                        CheckMultiAssignAction(mAssignmentKeySetting);

                        mAssignmentKeySetting = null;
                    } else {
                        KeyCode key_code = SingletonMonoBehaviour<InputManager>.Instance.PollingKeyboardKey();

                        if (key_code != KeyCode.None || SingletonMonoBehaviour<InputManager>.Instance.PollingJoystickButton(true) != -1) {
                            mKeyAssignButtonController.DeactivateSpriteBaseCursor();
                            mAssignmentKeySetting = null;
                        }
                    }
                } break;
            // Only a keyboard key abandons a joystick capture. Mouse buttons are not polled here.
            case Define.Input.ControllerType.Joystick: {
                    int joystick_button = SingletonMonoBehaviour<InputManager>.Instance.PollingJoystickButton(true);

                    if (joystick_button != -1) {
                        mAssignmentKeySetting.SetJoystickButton(joystick_button);
                        mKeyAssignButtonController.SetIcon(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetJoystickButtonSpriteId(mAssignmentKeySetting.JoystickButtonId));

                        mKeyAssignButtonController.DeactivateSpriteBaseCursor();

                        CheckMultiAssignAction(mAssignmentKeySetting);

                        mAssignmentKeySetting = null;
                    } else {
                        KeyCode key_code = SingletonMonoBehaviour<InputManager>.Instance.PollingKeyboardKey();

                        if (key_code != KeyCode.None) {
                            mKeyAssignButtonController.DeactivateSpriteBaseCursor();
                            mAssignmentKeySetting = null;
                        }
                    }
                } break;
            // An unexpected controller type ends the capture at once, with nothing assigned.
            default:
                mAssignmentKeySetting = null;
                break;
        }
    }
}

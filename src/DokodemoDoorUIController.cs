/* ファイル概要
 * どこでもドアの移動先選択メニューを操作するクラス
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a menu window reduced to its mini map, so the player can pick a destination area for the
/// dokodemo door item. Cursor buttons move the mini-map cursor. Submit, or a click on the map, runs
/// Submit, which matches the cursor's area to one of the user's maps and records the current and
/// target area ids in the user's DokodemoDoor data. A positive map id goes to the submit callback
/// and the screen is popped. Cancel or the menu button runs the close callback and pops.
/// </summary>
public class DokodemoDoorUIController : UIController
{
    public class Argument : UIArgument
    {
        public Argument(System.Action<int> submit_callback, System.Action close_callback)
        {
            SubmitCallback = submit_callback;
            CloseCallback = close_callback;
        }
        public System.Action<int> SubmitCallback { get; private set; }
        public System.Action CloseCallback { get; private set; }
    }

    private MenuUIPartController mMenuWindow;
    private ButtonGridUIPartController mButtonGrid;
    private MenuContentUIPartController mCurrentMenuContent;

    private System.Action<int> mSubmitCallback;
    private System.Action mCloseCallback;

    /// <summary>
    /// Initialize sets this to true, after which Show does nothing while it stays true.
    /// </summary>
    private bool mIsShow = false;

    /// <summary>
    /// Button code treated the same as cancel in InputButtonDownCallback.
    /// </summary>
    private static readonly int MENU_BUTTON = 2;

    public bool IsShow
    {
        get { return mIsShow; }
    }

    public bool IsExit
    {
        // Requires Initialize to have created the menu window.
        get { return mMenuWindow.IsClosed(); }
    }

    public override void Initialize(UIArgument arg)
    {
        mMenuWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Menu, base.transform) as MenuUIPartController;
        // Every sub-panel except the mini map is deactivated before the window is initialized.
        SystemUtility.Deactivate(mMenuWindow.MenuStatusUIPartController);
        SystemUtility.Deactivate(mMenuWindow.AnimalListMenuUIPartController1);
        SystemUtility.Deactivate(mMenuWindow.AnimalListMenuUIPartController2);
        SystemUtility.Deactivate(mMenuWindow.VillagerListMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.HelperListMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.ImportantListMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.CalendarMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.QuestListMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.AchievementListMenuUIPartController);
        SystemUtility.Deactivate(mMenuWindow.SystemMenuUIPartController);

        // @add UIPartの管理設定を追加
        AttachUIParts(mMenuWindow);

        mMenuWindow.Initialize(false, -1);

        mMenuWindow.SetTitle(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_DOKODEMO_DOOR).NameId));

        mMenuWindow.MiniMapMenuUIPartController.Initialize();
        mMenuWindow.MiniMapMenuUIPartController.SetupCursor();
        mMenuWindow.MiniMapMenuUIPartController.ToDokodemoDoorCursor();
        // A click on the map goes through the same SubmitAction as the submit button.
        mMenuWindow.MiniMapMenuUIPartController.OnClickAction = SubmitAction;

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        if (mButtonGrid != null)
        {
            string[] button_texts = { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                                      SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)};
            int[] button_buttons = { 7, 8 };
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(button_texts, button_buttons);
        }

        // Activates the mini map and registers it for input.
        UpdateContents();

        // 開始
        mIsShow = true;


        // Argumentで呼び出し
        Argument cast_arg = arg as Argument;
        if (cast_arg != null)
        {
            mSubmitCallback = cast_arg.SubmitCallback;
            mCloseCallback = cast_arg.CloseCallback;

        }
    }

    public void Show()
    {
        if (mIsShow)
        {
            return;
        }

        if (mMenuWindow != null)
        {
            SystemUtility.Activate(mMenuWindow);
            mMenuWindow.Open();
        }
        if (mButtonGrid != null)
        {
            SystemUtility.Activate(mButtonGrid);
        }
        mIsShow = true;
    }
    //########################
    // CALLBACK


    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);

        // Starts at zero on each call. Up and right together give (1, 1), opposite directions
        // cancel out, and MoveCursor gets the zero vector when no direction is held.
        Vector2 v = Vector2.zero;

        if (mMenuWindow == null)
        {
            return;
        }

        // Returns at once after submitting. If SubmitAction rejects the area, the screen simply
        // stays open.
        if (buttons.Has(UIController.SUBMIT_BUTTON))
        {
            SubmitAction();
            return;
        }
        if (buttons.Has(UIController.CANCEL_BUTTON) || buttons.Has(MENU_BUTTON))
        {
            if (mCloseCallback != null)
            {
                mCloseCallback();
            }
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
            return;
        }
        // @debug セレクトボタンでいったん、インベントリーを開く
        if (buttons.Has(1))
        {
            if (mCloseCallback != null)
            {
                mCloseCallback();
            }

            SingletonMonoBehaviour<UIManager>.Instance.Pop();
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Inventory);
            return;
        }

        // カーソルの移動
        if (buttons.Has(UIController.CURSOR_MOVE_UP_BUTTON))
        {
            v += Vector2.up;
        }
        if (buttons.Has(UIController.CURSOR_MOVE_DOWN_BUTTON))
        {
            v += Vector2.down;
        }
        if (buttons.Has(UIController.CURSOR_MOVE_RIGHT_BUTTON))
        {
            v += Vector2.right;
        }
        if (buttons.Has(UIController.CURSOR_MOVE_LEFT_BUTTON))
        {
            v += Vector2.left;
        }

        mMenuWindow.MiniMapMenuUIPartController.MoveCursor(v);
    }

    private int Submit()
    {

        // Choosing the area the player is already in yields -1, and no area ids are recorded.
        if (mMenuWindow.MiniMapMenuUIPartController.CursorAreaId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId)
        {
            return -1;
        }

        // Scans every map id in the master and skips maps the user has no model for. The first map
        // whose area matches the cursor wins.
        int[] ids = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.MapIds;
        for (int i = 0; i < ids.Length; i++)
        {
            MapModel m = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(ids[i]);
            if (m == null) { continue; }
            if (mMenuWindow.MiniMapMenuUIPartController.CursorAreaId == m.Master.AreaId)
            {
                // The order is the current area, then the destination.
                int[] areaIds = { SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId, mMenuWindow.MiniMapMenuUIPartController.CursorAreaId };
                SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor.SetAreaIds(areaIds);

                return m.Id;
            }
        }

     
        // Also -1 when none of the user's maps lies in the cursor's area.
        return -1;
    }

    /// <summary>
    /// 選択したリストのアイテムから表示
    /// </summary>
    private void UpdateContents()
    {
        // Deactivates the previously shown content before switching. On the first call nothing is
        // set yet.
        if (mCurrentMenuContent != null)
        {
            SystemUtility.Deactivate(mCurrentMenuContent);
        }

        mCurrentMenuContent = mMenuWindow.MiniMapMenuUIPartController;


        // カレントにイベント貼り付け
        if (mCurrentMenuContent != null)
        {
            SystemUtility.Activate(mCurrentMenuContent);
            // Input assist follows the content's own UseInputAssist setting.
            RegisterActionTargetUIPart(mCurrentMenuContent, mCurrentMenuContent.UseInputAssist);
        }
    }

    private void SubmitAction()
    {
        int result = Submit();

        // Only a result above zero counts: -1 from Submit, or a map id of 0, leaves the menu open
        // with no callback. Without a submit callback, the screen also stays open.
        if (mSubmitCallback != null && result > 0)
        {
            mSubmitCallback(result);
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
        }
    }

}

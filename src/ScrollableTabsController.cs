/*
 * Keeps the selected index for a row of tabs displayed by a UITableViewController and mirrors it
 * on an optional indicator. Initialize hands the table view two callbacks that store tab cells
 * into mTabControllers as the cells are created and refreshed. Move steps by an offset with a
 * scroll, MoveFast jumps straight to an index, and a tab click calls MoveFast. Refreshing a cell
 * clears its highlight, so a flag raised at that point makes Update restore the selected tab's
 * highlight.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScrollableTabsController : MonoBehaviour
{
    /// <summary>
    /// Ids passed unchanged to TabController.SetIcon, which loads the sprite by atlas id and sprite
    /// id.
    /// </summary>
    public struct IconData
    {
        public int AtlasId;
        public int SpriteId;

        public IconData(int atlas_id, int sprite_id)
        {
            AtlasId = atlas_id;
            SpriteId = sprite_id;
        }
    }

    [SerializeField]
    private UITableViewController mUITableViewController;
    [SerializeField]
    private IndicatorController mIndicatorController;

    private string[] mTabNames;
    private IconData[] mIconDatas;
    private bool[] mExclamationDatas;
    private Font[] mFontDatas;
    private TabController[] mTabControllers;
    private int mIndex;
    private bool mIsNeedActiveUpdate;

    public int CurrentIndex
    {
        get
        {
            return mIndex;
        }
    }

    public System.Action OnClickTabCallback
    {
        get;
        set;
    }

    /// <summary>
    /// Any optional array that is given is indexed by tab index, so it needs as many entries as
    /// tab_names. mTabControllers is allocated before Setup and SetData because their callbacks
    /// store cells into it.
    /// </summary>
    public void Initialize(string[] tab_names, IconData[] icon_datas = null, bool[] exclamation_datas = null, Font[] font_datas = null)
    {
        mTabNames = tab_names;
        mIconDatas = icon_datas;
        mExclamationDatas = exclamation_datas;
        mFontDatas = font_datas;

        mIndex = 0;
        mTabControllers = new TabController[mTabNames.Length];
        mUITableViewController.Initialize();
        mUITableViewController.Setup(CreateItemIconCallback, UpdateItemIconCallback);
        mUITableViewController.SetData(mTabNames.Length, mIndex);

        if (mIndicatorController != null)
        {
            mIndicatorController.Initialize(mTabNames.Length);
        }

        // Highlights index 0 only if SetData already filled that slot, and the refresh flag is
        // cleared after it; cells bound later raise the flag again.
        if (mIndex < mTabControllers.Length && mTabControllers[mIndex] != null)
        {
            mTabControllers[mIndex].SetActivate(true);
        }

        mIsNeedActiveUpdate = false;
    }

    public void Move(int offset, bool is_loop = false)
    {
        if (mUITableViewController.IsMoving() == true)
        {
            return;
        }

        if (mTabControllers.Length == 1)
        {
            return;
        }

        // With 5 tabs, offset +1 from index 4 gives 5 and offset -1 from index 0 gives -1; both
        // are rejected below unless the table view reports IsResetLoop.
        int next_index = mIndex + offset;

        if (mUITableViewController.IsResetLoop() == false)
        {
            // 先頭
            if (next_index < 0)
            {
                return;
            }
            // 終端
            if (next_index >= mTabNames.Length)
            {
                return;
            }
        }

        if (mTabControllers[mIndex] != null)
        {
            mTabControllers[mIndex].SetActivate(false);
        }
        // Called with the old index, before mIndex moves to the target.
        mUITableViewController.SetScrollIndex(mIndex);
        mIndex = next_index;

        // mIndex is passed by ref, so the scroll call may rewrite it before the completion
        // callback and the following lines read it.
        if (offset < 0)
        {
            mUITableViewController.ScrollBack(ref mIndex, true, true, () =>
            {
                if (mTabControllers[mIndex] != null)
                {
                    mTabControllers[mIndex].SetActivate(true);
                }
            });
        }
        else if (offset > 0)
        {
            mUITableViewController.ScrollFront(ref mIndex, false, true, () =>
            {
                if (mTabControllers[mIndex] != null)
                {
                    mTabControllers[mIndex].SetActivate(true);
                }
            });
        }

        if (mTabControllers[mIndex] != null)
        {
            mTabControllers[mIndex].SetActivate(true);
        }

        if (mIndicatorController != null)
        {
            mIndicatorController.SetIndex(mIndex);
        }
    }

    /// <summary>
    /// Ignores indices outside the tab range without regard to looping, sets the scroll index to
    /// the target, then moves the highlight from the old tab to the new one.
    /// </summary>
    public void MoveFast(int set_index)
    {
        if (mUITableViewController.IsMoving() == true)
        {
            return;
        }

        if (set_index < 0 || set_index >= mTabNames.Length)
        {
            return;
        }

        mUITableViewController.SetScrollIndex(set_index);
        mTabControllers[mIndex].SetActivate(false);

        mIndex = set_index;
        mTabControllers[mIndex].SetActivate(true);

        if (mIndicatorController != null)
        {
            mIndicatorController.SetIndex(mIndex);
        }
    }

    private void CreateItemIconCallback(int index, GameObject obj)
    {
        var tab_controller = obj.GetComponent<TabController>();

        if (tab_controller != null)
        {
            tab_controller.SetActivate(false);
            mTabControllers[index] = tab_controller;
        }
    }

    /// <summary>
    /// Exclamation and icon data apply only when their arrays were given, and a null font keeps the
    /// current font because SetFont ignores null. The click handler captures index, so clicking tab
    /// 3 calls MoveFast(3) before OnClickTabCallback.
    /// </summary>
    private void UpdateItemIconCallback(int index, GameObject obj)
    {
        var tab_controller = obj.GetComponent<TabController>();

        if (tab_controller != null)
        {
            if (mExclamationDatas != null)
            {
                tab_controller.SetExclamation(mExclamationDatas[index]);
            }

            if (mIconDatas != null)
            {
                tab_controller.SetIcon(mIconDatas[index].AtlasId, mIconDatas[index].SpriteId);
            }

            tab_controller.SetText(mTabNames[index]);
            tab_controller.SetFont(mFontDatas != null ? mFontDatas[index] : null);

            // Every refresh clears the highlight, including the selected tab's, which is why the
            // flag below exists.
            tab_controller.SetActivate(false);

            tab_controller.OnClickAction = () =>
            {
                MoveFast(index);

                if (OnClickTabCallback != null)
                {
                    OnClickTabCallback();
                }
            };

            mTabControllers[index] = tab_controller;

            if (index == mIndex)
            {
                mIsNeedActiveUpdate = true;
            }
        }
    }

    public void UpdateCurrentTabExclamation(bool[] exclamation_datas)
    {
        mExclamationDatas[mIndex] = exclamation_datas[mIndex];
        mTabControllers[mIndex].SetExclamation(mExclamationDatas[mIndex]);
    }

    public bool IsMoving()
    {
        return mUITableViewController.IsMoving();
    }

    /// <summary>
    /// Clearing all stored tabs before highlighting mIndex leaves at most the selected tab
    /// highlighted.
    /// </summary>
    public void Update()
    {
        if (mIsNeedActiveUpdate == true)
        {
            mIsNeedActiveUpdate = false;

            for (int i = 0; i < mTabControllers.Length; i++)
            {
                if (mTabControllers[i] != null)
                {
                    mTabControllers[i].SetActivate(false);
                }
            }

            if (mTabControllers[mIndex] != null)
            {
                mTabControllers[mIndex].SetActivate(true);
            }
        }
    }
}

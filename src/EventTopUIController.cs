/*
 * Builds a screen from a button grid and an item-select part, then deactivates its own game object
 * once opened. Button hints are set either as commands or as text and button arrays, and a null
 * value hides the grid instead. Two buttons scroll the quick slots and raise
 * ScrolledQuickSlotCallback only when a scroll actually moves. That scrolling can be switched off
 * through the item-select input flag.
 */
using System;
using UnityEngine;

public class EventTopUIController : UIController
{
    private ButtonGridUIPartController mButtonGrid;

    private ItemSelectUIPartController mItemSelect;

    /// <summary>
    /// Starts true; DisableItemSelectInput turns off the scroll handling in InputButtonDownCallback
    /// without hiding the slots.
    /// </summary>
    private bool mIsAllowItemSelectInput = true;

    public event Action ScrolledQuickSlotCallback;

    public override void Initialize(UIArgument arg)
    {
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
        mItemSelect = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ItemSelect, base.transform) as ItemSelectUIPartController;

        AttachUIParts(mButtonGrid);
        AttachUIParts(mItemSelect);

        if (mButtonGrid != null)
        {
            mButtonGrid.Initialize();
        }

        if (mItemSelect != null)
        {
            mItemSelect.Initialize();
        }

        EnableInput();
    }

    protected override void OpenedCallback()
    {
        // Deactivates the whole controller object, not just its parts; ShowItemSlotUI and
        // ShowButtonGridUI only activate the parts themselves.
        SystemUtility.Deactivate(gameObject);
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (mItemSelect == null || !mIsAllowItemSelectInput)
        {
            return;
        }

        // Both checks run independently, so a press holding both buttons scrolls back and then
        // front, and can raise the event twice.
        if (buttons.Has(23))
        {
            if (mItemSelect.ScrollBack())
            {
                if (ScrolledQuickSlotCallback != null)
                {
                    ScrolledQuickSlotCallback();
                }
            }
        }

        if (buttons.Has(24))
        {
            if (mItemSelect.ScrollFront())
            {
                if (ScrolledQuickSlotCallback != null)
                {
                    ScrolledQuickSlotCallback();
                }
            }
        }
    }

    public void SetCommands(ICommand[] commands)
    {
        if (mButtonGrid == null)
        {
            return;
        }

        // A null array hides the grid and never reaches mButtonGrid.SetCommands; any non-null
        // array reactivates the grid first.
        if (commands == null)
        {
            SystemUtility.Deactivate(mButtonGrid);

            return;
        }

        SystemUtility.Activate(mButtonGrid);

        mButtonGrid.SetCommands(commands);
    }

    public void SetButtonInformations(string[] info_texts, int[] buttons)
    {
        if (mButtonGrid == null)
        {
            return;
        }

        // Same rule as SetCommands: null texts hide the grid, and the buttons array is only read
        // when texts are given.
        if (info_texts == null)
        {
            SystemUtility.Deactivate(mButtonGrid);

            return;
        }

        SystemUtility.Activate(mButtonGrid);

        mButtonGrid.SetButtonInformations(info_texts, buttons);
    }

    public void UpdateQuickSlotForcibly()
    {
        if (mItemSelect != null)
        {
            mItemSelect.UpdateForcibly();
        }
    }

    public void EnableItemSelectInput()
    {
        mIsAllowItemSelectInput = true;
    }

    public void DisableItemSelectInput()
    {
        mIsAllowItemSelectInput = false;
    }

    public void ShowItemSlotUI()
    {
        if (mItemSelect != null)
        {
            SystemUtility.Activate(mItemSelect);
        }
    }

    public void HideItemSlotUI()
    {
        if (mItemSelect != null)
        {
            SystemUtility.Deactivate(mItemSelect);
        }
    }

    public void ShowButtonGridUI()
    {
        if (mButtonGrid != null)
        {
            SystemUtility.Activate(mButtonGrid);
        }
    }

    public void HideButtonGridUI()
    {
        if (mButtonGrid != null)
        {
            SystemUtility.Deactivate(mButtonGrid);
        }
    }
}

/*
 * Shows an item's details in a dialog with button labels and positive and negative callbacks
 * supplied by the caller. The caller packs these into Argument, and Initialize creates a dialog
 * part, attaches and registers it, and hands the item and callbacks to it. When arg is not an
 * Argument, the dialog is still initialized but shows no item.
 */
using System;
using Define;
using Action = System.Action;
using UnityEngine;

/// <summary>
/// アイテム説明ダイアログUIコントローラ
/// </summary>
public class ItemDescriptionDialogUIController : UIController
{
    //--------------------------------------------------
    /// <summary>
    /// ItemDescriptionDialogUIControllerが使用する引数UIArgument
    /// </summary>    
    public class Argument : UIArgument
    {
        /// <summary>
        /// These properties can be set only through the constructor, so they keep the values passed
        /// in.
        /// </summary>
        public ItemModel Item { get; private set; }
        public string[] ButtonInfoTexts { get; private set; }
        public Action SelectedPositiveCallback { get; private set; }
        public Action SelectedNegativeCallback { get; private set; }

        /// <summary>
        /// Values are stored as given, without null checks, and reach the dialog unchanged.
        /// </summary>
        public Argument(ItemModel item, string[] button_info_texts, Action selected_positive_callback, Action selected_negative_callback)
        {
            Item = item;
            ButtonInfoTexts = button_info_texts;
            SelectedPositiveCallback = selected_positive_callback;
            SelectedNegativeCallback = selected_negative_callback;
        }
    }
    //--------------------------------------------------

    private DialogUIPartController mDialog; // ダイアログパーツコントローラ

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    /// <param name="arg"/>
    public override void Initialize(UIArgument arg)
    {
        mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, transform) as DialogUIPartController;
        AttachUIParts(mDialog);
        RegisterActionTargetUIPart(mDialog);

        // If the factory did not return a DialogUIPartController, initialization stops here.
        if (mDialog == null) return;
        mDialog.Initialize();
        // Any other UIArgument type yields null here, and ShowItemDetail is skipped.
        var item_description_dialog_arg = arg as ItemDescriptionDialogUIController.Argument;
        if (item_description_dialog_arg != null)
        {
            mDialog.ShowItemDetail(item_description_dialog_arg.Item, item_description_dialog_arg.ButtonInfoTexts, item_description_dialog_arg.SelectedPositiveCallback, item_description_dialog_arg.SelectedNegativeCallback);
        }
    }

}

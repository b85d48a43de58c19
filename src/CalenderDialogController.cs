/*
 * Opens a calendar dialog from an icon, title, info text and button texts given by the caller.
 * Initialize creates the dialog part with its submit sound off, then attaches it and registers it
 * as the action target. If the factory returns no dialog it stops there. Otherwise it initializes
 * the dialog, and when the argument is this class's Argument it shows the calendar content. A
 * different argument type leaves the dialog initialized but empty.
 */
using UnityEngine;
using System;




public class CalenderDialogController : AbstractDialogUIController
{
    public class Argument : UIArgument
    {
        /// <summary>
        /// All values are fixed at construction through private setters.
        /// </summary>
        public int IconId { get; private set; }
        public string Title { get; private set; }
        public string Info { get; private set; }
        public string[] ButtonInfoTexts { get; private set; }
        public System.Action SelectedNegativeCallback { get; private set; }

        public Argument(int icon_id, string title, string info, string[] button_info_texts, System.Action selected_negative_callback)
        {
            IconId = icon_id;
            Title = title;
            Info = info;
            ButtonInfoTexts = button_info_texts;
            SelectedNegativeCallback = selected_negative_callback;
        }
    }

    public override void Initialize(UIArgument arg)
    {
        mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, transform) as DialogUIPartController;
        mDialog.IsSubmitSeOff = true;
        AttachUIParts(mDialog);
        RegisterActionTargetUIPart(mDialog, true);

        if (mDialog == null)
        {
            return;
        }
        mDialog.Initialize();
        Argument cast_arg = arg as Argument;
        if (cast_arg != null)
        {
            // Only the cancel button id is offered, and choosing it runs the caller's negative
            // callback.
            mDialog.ShowCalender(cast_arg.IconId, cast_arg.Title, cast_arg.Info, cast_arg.ButtonInfoTexts, new int[] { CANCEL_BUTTON }, cast_arg.SelectedNegativeCallback);
        }
    }
}

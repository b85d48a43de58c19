using System.Collections.Generic;

/// <summary>
/// 図鑑詳細UIコントローラー
/// Pages through the entries of one book, starting at the entry chosen in the list; the tab
/// buttons turn the pages like the arrows do, and cancel goes back to the list.
/// </summary>
public class PictureBookContentsUIController : UIController
{
    //--------------------------------------------------
    /// <summary>
    /// PictureBookContentsUIControllerが使用する引数UIArgument
    /// </summary>
    public class Argument : UIArgument
    {
        public List<PictureBookListUIPartController.PictureBookListDesc> PictureBookListDesc { get; private set; }
        public int Index { get; private set; }
        public Define.UI.PictureBook.PictureBookTypeEnum Type { get; private set; }

        public Argument(List<PictureBookListUIPartController.PictureBookListDesc> picturebook_list_desc, int index, Define.UI.PictureBook.PictureBookTypeEnum type)
        {
            this.PictureBookListDesc = picturebook_list_desc;
            this.Index = index;
            this.Type = type;
        }
    }
    //--------------------------------------------------

    /// <summary>
    /// The pages show these two buttons as their left and right icons.
    /// </summary>
    private static readonly int PAGE_MOVE_LEFT_BUTTON = 3;
    private static readonly int PAGE_MOVE_RIGHT_BUTTON = 4;

    private PictureBookContentsUIPartController mPictureBookContentsUIPartController;

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        mPictureBookContentsUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.PictureBookContents, transform) as PictureBookContentsUIPartController;
        AttachUIParts(mPictureBookContentsUIPartController);
        RegisterActionTargetUIPart(mPictureBookContentsUIPartController);

        Argument contents_arg = arg as Argument;
        if (mPictureBookContentsUIPartController == null || contents_arg == null || contents_arg.PictureBookListDesc == null)
        {
            return;
        }

        // The start index must be set before the pages are built.
        mPictureBookContentsUIPartController.Initialize(contents_arg.Index, contents_arg.Type);
        mPictureBookContentsUIPartController.CreatePictureBookContents(contents_arg.PictureBookListDesc);
    }

    /// <summary>
    /// ボタンが押された時
    /// </summary>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);

        if (mPictureBookContentsUIPartController == null)
        {
            return;
        }

        if (buttons.Has(PAGE_MOVE_LEFT_BUTTON))
        {
            mPictureBookContentsUIPartController.MoveLeftAction();
        }
        else if (buttons.Has(PAGE_MOVE_RIGHT_BUTTON))
        {
            mPictureBookContentsUIPartController.MoveRightAction();
        }
    }
}

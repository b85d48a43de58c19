/*
 * Shows a list of choices with a guide bar. The choice window part receives the texts, the
 * selection callback, a cancel index, an anchor position and a starting cursor. The guide shows
 * submit plus cancel when the cancel index is 0 or more, and submit alone otherwise.
 * GetCursorIndex reads the cursor back.
 */
using UnityEngine;

/// <summary>
/// ミニウィンドウのUI制御.
/// </summary>
public class ChoicesWindowUIController : UIController
{
    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument : UIArgument
    {
        public Argument(string[] choice_texts, System.Action<int> select_callback, int cancel_index, Vector3 anchor_pos, int cursor_index = 0)
        {
            ChoiceTexts = choice_texts;
            SelectChoiceCallback = select_callback;
            CancelIndex = cancel_index;
            AnchorPosition = anchor_pos;
            CursorIndex = cursor_index;
        }

        public string[] ChoiceTexts { get; private set; }

        public System.Action<int> SelectChoiceCallback { get; private set; }

        public int CancelIndex { get; private set; }

        public UnityEngine.Vector3 AnchorPosition { get; private set; }

        public int CursorIndex { get; private set; }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        // チョイスウィンドウの取得
        mChoicesWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ChoicesWindow, this.transform) as ChoicesWindowUIPartController;
        // The choice window is registered as action target before any null check.
        this.AttachUIParts(mChoicesWindow);

        // アクションもうける.
        RegisterActionTargetUIPart(mChoicesWindow);

        // ボタングリッドの取得
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, this.transform) as ButtonGridUIPartController;
        this.AttachUIParts(mButtonGrid);
        if (null != mButtonGrid)
        {
            mButtonGrid.Initialize();
        }

        // 引数の取得
        Argument cast_arg = arg as Argument;
        if (null != cast_arg && null != mChoicesWindow)
        {
            // A CancelIndex of -1 or lower disables cancel; for example, -1 gives a submit-only
            // guide, while 0 keeps cancel.
            mIsEnableCancel = cast_arg.CancelIndex > -1;
            mChoicesWindow.Initialize(cast_arg.ChoiceTexts, cast_arg.SelectChoiceCallback, cast_arg.CancelIndex, cast_arg.AnchorPosition, cast_arg.CursorIndex);
        }
        // Left and right cursor sounds are turned off whether or not an Argument was given.
        mChoicesWindow.IsCursorLeftSeOff = true;
        mChoicesWindow.IsCursorRightSeOff = true;
    }

    /// <summary>
    /// 開いた時に呼ばれるコールバック.
    /// </summary>
    protected override void OpenedCallback()
    {
        // ガイドボタングリッドの表示更新
        if (null != mButtonGrid)
        {
            // ボタン設定
            if (mIsEnableCancel)
            {
                // The guide is set when the UI opens, not in Initialize, using the flag computed
                // there; with no Argument that flag stays true.
                mButtonGrid.SetButtonInformations(new string[] {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003),
                }, new int[] {
                SUBMIT_BUTTON,
                CANCEL_BUTTON,
                });
            }
            else
            {
                mButtonGrid.SetButtonInformations(new string[] {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                }, new int[] {
                SUBMIT_BUTTON,
                });
            }
        }
    }

    public int GetCursorIndex()
    {
        // Reads the part's cursor at call time, so it reflects moves made after Initialize.
        return mChoicesWindow.CursorIndex;
    }

    // -------------------------------------------------
    // Private

    /// <summary>
    /// キャンセルが有効かどうか.
    /// </summary>
    private bool mIsEnableCancel = true;

    /// <summary>
    /// チョイスウィンドウ.
    /// </summary>
    private ChoicesWindowUIPartController mChoicesWindow;

    /// <summary>
    /// ガイドボタン表示.
    /// </summary>
    private ButtonGridUIPartController mButtonGrid;
}

using UnityEngine;

/// <summary>
/// ソートリストシーケンスコントローラ.
/// ソート種類の選択に特化したシーケンスコントローラを管理します.
/// </summary>
public class SortListUIController : UIController 
{
	//=================================================================================
	// 引数クラス
	//=================================================================================
	public class Argument : UIArgument
    {
		/// <summary>
		/// 倉庫の種類.
		/// </summary>
		public Define.Storage.TypeEnum StorageType { get; private set; }

		/// <summary>
		/// 選択肢ウィンドウのタイトル.
		/// </summary>
		public string Title { get; private set; }

        /// <summary>
        /// 選択肢ボタンウィンドウ選択肢テキスト一覧.
        /// </summary>
        public string[] ButtonTexts { get; private set; }

		/// <summary>
		/// ソートの種類一覧.
		/// </summary>
		public Define.Item.SortTypeEnum[] SortTypes { get; private set; }

		/// <summary>
		/// ソート処理.
		/// </summary>
		public System.Action<Define.Item.SortTypeEnum, bool> SortCallback { get; private set; }

        /// <summary>
        /// 閉じる処理.
        /// </summary>
        public System.Action CloseCallback { get; private set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="button_texts"></param>
        /// <param name="close_callback"></param>
        public Argument(Define.Storage.TypeEnum storage_type, string title, string[] button_texts, Define.Item.SortTypeEnum[] sort_types, System.Action<Define.Item.SortTypeEnum, bool> sort_callback, System.Action close_callback)
        {
			this.StorageType = storage_type;
			this.Title = title;
			this.ButtonTexts = button_texts;
			this.SortTypes = sort_types;
			this.SortCallback = sort_callback;
            this.CloseCallback = close_callback;
        }
    }

    /// <summary>
    /// Button id for sorting everything; its hint sits in the middle, between submit and cancel.
    /// </summary>
    private static readonly int SORT_ALL_BUTTON = 21;
    private static readonly int[] BUTTUN_INFO_BUTTONS = new int[] { UIController.SUBMIT_BUTTON, SORT_ALL_BUTTON, UIController.CANCEL_BUTTON };

	//=================================================================================
	// インスタンス変数
	//=================================================================================
	private SortListUIPartController mSortListWindow;
    private ButtonInformationController mButtonInformationController;

	private Define.Item.SortTypeEnum[] mSortTypes;

    /// <summary>
    /// 肯定した場合のコールバック.
    /// </summary>
	private System.Action<Define.Item.SortTypeEnum, bool> mSortCallback;

    /// <summary>
    /// 閉じる処理.
    /// </summary>
    private System.Action mCloseCallback;

	//=================================================================================
	// メソッド
	//=================================================================================
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="arg"></param>
	public override void Initialize(UIArgument arg)
    {
        mSortListWindow =
			SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.SortList, this.transform) as SortListUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mSortListWindow);

		// コールバック処理
        RegisterActionTargetUIPart(mSortListWindow);

		var args = arg as Argument;

        if (args != null)
        {
			mSortTypes = args.SortTypes;
            mSortCallback = args.SortCallback;
            mCloseCallback = args.CloseCallback;

            if (mSortListWindow != null)
            {
                // 0 is the starting cursor position.
                mSortListWindow.Initialize(args.Title, args.ButtonTexts, 0);
            }
        }

        string[] texts = {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0020),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1101_0000),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003),
        };

        // Without a sort window the hints get a null root.
        mButtonInformationController = new ButtonInformationController(mSortListWindow == null ? null : mSortListWindow.ButtonInfoRoot, BUTTUN_INFO_BUTTONS.Length);
        mButtonInformationController.SetButtonInformations(texts, BUTTUN_INFO_BUTTONS);
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (mSortListWindow == null)
            return;

        // Submit is checked first, so if several buttons come down together, only the first match
        // runs.
        if (buttons.Has(UIController.SUBMIT_BUTTON))
        {
            ExecSort(false);
        }
        else if (buttons.Has(UIController.CANCEL_BUTTON))
        {
            if (mCloseCallback != null)
            {
                mCloseCallback();
            }
        }
        else if(buttons.Has(SORT_ALL_BUTTON))
        {
            ExecSort(true);
        }
    }

    private void ExecSort(bool is_all)
    {
        // Closes this screen before asking for confirmation, so the sort is confirmed in a
        // separate dialog.
        SingletonMonoBehaviour<UIManager>.Instance.Pop();

        string[] texts = {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
        };

        var text_dialog_arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1302_0000), texts, () =>
        {
            if (mSortCallback != null)
            {
                // CursorIndex picks a sort type from mSortTypes, so SortTypes must line up with
                // ButtonTexts.
                mSortCallback(mSortTypes[mSortListWindow.CursorIndex], is_all);
            }

            if (mCloseCallback != null)
            {
                mCloseCallback();
            }

        }, mCloseCallback);

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, text_dialog_arg);
    }
}

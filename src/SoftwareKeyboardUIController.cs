using UnityEngine;

/// <summary>
/// Text entry that checks empty input, minimum length and banned words, then asks the talker to
/// confirm.
/// </summary>
public class SoftwareKeyboardUIController : UIController
{
	public class Argument : UIArgument
	{
        public Argument(int min, int max, string initial_text, string guide_text, string confirm_text_format, bool is_allow_empty, string empty_warning_text, string talker_name, int talker_likability_degree_rate, Transform talker_node, System.Action<string> end_callback)
		{
            this.MinLength = min;
			this.MaxLength = max;
            this.InitialText = initial_text;
            this.GuideText = guide_text;
            this.ConfirmTextFormat = confirm_text_format;
            this.IsAllowEmpty = is_allow_empty;
            this.EmptyWarningText = empty_warning_text;
            this.TalkerName = talker_name;
			this.TalkerLikabilityDegreeRate = talker_likability_degree_rate;
			this.TalkerNode = talker_node;
            this.EndCallback = end_callback;
		}

		/// <summary>
		/// 入力最低文字数.
		/// </summary>
		public int MinLength { get; private set; }

		/// <summary>
		/// 入力最大文字数.
		/// </summary>
		public int MaxLength { get; private set; }

		/// <summary>
		/// 入力初期テキスト.
		/// </summary>
		public string InitialText { get; private set; }

		/// <summary>
		/// 入力時のガイドテキスト.
		/// </summary>
		public string GuideText { get; private set; }

        /// <summary>
        /// 確認用テキストフォーマット.
        /// </summary>
        public string ConfirmTextFormat { get; private set; }

        /// <summary>
        /// 空白を許容するかどうか.
        /// </summary>
        public bool IsAllowEmpty { get; private set; }

        /// <summary>
        /// 空白を許容しないときの警告メッセージ.
        /// </summary>
        public string EmptyWarningText { get; private set; }

		/// <summary>
		/// 警告メッセージを表示するキャラクターの名前.
		/// </summary>
		public string TalkerName { get; private set; }

		/// <summary>
		/// 警告メッセージを表示するキャラクターの好感度.
		/// </summary>
		public int TalkerLikabilityDegreeRate { get; private set; }

		/// <summary>
		/// 警告メッセージを表示するキャラクターのノード.
		/// </summary>
		public Transform TalkerNode { get; private set; }

		/// <summary>
		/// 終了時の通知処理.
		/// </summary>
		public System.Action<string> EndCallback { get; private set; }
	}

    private TalkWindowUIController mTalkWindowUIController;
	private DialogUIPartController mDialogUIPartController;
    private string mTitleText;
    private string mConfirmTextFormat;
	private int mInputMinLength = -1;
    private int mInputMaxLength = -1;
    private bool mIsAllowEmpty;
	private string mEmptyWarningText;
	private string mTalkerName;
	private int mTalkerLikabilityDegreeRate;
	private Transform mTalkerNode;
	private System.Action<string> mEndCallback;
	private string mInputText;
	private bool mIsEnable;
	private string[] mButtonInfoTexts;
    private string[] mNgWords;

    public override void Initialize(UIArgument arg)
    {
        var args = arg as Argument;

        if (args != null)
		{
            mEndCallback = args.EndCallback;
			mInputMinLength = args.MinLength;
            mInputMaxLength = args.MaxLength;
			mInputText = args.InitialText;
            mTitleText = args.GuideText;
            mConfirmTextFormat = args.ConfirmTextFormat;
			mIsAllowEmpty = args.IsAllowEmpty;
			mEmptyWarningText = args.EmptyWarningText;
			mTalkerName = args.TalkerName;
			mTalkerLikabilityDegreeRate = args.TalkerLikabilityDegreeRate;
			mTalkerNode = args.TalkerNode;
			// Tells Update to show the input field on the next frame.
			mIsEnable = true;
		}

		// OnDisableされてもいいように設定をここで実行

        mButtonInfoTexts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002) };

        mNgWords = SingletonMonoBehaviour<MasterManager>.Instance.NgWordMaster.GetNgWords();

        mDialogUIPartController =
			SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, this.transform) as DialogUIPartController;

		mDialogUIPartController.Initialize();

		// 部品インスタンスから部品コントローラーを検索し, 配列に格納
		AttachUIParts(mDialogUIPartController);

		// コールバック処理
        RegisterActionTargetUIPart(mDialogUIPartController);

		// 表示はUpdate()で実行するので一旦非表示
		SystemUtility.Deactivate(mDialogUIPartController);
	}

	private void Update()
	{
		// While the field has focus, keyboard input is marked as handled; otherwise focus is
		// requested again every frame.
		if (mDialogUIPartController.IsFocusedInputField == true)
		{
			SingletonMonoBehaviour<InputManager>.Instance.HandledKeyboardInput();
		}
		else
		{
			mDialogUIPartController.FocusInputField();
		}

		if(mIsEnable == false)
		{
			return;
		}

        // Cleared before showing so the field is shown once until a warning or a "No" turns it
        // back on.
        mIsEnable = false;

        ShowInputField();
	}

	private void ShowInputField()
	{
		mDialogUIPartController.ShowInputField(mTitleText, mInputText, mInputMaxLength, mButtonInfoTexts, DialogPositiveCallback, DialogNegativeCallback);
		SystemUtility.Activate(mDialogUIPartController);
		mDialogUIPartController.FocusInputField();
	}

	private void DialogPositiveCallback()
	{
		mInputText = mDialogUIPartController.InputText;

		// 空白を許容して無い場合
        if (mIsAllowEmpty == false && string.IsNullOrEmpty(mInputText) == true)
        {
            return;
        }

		// 文字列の長さが足りてない場合
        if (mInputText.Length < mInputMinLength)
        {
            return;
        }

        // 入力が確定するので一旦非表示
        SystemUtility.Deactivate(mDialogUIPartController);

        // NGワードチェック
        if (CheckNgWords(mInputText))
        {
            // NGワードがあった場合
            ShowWarningDialog();
        }
        else
        {
            // An exact match against the banned words shows a warning; any other text goes on to
            // confirmation.
            ConfirmInput();
        }
	}

	private void DialogNegativeCallback()
	{
		mInputText = null;
		SystemUtility.Deactivate(mDialogUIPartController);

        if (mIsAllowEmpty)
        {
            // 空でも許される場合
            End();
        }
        else
        {
            ShowWarningDialog();
        }
	}

	/// <summary>
	/// 警告用テキストを表示.
	/// </summary>
	private void ShowEmptyWarningMessage()
	{
		UIArgument arg = new TalkWindowUIController.Argument(mTalkerName,
															 mEmptyWarningText,
															 mTalkerLikabilityDegreeRate,
                                                             Define.UI.Talk.WindowTypeEnum.Normal,
                                                             Define.UI.Talk.WindowLocationTypeEnum.NormalLeft,
															 mTalkerNode,
															 WarningTextTouchCallback);
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, arg);
	}

	/// <summary>
	/// 警告用ダイアログを表示.
	/// </summary>
	private void ShowWarningDialog()
	{
        string[] button_info_texts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };

		var arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0012),
													  button_info_texts,
													  null,
                                                      WarningDialogClose,
                                                      null);

		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg);

	}

    /// <summary>
    /// 警告用テキストを閉じる.
    /// </summary>
	private void WarningTextTouchCallback()
	{
		SingletonMonoBehaviour<UIManager>.Instance.Pop();
		mIsEnable = true;
	}

    /// <summary>
    /// 警告用ダイアログのボタンコールバック.
    /// </summary>
	private void WarningDialogClose()
	{
		SingletonMonoBehaviour<UIManager>.Instance.Pop();
        mIsEnable = true;
	}

    /// <summary>
    /// 確認用テキストを表示.
    /// </summary>
    private void ConfirmInput()
    {
        // 確認用ウィンドウ
        UIArgument arg = new TalkWindowUIController.Argument(mTalkerName,
                                                             string.Format(mConfirmTextFormat, mInputText),
															 mTalkerLikabilityDegreeRate,
                                                             Define.UI.Talk.WindowTypeEnum.Normal,
                                                             Define.UI.Talk.WindowLocationTypeEnum.NormalLeft,
                                                             mTalkerNode,
                                                             ShowChoiceWindow);

		mTalkWindowUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, arg) as TalkWindowUIController;
    }

    /// <summary>
    /// 入力確認の選択肢ウィンドウ.
    /// </summary>
    private void ShowChoiceWindow()
    {
        // ウィンドウ右下あたりに決定
        Vector3 local_pos = mTalkWindowUIController.LocalPosition;
        Vector2 window_size = mTalkWindowUIController.Size;

        local_pos.x += (window_size.x / 2.0f);
        local_pos.y -= (window_size.y / 2.0f);

        string[] choices = new string[]{SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001)};
        UIArgument arg = new ChoicesWindowUIController.Argument(choices,
                                                                (index) =>
                                                                {
                                                                    // Closes both the choice window and the confirmation
                                                                    // talk window.
                                                                    SingletonMonoBehaviour<UIManager>.Instance.Pop();
                                                                    SingletonMonoBehaviour<UIManager>.Instance.Pop();

																	// Index 0 is the first choice; any other choice
																	// reopens the input field.
																	if (index == 0)
                                                                    {
                                                                        // Yes
                                                                        End();
                                                                    }
                                                                    else
                                                                    {
																		// No
                                                                        mIsEnable = true;
                                                                    }
                                                                },
                                                                1,
                                                                local_pos);

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ChoicesWindow, arg);
    }

	/// <summary>
	/// NGワードチェック.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	private bool CheckNgWords(string text)
	{
		if(mNgWords == null)
		{
			return false;
		}

		for(var i = 0; i < mNgWords.Length; ++i)
		{
			// Only an exact, case-sensitive match counts, so a banned word inside a longer name is
			// not caught.
			if(mNgWords[i].Equals(text))
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// 終了時の処理.
    /// </summary>
	private void End()
	{
		// The callback gets the entered text, or null after a cancel when empty input is allowed.
		if(mEndCallback != null)
		{
			mEndCallback(mInputText);
		}
	}
}

/// <summary>
/// 数値を設定し、選択した数値を返すUI
/// </summary>
public class SelectNumDialogUIController : UIController
{
	//--------------------------------------------
	//- メンバ変数
	//--------------------------------------------
	/// <summary>
	/// ダイアログの情報
	/// </summary>
	private DialogUIPartController mDialogUIPartController = null;

	/// <summary>
	/// 確認ダイアログを出すかどうか
	/// </summary>
	private bool mIsConfirm;

	/// <summary>
	/// 確認ダイアログのテキスト(&#123;0&#125;：数値)
	/// </summary>
	private string mConfirmText;

	/// <summary>
	/// 決定した時のコールバック関数
	/// </summary>
	private System.Action<int> mPositiveCallback = null;

	/// <summary>
	/// キャンセル時のコールバック関数
	/// </summary>
	private System.Action mNegativeCallback = null;

	//--------------------------------------------
	//- 内部クラス
	//--------------------------------------------
	/// <summary>
	/// 引数
	/// </summary>
	public class Argument : UIArgument
	{
		/// <summary>
		/// Carries the header and message, the min and max for the dialog's number selector, the
		/// confirmation switch with its format text, and both callbacks.
		/// </summary>
		public Argument(string header_text, string text, int min, int max, bool is_confirm, string confirm_text, System.Action<int> positive_callback, System.Action negative_callback)
		{
			HeaderText = header_text;
			DialogText = text;
			MinNum = min;
			MaxNum = max;
			IsConfirm = is_confirm;
			ConfirmText = confirm_text;
			PositiveCallback = positive_callback;
			NegativeCallback = negative_callback;
		}

		/// <summary>
		/// ヘッダーテキスト
		/// </summary>
		public string HeaderText { get; private set; }

		/// <summary>
		/// ダイアログに表示するメッセージ
		/// </summary>
		public string DialogText { get; private set; }

		/// <summary>
		/// 値の最小値
		/// </summary>
		public int MinNum { get; private set; }

		/// <summary>
		/// 値の最大値
		/// </summary>
		public int MaxNum { get; private set; }

		/// <summary>
		/// 確認ダイアログを出すかどうか
		/// </summary>
		public bool IsConfirm { get; private set; }

		/// <summary>
		/// 確認ダイアログのテキスト(&#123;0&#125;：数値)
		/// </summary>
		public string ConfirmText { get; private set; }

		/// <summary>
		/// 決定した時のコールバック関数
		/// </summary>
		public System.Action<int> PositiveCallback { get; private set; }

		/// <summary>
		/// キャンセル時のコールバック関数
		/// </summary>
		public System.Action NegativeCallback { get; private set; }
	}

	//--------------------------------------------
	//- パブリック関数
	//--------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Initialize(UIArgument arg)
	{
		// The part is created, attached and registered as the action target, and Initialize stops
		// here if the factory result is not a DialogUIPartController.
		mDialogUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, this.transform) as DialogUIPartController;
		AttachUIParts(mDialogUIPartController);
		RegisterActionTargetUIPart(mDialogUIPartController, true);

		if (mDialogUIPartController == null)
		{
			return;
		}

		mDialogUIPartController.Initialize();

		// A null or wrongly typed argument leaves the dialog initialized but not shown, with every
		// callback null.
		var self_argument = arg as Argument;
		if (self_argument != null)
		{
			mIsConfirm = self_argument.IsConfirm;
			mConfirmText = self_argument.ConfirmText;
			mPositiveCallback = self_argument.PositiveCallback;
			mNegativeCallback = self_argument.NegativeCallback;

			string[] buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003) };
			// Submit goes to ShowConfirmDialog and cancel goes straight to the caller's negative
			// callback; the chosen value is held in SelectNum.
			mDialogUIPartController.ShowSelectNum(self_argument.HeaderText, self_argument.DialogText, self_argument.MinNum, self_argument.MaxNum, buttons, ShowConfirmDialog, mNegativeCallback);
		}
	}

	/// <summary>
	/// 確認ダイアログを表示
	/// </summary>
	private void ShowConfirmDialog()
	{
		// The confirmation reuses the same dialog part; its cancel also calls mNegativeCallback,
		// so the caller gets the same call whether cancel came at the first step or the second.
		if (mIsConfirm == true)
		{
			string[] buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };
			// The confirmation text is formatted with the selected number.
			mDialogUIPartController.ShowFullText(string.Format(mConfirmText, mDialogUIPartController.SelectNum), buttons,
			() =>
			{
				// SelectNum is read when the second submit fires, after the confirmation text has
				// replaced the selector.
				mPositiveCallback?.Invoke(mDialogUIPartController.SelectNum);
			}, mNegativeCallback);
		}
		else
		{
			// Without confirmation, the first submit returns the number at once; a null callback
			// is skipped.
			mPositiveCallback?.Invoke(mDialogUIPartController.SelectNum);
		}
	}
}

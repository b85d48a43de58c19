/// <summary>
/// 項目の所持数とコンフィグを表示し、選択した所持数を返すUI
///  ※ここで取得出来る所持数は「0」もあり得る
/// </summary>
public class SelectItemCountDialogUIController : UIController
{
	//--------------------------------------------
	//- メンバ変数
	//--------------------------------------------
	/// <summary>
	/// ダイアログの情報
	/// </summary>
	private DialogUIPartController mDialogUIPartController = null;

	/// <summary>
	/// アイテム
	/// </summary>
	private ItemModel mItem = null;

	/// <summary>
	/// 確認ダイアログを出すかどうか
	/// </summary>
	private bool mIsConfirm;

	/// <summary>
	/// 確認ダイアログのテキスト(&#123;0&#125;：アイテム名・&#123;1&#125;：数量)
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
		/// Bundles everything Initialize needs: the item, the count range for the dialog, the
		/// message, whether a second confirmation step is shown, its format text and both
		/// callbacks.
		/// </summary>
		public Argument(ItemModel item, int min_count, int max_count, string text, bool is_confirm, string confirm_text, System.Action<int> positive_callback, System.Action negative_callback)
		{
			Item = item;
			MinCount = min_count;
			MaxCount = max_count;
			DialogText = text;
			IsConfirm = is_confirm;
			ConfirmText = confirm_text;
			PositiveCallback = positive_callback;
			NegativeCallback = negative_callback;
		}

		/// <summary>
		/// アイテム
		/// </summary>
		public ItemModel Item { get; private set; }

		/// <summary>
		/// 値の最小値
		/// </summary>
		public int MinCount { get; private set; }

		/// <summary>
		/// 値の最大値
		/// </summary>
		public int MaxCount { get; private set; }

		/// <summary>
		/// ダイアログに表示するメッセージ
		/// </summary>
		public string DialogText { get; private set; }

		/// <summary>
		/// 確認ダイアログを出すかどうか
		/// </summary>
		public bool IsConfirm { get; private set; }

		/// <summary>
		/// 確認ダイアログのテキスト(&#123;0&#125;：アイテム名・&#123;1&#125;：数量)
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
		// The part is created, attached and registered as the action target before the null check,
		// so a failed cast ends Initialize with nothing shown.
		mDialogUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, this.transform) as DialogUIPartController;
		AttachUIParts(mDialogUIPartController);
		RegisterActionTargetUIPart(mDialogUIPartController, true);

		if (mDialogUIPartController == null)
		{
			return;
		}

		mDialogUIPartController.Initialize();

		// If arg is not this class's Argument, the dialog is initialized but never shown and every
		// callback stays null.
		var self_arg = arg as Argument;
		if (self_arg != null)
		{
			mItem = self_arg.Item;
			mIsConfirm = self_arg.IsConfirm;
			mConfirmText = self_arg.ConfirmText;
			mPositiveCallback = self_arg.PositiveCallback;
			mNegativeCallback = self_arg.NegativeCallback;

			string[] buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003) };
			// Submit goes to ShowConfirmDialog and cancel straight to the caller's negative
			// callback. The min and max counts go to the dialog, which holds the chosen count in
			// SelectNum; the class summary notes that this count can be 0.
			mDialogUIPartController.ShowItem(self_arg.DialogText, mItem, false, self_arg.MinCount, self_arg.MaxCount, false, -1, false, -1, buttons, ShowConfirmDialog, mNegativeCallback);
		}
	}

	/// <summary>
	/// 確認ダイアログを表示
	/// </summary>
	private void ShowConfirmDialog()
	{
		// With confirmation on, the same dialog part switches to full-text mode and the positive
		// callback waits for a second submit; with it off, the count is returned at once.
		if (mIsConfirm == true)
		{
			string[] buttons = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };
			// mConfirmText takes the item name as {0} and the count as {1}; for example "Use {0}
			// x{1}?" with an item named Potion and a count of 3 becomes "Use Potion x3?". Cancel
			// at this step also calls mNegativeCallback.
			mDialogUIPartController.ShowFullText(string.Format(mConfirmText, mItem.Name, mDialogUIPartController.SelectNum), buttons,
			() =>
			{
				// SelectNum is read again when the second submit fires, not captured when the
				// confirmation text was built.
				mPositiveCallback?.Invoke(mDialogUIPartController.SelectNum);
			}, mNegativeCallback);
		}
		else
		{
			// The null-conditional call makes a missing positive callback a no-op.
			mPositiveCallback?.Invoke(mDialogUIPartController.SelectNum);
		}
	}
}

using UnityEngine;

/// <summary>
/// テキストのみのダイアログ.
/// </summary>
public class TextDialogUIController : AbstractDialogUIController {

	/// <summary>
	/// 特殊ボタンの定数.
	/// </summary>
	private static readonly int SPECIAL_BUTTON = 9;

	#region Virtual Methods

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void Initialize(UIArgument arg) {
		// The part is attached and registered before the null check, so a failed cast still passes
		// null to both calls.
		mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, transform) as DialogUIPartController;
		AttachUIParts(mDialog);
		RegisterActionTargetUIPart(mDialog);

		if (mDialog == null) {
			return;
		}

		mDialog.Initialize();

		Argument a = arg as Argument;
		if (a != null) {
			// Whether a special callback was supplied decides between the two-choice layout and
			// the three-button layout bound to SPECIAL_BUTTON.
			if (a.SelectedSpecialCallback == null) {
				// 2択の時.
				mDialog.ShowFullText(a.Text, a.ButtonInfoTexts, a.SelectedPositiveCallback, a.SelectedNegativeCallback);

			} else {
				// 特殊ボタン押下の時、ボタン行と呼称が3種類になる.
				mDialog.ShowFullText(a.Text, a.ButtonInfoTexts, SPECIAL_BUTTON, a.SelectedPositiveCallback, a.SelectedNegativeCallback, a.SelectedSpecialCallback);
			}
		}
	}

	/// <summary>
	/// 入力ボタン押下.
	/// </summary>
	/// <param name="buttons">Buttons.</param>
	public override void InputButtonDownCallback(InputButtonModel buttons) {
		// The base class handles submit and cancel first; the special button is checked
		// independently, so one press carrying several buttons can fire more than one action.
		base.InputButtonDownCallback(buttons);

		if (buttons.Has(SPECIAL_BUTTON)) {
			// mDialog is not null-checked here, so this throws if Initialize could not create the
			// dialog part.
			mDialog.SpecialAction();

			// The special button reuses the dialog's submit sound and honours the same mute flag,
			// so it sounds like a confirm.
			if (!mDialog.IsSubmitSeOff &&
				mDialog.SubmitSE != Define.Sound.SEEnum.None) {

				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitSE);
			}
		}
	}

	#endregion // Virtual Methods

	/// <summary>
	/// テキスト付きのダイアログの引数.
	/// </summary>
	public class Argument : UIArgument {


		#region Accessor
		/// <summary>
		/// テキスト.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; private set; }

		/// <summary>
		/// ボタンの情報.
		/// </summary>
		/// <value>The information texts.</value>
		public string[] ButtonInfoTexts { get; private set; }

		/// <summary>
		/// ポジティブ選択時のコールバック.
		/// </summary>
		/// <value>The selected positive callback.</value>
		public System.Action SelectedPositiveCallback { get; private set; }

		/// <summary>
		/// ネガティブ選択時のコールバック.
		/// </summary>
		/// <value>The selected negative callback.</value>
		public System.Action SelectedNegativeCallback { get; private set; }

		/// <summary>
		/// 特殊ボタン押下時のコールバック.
		/// </summary>
		/// <value>The selected special callback.</value>
		public System.Action SelectedSpecialCallback { get; private set; }
		#endregion // Accessor

		#region Constructor

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="button_info_texts">Buttons info texts.</param>
		/// <param name="selected_positive_callback">Selected positive callback.</param>
		/// <param name="selected_negative_callback">Selected negative callback.</param>
		/// <param name="selected_special_callback">Selected special callback.</param>
		public Argument(string text,
			          string[] button_info_texts,
			          System.Action selected_positive_callback,
			          System.Action selected_negative_callback = null,
			          System.Action selected_special_callback = null) {

			Text = text;
			ButtonInfoTexts = button_info_texts;
			SelectedPositiveCallback = selected_positive_callback;
			SelectedNegativeCallback = selected_negative_callback;
			// Defaults to null, which selects the plain two-choice dialog.
			SelectedSpecialCallback = selected_special_callback;
		}

		#endregion // Constructor
	}
}

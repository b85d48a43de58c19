/*
 * Shows a language picker: a sort-list window filled with localized language names, its cursor on
 * the current language, and a two-button guide. Picking an entry unloads the old language's text
 * bundle, stores and saves the new option language, and sets up the text and NG word masters
 * again, while the screen stays open. The Argument's completion callback runs only when the screen
 * closes. LANGUAGE_TYPES and the name array built in Initialize are matched by position, so both
 * must keep the same order and length.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語選択UIコントローラ
/// </summary>
public class SelectLanguageUIController : UIController
{
	//--------------------------------------------
	//- 定数・列挙子（キーはすべて大文字で記載）
	//--------------------------------------------
	/// <summary>
	/// 表示ボタン
	/// </summary>
	private static readonly int[] BUTTUN_INFO_BUTTONS = new int[] { SUBMIT_BUTTON, CANCEL_BUTTON };

	/// <summary>
	/// 言語
	/// </summary>
	private static readonly Define.Option.LanguageTypeEnum[] LANGUAGE_TYPES = new Define.Option.LanguageTypeEnum[]
	{
		Define.Option.LanguageTypeEnum.AMERICAN_ENGLISH, Define.Option.LanguageTypeEnum.FRENCH, Define.Option.LanguageTypeEnum.SPANISH, Define.Option.LanguageTypeEnum.LATIN_AMERICAN_SPANISH, Define.Option.LanguageTypeEnum.ITALIAN, Define.Option.LanguageTypeEnum.GERMAN, Define.Option.LanguageTypeEnum.TRADITIONAL_CHINESE, Define.Option.LanguageTypeEnum.SIMPLIFIED_CHINESE, Define.Option.LanguageTypeEnum.KOREAN
	};

	//--------------------------------------------
	//- メンバ変数
	//--------------------------------------------
	/// <summary>
	/// ソートリスト
	/// </summary>
	private SortListUIPartController mSortListWindow = null;

	/// <summary>
	/// ボタンインフォメーション
	/// </summary>
	private ButtonInformationController mButtonInformationController = null;

	/// <summary>
	/// 完了時のコールバック
	/// </summary>
	private System.Action mCompleteCallback;

	// 内部クラス
	/*********************************************/

	/// <summary>
	/// 引数
	/// </summary>
	public class Argument : UIArgument
	{
		public Argument(System.Action complete_callback)
		{
			CompleteCallback = complete_callback;
		}

		/// <summary>
		/// 完了時のコールバック
		/// </summary>
		public System.Action CompleteCallback { get; private set; }
	}

	// パブリック関数
	/*********************************************/
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(UIArgument arg)
	{
		mSortListWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.SortList, this.transform) as SortListUIPartController;
		AttachUIParts(mSortListWindow);
		RegisterActionTargetUIPart(mSortListWindow, true);

		if (mSortListWindow != null)
		{
			string title = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0000);
			// Names follow the order of LANGUAGE_TYPES, not the order of the text IDs: the fourth
			// entry, ID_1726_0009, lines up with LATIN_AMERICAN_SPANISH, and the IDs resume at
			// ID_1726_0004 for ITALIAN.
			var language_names = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0001),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0002),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0003),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0009),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0004),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0005),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0006),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0007),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1726_0008)
			};

			// UserManagerから取得した言語をList対応させる
			Define.Option.LanguageTypeEnum current_language = SingletonMonoBehaviour<UserManager>.Instance.Option.Language;
			// When the stored option is None, the language from GetLanguageTypeFromSteamAPI is
			// used only to place the cursor; the option itself is not written here.
			if (current_language == Define.Option.LanguageTypeEnum.None)
			{
				current_language = SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguageTypeFromSteamAPI();
			}
			// IndexOf returns -1 for any language that is not among the nine in LANGUAGE_TYPES,
			// and that -1 is passed on as the initial index.
			int index = System.Array.IndexOf(LANGUAGE_TYPES, current_language);
			// OnButtonSubmitAction receives the index of the chosen row, which is the same index
			// in LANGUAGE_TYPES.
			mSortListWindow.Initialize(title, language_names, index, OnButtonSubmitAction);
		}

		// 各共通コントローラ初期化
		Argument self_argument = arg as Argument;
		if (self_argument != null)
		{
			mCompleteCallback = self_argument.CompleteCallback;
		}

		string[] informations = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003) };
		// With no sort list the guide is built with a null root; it gets one slot per entry in
		// BUTTUN_INFO_BUTTONS, two here, matching the two labels.
		mButtonInformationController = new ButtonInformationController((mSortListWindow == null) ? null : mSortListWindow.ButtonInfoRoot, BUTTUN_INFO_BUTTONS.Length);
		mButtonInformationController.SetButtonInformations(informations, BUTTUN_INFO_BUTTONS);
	}

	/// <summary>
	/// UI終了時のコールバック
	/// </summary>
	protected override void ClosedCallback()
	{
		// Runs on close rather than on each selection, so the caller is notified once however many
		// languages were picked.
		if (mCompleteCallback != null)
		{
			mCompleteCallback.Invoke();
		}
	}

	// プライベート関数
	/*********************************************/
	/// <summary>
	/// 決定ボタン処理
	/// </summary>
	private void OnButtonSubmitAction(int index)
	{
		// アニメーション中は処理しない
		if (index == -1)
		{
			// Returning here also keeps -1 from being used as an index into LANGUAGE_TYPES.
			return;
		}

		// 言語に応じて切り替え
		SingletonMonoBehaviour<AssetBundleManager>.Instance.Unload(Define.Text.RESOURCE_PATH, Define.System.Extension.BYTES, SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage(), true);
		// Order matters: the unload above calls GetLanguage() while Option.Language still holds
		// the old value, so the old language's bundle is the one released.
		SingletonMonoBehaviour<UserManager>.Instance.Option.Language = LANGUAGE_TYPES[index];
		// Both masters are set up only after Language has been changed and saved, so they run with
		// the new option value in place.
		SingletonMonoBehaviour<UserManager>.Instance.TrySaveOptionModel();
		SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.Setup();
		SingletonMonoBehaviour<MasterManager>.Instance.NgWordMaster.Setup();
	}
}

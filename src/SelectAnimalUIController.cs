/*
 * Builds a menu screen that reuses the shared menu part, hides every sub-panel except the first
 * animal list, fills that list with the animals from its Argument and adds a button guide. The
 * Argument's callback goes to the animal list and is also kept here, so a cancel press can pop
 * this screen and report null. InputButtonDownCallback does nothing until Initialize has stored
 * the menu part. The guide offers only cancel when the list reports no animals, otherwise submit
 * and cancel.
 */
using UnityEngine;

public class SelectAnimalUIController : UIController
{
	//--------------------------------------------
	//- メンバ変数
	//--------------------------------------------
	/// <summary>
	/// 家族情報
	/// </summary>
	private MenuUIPartController mMenuUIPartController = null;

	/// <summary>
	/// Animal list taken from inside the menu part rather than created separately; it gets the
	/// animals, the callback and the action-target registration.
	/// </summary>
	private AnimalListMenuUIPartController mAnimalListMenuUIPartController = null;
	/// <summary>
	/// Button guide created under this screen's own transform, separate from the menu part.
	/// </summary>
	private ButtonGridUIPartController mButtonGrid = null;

	/// <summary>
	/// 選択確定時の処理
	/// </summary>
	private System.Action<AnimalModel> mSelectedCallback = null;

	//--------------------------------------------
	//- 内部クラス
	//--------------------------------------------
	public class Argument : UIArgument
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="animals">動物リスト</param>
		/// <param name="selected_callback">選択確定時の処理</param>
		public Argument(AnimalModel[] animals, System.Action<AnimalModel> selected_callback)
		{
			Animals = animals;
			SelectedCallback = selected_callback;
		}

		/// <summary>
		/// 動物リスト
		/// </summary>
		public AnimalModel[] Animals { get; private set; }

		/// <summary>
		/// 選択確定時の処理
		/// </summary>
		public System.Action<AnimalModel> SelectedCallback { get; private set; }
	}

	//--------------------------------------------
	//- パブリック関数
	//--------------------------------------------
	/// <summary>
	/// 初期化関数
	/// </summary>
	/// <param name="arg">各画面の初期化に必要な引数情報</param>
	public override void Initialize(UIArgument arg)
	{
		// メニューの設定
		mMenuUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Menu, this.transform) as MenuUIPartController;
		AttachUIParts(mMenuUIPartController);

		if (mMenuUIPartController != null)
		{
			mMenuUIPartController.Initialize(false);
			// メニューに家族を表示
			mMenuUIPartController.SetTitle(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1209_0000));
		}

		// 一旦メニューは全部非表示にする
		SystemUtility.Deactivate(mMenuUIPartController.MiniMapMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.MenuStatusUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.AnimalListMenuUIPartController2);
		SystemUtility.Deactivate(mMenuUIPartController.VillagerListMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.HelperListMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.ImportantListMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.CalendarMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.QuestListMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.AchievementListMenuUIPartController);
		SystemUtility.Deactivate(mMenuUIPartController.SystemMenuUIPartController);

		mAnimalListMenuUIPartController = mMenuUIPartController.AnimalListMenuUIPartController1;
		AttachUIParts(mAnimalListMenuUIPartController);
		// Only the animal list is registered as an action target here; the menu part and the
		// button guide are not registered.
		RegisterActionTargetUIPart(mAnimalListMenuUIPartController, true);

		// Starts true, so a missing or wrongly typed argument, or a missing list, leaves a
		// cancel-only guide.
		bool is_empty_animals = true;
		Argument self_argument = arg as Argument;
		if (self_argument != null)
		{
			mSelectedCallback = self_argument.SelectedCallback;
			if (mAnimalListMenuUIPartController != null)
			{
				// The caller's callback goes to the list as well as into mSelectedCallback; in
				// this controller it is invoked only on cancel.
				mAnimalListMenuUIPartController.Initialize(true, self_argument.SelectedCallback);
				mAnimalListMenuUIPartController.SetAnimals(self_argument.Animals);
				// Read after SetAnimals, so the value reflects the array that was just supplied.
				is_empty_animals = mAnimalListMenuUIPartController.IsEmptyAnimals;
			}
		}

		// ボタンガイド
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, this.transform) as ButtonGridUIPartController;
		AttachUIParts(mButtonGrid);

		if (mButtonGrid != null)
		{
			mButtonGrid.Initialize();

			// Empty case: one label paired with CANCEL_BUTTON; otherwise two labels paired by
			// position with SUBMIT_BUTTON and CANCEL_BUTTON.
			if (is_empty_animals == true)
			{
				mButtonGrid.SetButtonInformations(new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) }, new int[] { CANCEL_BUTTON });
			}
			else
			{
				mButtonGrid.SetButtonInformations(new string[] {
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0021),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
			}, new int[] { SUBMIT_BUTTON, CANCEL_BUTTON });
			}
		}
	}

	/// <summary>
	/// ボタン処理終了後の入力を受け取る
	/// </summary>
	/// <param name="buttons">ボタン番号</param>
	public override void InputButtonDownCallback(InputButtonModel buttons)
	{
		// Base handling always runs first, even before Initialize has stored the menu part.
		base.InputButtonDownCallback(buttons);

		if (mMenuUIPartController == null)
		{
			return;
		}

		// Only cancel is checked here.
		if (buttons.Has(CANCEL_BUTTON) == true)
		{
			// Pop is requested before the callback runs; the null argument tells the caller that
			// no animal was chosen.
			SingletonMonoBehaviour<UIManager>.Instance.Pop();

			if (mSelectedCallback != null)
			{
				mSelectedCallback.Invoke(null);
			}
		}
	}
}

/*
 * Runs the title screen menu: a vertical list of buttons whose labels and actions come from two
 * parallel arrays, chosen by whether a save file exists in any of slots 0 to 3. UpdateCursor
 * attaches a pointer cursor to the selected button. Keyboard input moves mCursorIndex with
 * wrap-around, and SubmitAction runs the action at that index. Mouse hover sets the same index and
 * a click submits it, so both inputs share one selection. IsButtonProc is set by the start action
 * and cleared in LateUpdate, so later button actions in the same frame return early.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TitleTopUIPartController : UIPartController
{
	/// <summary>
	/// Only Start and Length are read, to derive cursor bounds; the button order comes from
	/// mButtonActions.
	/// </summary>
	private enum Contents
	{
		None = -1,
		Start,
		Load,
		Configue,
		GraphicOption,
		KeyConfig,
		Length
	}

	[SerializeField]
	private Define.Sound.SEEnum mSubmitStartSE = Define.Sound.SEEnum.None;
	[SerializeField]
	private Define.Sound.SEEnum mSubmitOtherSE = Define.Sound.SEEnum.None;

	public Define.Sound.SEEnum SubmitStartSE { get { return mSubmitStartSE; } }
	public Define.Sound.SEEnum SubmitOtherSE { get { return mSubmitOtherSE; } }

	private CursorUIPartController mCursor = null;
	private int mCursorIndex = 0;
	private int mCursorIndexMax = 0;

	[SerializeField]
	private ButtonController[] mButtons = null;

	[SerializeField]
	private Text mTextCaution = null;

	[SerializeField]
	private RawImage mGameLogoImage = null;

	private int[] mButtonTextIds = null;
	private Action[] mButtonActions = null;

	private bool IsButtonProc = false;

	public void Initialize()
	{
		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
		mCursor.ToFingerOnly();

		bool saveExist = false;
		// Each slot index 0 to 3 is cast to SlotEnum and checked; the first existing save enables
		// the Load entry.
		for(int i = 0; i < 4; i++)
		{
			if(SingletonMonoBehaviour<SaveDataManager>.Instance.IsExist(Define.System.Save.SlotToFileName((Define.System.Save.SlotEnum)i)))
			{
				saveExist = true;
				break;
			}
		}

		if(!saveExist)
		{
			mCursorIndex = 0;
			// Five entries without a save, so the last valid index is Length - 1 = 4, and the
			// cursor starts on Start.
			mCursorIndexMax = (int)Contents.Length - 1;

			// Text IDs and actions are parallel: the label at each index belongs to the action at
			// the same index.
			mButtonTextIds = new int[]
			{
				Define.Text.UI.ID_1000_0001,
				Define.Text.UI.ID_1727_0000,
				Define.Text.UI.ID_1725_0000,
				Define.Text.UI.ID_1726_0000,
				Define.Text.UI.ID_1000_0005,
			};
			
			mButtonActions = new Action[]
			{
				StartButtonAction,
				KeyConfigButtonAction,
				GraphicOptionButtonAction,
				SelectLanguageButtonAction,
				GameEndButtonAction,
			};
		}
		else
		{
			// With a save there are six entries, so the maximum index is Length = 5, and the
			// cursor starts at Start + 1 = 1, the Load entry.
			mCursorIndex = (int)Contents.Start + 1;
			mCursorIndexMax = (int)Contents.Length;

			mButtonTextIds = new int[]
			{
				Define.Text.UI.ID_1000_0001,
				Define.Text.UI.ID_1000_0002,
				Define.Text.UI.ID_1727_0000,
				Define.Text.UI.ID_1725_0000,
				Define.Text.UI.ID_1726_0000,
				Define.Text.UI.ID_1000_0005,
			};
			
			mButtonActions = new Action[]
			{
				StartButtonAction,
				LoadButtonAction,
				KeyConfigButtonAction,
				GraphicOptionButtonAction,
				SelectLanguageButtonAction,
				GameEndButtonAction,
			};
		}

		SetupTexts();

		UpdateCursor();

		mIsCancelSeOff = true;

		for(int i = 0; i < mButtons.Length; i++)
		{
			if(mButtons[i] == null)
			{
				continue;
			}

			// Copy the loop variable: a C# for loop shares one i across iterations, so capturing i
			// directly would make every hover handler see mButtons.Length.
			int index = i;

			mButtons[i].OnClickAction = (controller) =>
			{
				// A click submits whatever mCursorIndex holds, which the hover handler has already
				// moved to this button.
				SubmitAction();
			};

			mButtons[i].OnEnterAction = (controller) =>
			{
				// Plays the cursor sound only when hovering moves the selection to a different
				// button.
				if(mCursorIndex != index)
				{
					PlayCursorSound();
				}

				mCursorIndex = index;
				UpdateCursor();
			};
		}

		IsButtonProc = false;
	}

	public override void MoveUpAction()
	{
		mIsCursorUpSeOff = false;

		// With a maximum index of 0 there is only one entry to select, so the cursor sound stays
		// off and nothing moves.
		if(mCursorIndexMax == 0)
		{
			mIsCursorUpSeOff = true;
			return;
		}

		mCursorIndex--;

		// Wraps from the top entry to the last one, e.g. from 0 to 5 when a save exists.
		if(mCursorIndex < 0)
		{
			mCursorIndex = mCursorIndexMax;
		}

		UpdateCursor();
	}

	public override void MoveDownAction()
	{
		mIsCursorDownSeOff = false;

		if(mCursorIndexMax == 0)
		{
			mIsCursorDownSeOff = true;
			return;
		}

		mCursorIndex++;

		if(mCursorIndex > mCursorIndexMax)
		{
			mCursorIndex = 0;
		}

		UpdateCursor();
	}

	public override void SubmitAction()
	{
		if(mCursorIndex < 0 || mCursorIndex >= mButtonActions.Length)
		{
			return;
		}

		Action action = mButtonActions[mCursorIndex];
		if(action != null)
		{
			action();
		}
	}

	private void UpdateCursor()
	{
		// Attaches the cursor to the selected button; when the button array, that button or the
		// cursor is missing, the cursor is hidden instead.
		if(mButtons != null && mButtons[mCursorIndex] != null && mCursor != null)
		{
			SystemUtility.Activate(mCursor);
			mCursor.ToFingerOnly();
			mButtons[mCursorIndex].SetCursor(mCursor.transform);
		}
		else
		{
			SystemUtility.Deactivate(mCursor);
		}
	}

	private void SetupTexts()
	{
		int activeButtonNum = 0;
		// Labels and activates one button per text ID, then deactivates the rest, so mButtons must
		// hold at least as many entries as mButtonTextIds. This runs again after a language
		// change, so the labels are fetched anew.
		for(; activeButtonNum < mButtonTextIds.Length; activeButtonNum++)
		{
			mButtons[activeButtonNum].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mButtonTextIds[activeButtonNum]));
			SystemUtility.Activate(mButtons[activeButtonNum]);
		}

		for(; activeButtonNum < mButtons.Length; activeButtonNum++)
		{
			SystemUtility.Deactivate(mButtons[activeButtonNum]);
		}

		if(mTextCaution != null)
		{
			mTextCaution.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1000_0004);
		}

		UpdateTextFont();
	}

	private void StartButtonAction()
	{
		if(IsButtonProc)
		{
			return;
		}

		// Only the start action sets this flag, and LateUpdate clears it, so it blocks further
		// button actions in the same frame only.
		IsButtonProc = true;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitStartSE);

        if(!SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.EndUserLicenseAgreement && !SingletonMonoBehaviour<SaveDataManager>.Instance.IsExist())
        {// EULA 同意前かつセーブファイルが存在しない
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ParentalControl, new ParentalControlUIController.Argument(
               decision_callback: ()=>
               {
                   // The agreement is recorded first, so a later start skips this dialog.
                   SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.SetEndUserLicenseAgreement(true);

                   // Same new-game sequence as the else branch: a fresh user model on the farm
                   // map, event 10000001 queued, then the event scene with no save slot.
                   SingletonMonoBehaviour<UserManager>.Instance.GenerateNewUserModel();
			       SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = Define.Map.ID_FARM;
			       SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(10000001);
			       SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
               },
               cancel_callback: ()=>
               {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop();
               }
            ));
        }
        else
        {// EULA 同意済みまたはセーブファイルが存在する
		    SingletonMonoBehaviour<UserManager>.Instance.GenerateNewUserModel();
		    SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = Define.Map.ID_FARM;
		    SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(10000001);
		    SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
        }
	}

	private void LoadButtonAction()
	{
		if(IsButtonProc)
		{
			return;
		}

		// Unlike the start action, this does not set IsButtonProc.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitOtherSE);
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Save, new SaveUIController.Argument(type: SaveUIController.TypeEnum.Load, addVillagerInfoButton: false));
	}

	private void SelectLanguageButtonAction()
	{
		if(IsButtonProc)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitOtherSE);
		// CompleteSelectLanguage reruns SetupTexts, so the labels switch to the chosen language.
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.SelectLanguage, new SelectLanguageUIController.Argument(CompleteSelectLanguage));
	}

	private void GraphicOptionButtonAction()
	{
		if(IsButtonProc)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitOtherSE);
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.GraphicOption, null);
	}

	private void KeyConfigButtonAction()
	{
		if(IsButtonProc)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitOtherSE);
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.KeyConfig, null);
	}

	private void CompleteSelectLanguage()
	{
		SetupTexts();
	}

	private void GameEndButtonAction()
	{
		Application.Quit();
	}

	private void LateUpdate()
	{
		if(IsButtonProc)
		{
			IsButtonProc = false;
		}
	}
}

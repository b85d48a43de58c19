/*
 * A three-button consent panel that shares one cursor index between pad or keyboard navigation
 * (the Move, Submit and Cancel overrides) and pointer events. Initialize must run first: it stores
 * both callbacks, creates the cursor, fills the texts and wires every button's click and hover
 * handlers. SubmitAction reads the cursor index to open the PP screen, run the disagree callback
 * or run the agree callback. Cancel runs the disagree callback directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ParentalControlUIPartController : UIPartController {
	[SerializeField]
	private Text mTitleText;

	[SerializeField]
	private Text mInfoText;

	[SerializeField]
	private VolumeButtonController[] mButtons;

	CursorUIPartController mCursor;
	int mCursorIndex;

	Action mAgreeCallback;
	Action mDisagreeCallback;

	/// <summary>
	/// Values double as indices into mButtons, so the inspector order must be PP, Disagree, Agree.
	/// </summary>
	enum ButtonType {
		PP = 0,
		Disagree,
		Agree,
	}

	public void Initialize(Action agree_callback, Action disagree_callback) {
		mAgreeCallback = agree_callback;
		mDisagreeCallback = disagree_callback;

		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
		mCursor.ToNomal();

		mCursorIndex = 0;
		mButtons[mCursorIndex].SetCursor(mCursor.transform);

		mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1724_0012);
        mInfoText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1724_0013);
		mButtons[(int)ButtonType.PP].SetTitle(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1724_0015));
        mButtons[(int)ButtonType.Disagree].SetTitle(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1724_0002));
        mButtons[(int)ButtonType.Agree].SetTitle(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1724_0001));

        for (int i = 0; i < mButtons.Length; ++i) {
			if (mButtons[i] == null) {
				continue;
			}

			// The for variable is shared across iterations, so each hover lambda captures this
			// per-iteration copy instead; without it every button would report mButtons.Length.
			int button_index = i;
			mButtons[i].OnClickEvent = () =>
			{
				OnButtonClickEvent();
			};

			mButtons[i].OnEnterEvent = () =>
			{
				OnButtonEnterEvent(button_index);
			};
		}
	}

	public override void MoveUpAction() {
		mIsCursorUpSeOff = false;
		
		// From Disagree or Agree (1 or 2) up always lands on PP. From PP the decrement gives -1,
		// which is clamped back to 0 with the up flag set to mark that the cursor did not move.
		if (mCursorIndex > (int)ButtonType.PP) {
			mCursorIndex = (int)ButtonType.PP;
		} else {
			--mCursorIndex;
		}
		if (mCursorIndex < (int)ButtonType.PP) {
			mIsCursorUpSeOff = true;
			mCursorIndex = (int)ButtonType.PP;
		}
		
		mButtons[mCursorIndex].SetCursor(mCursor.transform);
	}

	public override void MoveDownAction() {
		// Down only moves off PP; from either bottom button it sets the flag and leaves the cursor
		// where it is.
		if (mCursorIndex > (int)ButtonType.PP) {
			mIsCursorDownSeOff = true;
			return;
		}

		mIsCursorDownSeOff = false;

		++mCursorIndex;
		// The clamp matters only if mButtons has a single entry.
		if (mCursorIndex >= mButtons.Length) {
			mIsCursorDownSeOff = true;
			mCursorIndex = mButtons.Length - 1;
		}

		mButtons[mCursorIndex].SetCursor(mCursor.transform);
	}

	public override void MoveLeftAction() {
		mIsCursorLeftSeOff = true;

		// Left moves only from Agree (2) to Disagree (1). In every other case the flag stays set
		// and the cursor is re-placed on the same button.
		if (mCursorIndex == 2) {
			mIsCursorLeftSeOff = false;
			--mCursorIndex;
		}

		mButtons[mCursorIndex].SetCursor(mCursor.transform);
	}

	public override void MoveRightAction() {
		mIsCursorRightSeOff = true;

		if (mCursorIndex == 1) {
			mIsCursorRightSeOff = false;
			++mCursorIndex;
		}

		mButtons[mCursorIndex].SetCursor(mCursor.transform);
	}

	public override void SubmitAction() {
		switch ((ButtonType)mCursorIndex) {
		case ButtonType.PP:
			// The PP screen is given a callback that pops itself off the UI stack, returning to
			// this panel.
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.PP, new EndUserLicenseAgreementUIController.Argument(true, () => {
				SingletonMonoBehaviour<UIManager>.Instance.Pop();
			}));
			break;
		case ButtonType.Disagree:
			if(mDisagreeCallback != null) {
				// Disagree plays mCancelSE itself and suppresses the submit sound, but only when a
				// disagree callback exists.
				mIsSubmitSeOff = true;
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mCancelSE);
				mDisagreeCallback();
			}
			break;
		case ButtonType.Agree:
			if (mAgreeCallback != null) {
				mAgreeCallback();
			}
			break;
		}
	}

	public override void CancelAction() {
		if (mDisagreeCallback != null) {
			mDisagreeCallback();
		}
	}

	private void OnButtonClickEvent() {
		SubmitAction();
	}

	private void OnButtonEnterEvent(int index) {
		// Hovering plays the cursor sound only when the hovered button differs from the current
		// one.
		if(mCursorIndex != index) {
			PlayCursorSound();
		}
		mCursorIndex = index;
		mButtons[mCursorIndex].SetCursor(mCursor.transform);
	}
}

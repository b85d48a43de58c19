/*
 * Runs the placing phase, where the part chosen in the Normal state is moved between background
 * locator slots, turned in 90-degree steps, and then submitted or cancelled. mCurrentIndex is a
 * slot index into the background controller's lists, and -1 means the part has not yet left its
 * home spot. A submit counts as correct only when the slot index equals the part's SelectPartIndex
 * and the turn is a whole multiple of 360 degrees; a correct part is hidden and its background
 * piece is shown. Every submit or cancel requests either the Normal state or, once PutCount
 * reaches the background piece count, the CompletionEvent state.
 */
using UnityEngine;

public class LithographySelectState : IMiniGameState {

	private static readonly int ROTATION_RIGHT = 4;
	private static readonly int ROTATION_LEFT = 3;
	private static readonly int SUBMIT_BUTTON = 7;
	private static readonly int CANCEL_BUTTON = 8;
	private static readonly int VECTOR_EXTENSION = 20;

	/// <summary>
	/// Height added above a locator so the part floats over its slot; a locator at (4,0,0) gives a
	/// target of (4,2,0).
	/// </summary>
	private static readonly Vector3 OFFSET = new Vector3(0f, 2f, 0f);
	private static readonly float ROTATION = 90f;

	private LithographyUIController mUIController;
	private LithographyPartController[] mPartControllers;
	private LithographyBGController mBGController;
	private System.Action<Define.Lithography.StateEnum> mChangeStateCallback;
	private LithographyContentsController mContentsController;
	private int mCurrentIndex;
	private LithographyPartController mCurrentPartController;

	public LithographySelectState(LithographyUIController ui_controller, LithographyPartController[] part_controllers, LithographyBGController bg_controller, System.Action<Define.Lithography.StateEnum> callback, LithographyContentsController contents_controller) {
		mUIController = ui_controller;
		mPartControllers = part_controllers;
		mBGController = bg_controller;
		mChangeStateCallback = callback;
		mContentsController = contents_controller;
	}

	public void BeginCallback() {
		// -1 marks that the part has not yet moved onto any slot.
		mCurrentIndex = -1;
		// Relies on the Normal state having stored the chosen part index before switching here.
		mCurrentPartController = mPartControllers[mContentsController.SelectPartIndex];
		mUIController.SetFingerAnimation(true);
	}

	/// <summary>
	/// Re-reads the part's eased position every frame, so the finger tracks it while it moves.
	/// </summary>
	public void Update() {
		// 指の表示を変更
		mUIController.SetFingerPosition(mCurrentPartController.transform.position);
	}

	public void EndCallback() {}

	public void InputButtonDownCallback(InputButtonModel buttons) {
		if(SingletonMonoBehaviour<InputManager>.Instance.IsMouseButtonDown(30)) {
			InputMouseClickCallback(SingletonMonoBehaviour<InputManager>.Instance.MousePosition);
			return;
		}

		// Direction probes start from the current slot's locator, or from the part itself before
		// its first move.
		Vector3 currentPos = Vector3.zero;
		if(mCurrentIndex == -1) {
			currentPos = mCurrentPartController.transform.position;
		} else {
			currentPos = mBGController.PartLocatorList[mCurrentIndex].transform.position;
		}

		if(buttons.Has(Define.MiniGameCommon.MOVE_UP)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			MoveCursor(currentPos + Vector3.forward * VECTOR_EXTENSION);

		} else if(buttons.Has(Define.MiniGameCommon.MOVE_DOWN)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			MoveCursor(currentPos + Vector3.back * VECTOR_EXTENSION);

		} else if(buttons.Has(Define.MiniGameCommon.MOVE_RIGHT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			MoveCursor(currentPos + Vector3.right * VECTOR_EXTENSION);

		} else if(buttons.Has(Define.MiniGameCommon.MOVE_LEFT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			MoveCursor(currentPos + Vector3.left * VECTOR_EXTENSION);

		} else if(buttons.Has(ROTATION_RIGHT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001600);
			RotatePieces(ROTATION);

		} else if(buttons.Has(ROTATION_LEFT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001600);
			RotatePieces(-ROTATION);

		} else if(buttons.Has(SUBMIT_BUTTON)) {
			SubmitAction();

		} else if (buttons.Has(CANCEL_BUTTON)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1000100);
			CancelAction();
		}
	}

	public void InputAnalogStickLCallback(Vector2 state) {}

	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLReleaseCallback() {}

	public void InputMouseClickCallback(Vector2 position) {
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(position);
		if(Physics.Raycast(ray, out hit)) {
			int index = mBGController.PartLocatorList.FindIndex(x => x.transform == hit.transform);
			if(index == -1) { return; }
			
			mCurrentIndex = index;
			mCurrentPartController.SetNextPosition(mBGController.PartLocatorList[mCurrentIndex].transform.position + OFFSET);
		}
	}

	private void MoveCursor(Vector3 direction) {
		// New moves are ignored while the part is still easing toward its last target.
		if(mCurrentPartController.CanMove) { return; }

		Vector3 currentDirection = (mCurrentPartController.transform.position - direction).normalized;

		float lastRange = 0f;
		int index = -1;
		for(int i = 0; i < mPartControllers.Length; i++) {
			// Skips the current slot and any slot whose background piece is already shown. The
			// loop runs over the part count, so both background lists need that many entries.
			if(mCurrentIndex == i || mBGController.PartObjectList[i].activeSelf) { continue; }

			Vector3 targetDirection = (mCurrentPartController.transform.position - mBGController.PartLocatorList[i].transform.position).normalized;
			float int_result = Vector3.Dot(currentDirection, targetDirection);
			float range = Vector3.Distance(mCurrentPartController.transform.position, mBGController.PartLocatorList[i].transform.position);

			if(int_result > 0f && lastRange > range) {
				index = i;
				lastRange = range;

			} else if(int_result > 0f && lastRange == 0f) {
				index = i;
				lastRange = range;
			}
		}

		// 現在のCursorの値を更新
		if(index != -1) {
			// The target is the locator plus OFFSET, and the part eases there through its own
			// Update.
			mCurrentIndex = index;
			mCurrentPartController.SetNextPosition(mBGController.PartLocatorList[mCurrentIndex].transform.position + OFFSET);
		}
	}

	/// <summary>
	/// Returns the position and index of the active part nearest to the current part, excluding
	/// index mCurrentIndex. If no part remains, the index stays 0 and the position is the zero
	/// vector.
	/// </summary>
	private Vector3 NextCursorPosition(out int index) {
		float lastRange = 0f;
		index = 0;
		Vector3 returnValue = Vector3.zero;
		for(int i = 0; i < mPartControllers.Length; i++) {
			if(mCurrentIndex == i || !mPartControllers[i].gameObject.activeSelf) { continue; }
			
			float range = Vector3.Distance(mCurrentPartController.transform.position, mPartControllers[i].transform.position);			
			
			// A lastRange of 0 means no candidate yet; later parts replace it only when they are
			// strictly nearer.
			if(lastRange > range || lastRange == 0f) {
				lastRange = range;
				returnValue = mPartControllers[i].transform.position;
				index = i;
			}
		}

		return returnValue;
	}

	private void RotatePieces(float euler) {
		// A press that arrives while a turn is still running is dropped.
		if(mCurrentPartController.CanRotate) { return; }

		// Turns accumulate without wrapping: four right turns from 0 give 360, which SubmitAction
		// accepts.
		float rotation = mCurrentPartController.RotationY + euler;
		mCurrentPartController.SetNextRotation(rotation);
	}

	private void SubmitAction() {
		// Examples: a RotationY of -360 gives 360 % 360 = 0 and passes, while 90 or 450 leave 90
		// and fail. While the part is still at home, mCurrentIndex is -1 and never matches.
		if(mCurrentIndex == mContentsController.SelectPartIndex && (Mathf.Abs(mCurrentPartController.RotationY) % 360f) == 0) {
			int nextIndex = 0;
			PlayOneShotSE(Define.Sound.SEEnum.ID_2000400);
			// Hiding the part also removes it from the Normal state's cursor and from
			// NextCursorPosition.
			SystemUtility.Deactivate(mCurrentPartController);
			SystemUtility.Activate(mBGController.PartObjectList[mCurrentIndex]);
			mContentsController.PutCount++;

			// After the last piece is placed, the finger is not moved and nextIndex stays 0.
			if(mContentsController.PutCount != mBGController.PartObjectList.Count) {
				mUIController.SetNextFingerPosition(NextCursorPosition(out nextIndex));
			}
			mContentsController.SelectPartIndex = nextIndex;

		} else {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1000100);
			// ReturnDefaultPosition comes before SetActiveSelectLight(false), so the target is
			// already the default and the snap offset is not subtracted from it.
			mCurrentPartController.ReturnDefaultPosition();
			mCurrentPartController.SetActiveSelectLight(false);
			mUIController.SetNextFingerPosition(mCurrentPartController.DefaultPosition);
		}

		// Both branches switch state, so every submit, correct or not, leaves this state.
		if(mContentsController.PutCount == mBGController.PartObjectList.Count) {
			mChangeStateCallback.Invoke(Define.Lithography.StateEnum.CompletionEvent);

		} else {
			mChangeStateCallback.Invoke(Define.Lithography.StateEnum.Normal);
		}
	}

	private void CancelAction() {
		// Uses the same order as the failed submit, for the same reason. SelectPartIndex is left
		// unchanged, so the Normal state resumes on this part.
		mCurrentPartController.ReturnDefaultPosition();
		mCurrentPartController.SetActiveSelectLight(false);
		mUIController.SetNextFingerPosition(mCurrentPartController.DefaultPosition);
		mChangeStateCallback.Invoke(Define.Lithography.StateEnum.Normal);
	}

    private void PlayOneShotSE(Define.Sound.SEEnum se) {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)se);
    }
}

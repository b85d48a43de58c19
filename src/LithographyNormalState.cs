/*
 * Runs the browsing phase of the piece-placing puzzle, where the player chooses one loose part
 * with left/right buttons or a mouse click and the finger marker follows the choice. The chosen
 * index passes between phases through the contents controller's SelectPartIndex: BeginCallback
 * reads it back, and SubmitAction writes it before requesting the Select state. Inactive parts
 * have already been placed, so cursor moves and submits skip them. The reset button reactivates
 * every part, sends it home and zeroes the placed count.
 */
using UnityEngine;

public class LithographyNormalState : IMiniGameState {

	private static readonly int SUBMIT_BUTON = 7;
	private static readonly int CANCEL_BUTTON = 8;
	private static readonly int RESET_BUTTON = 9;
	/// <summary>
	/// Length of the probe offset used for MoveCursor; only its direction matters there, because
	/// the result is normalized.
	/// </summary>
	private static readonly int VECTOR_EXTENSION = 20;

	private LithographyUIController mUIController;
	private LithographyPartController[] mPartControllers;
	private LithographyBGController mBGController;
	private System.Action<Define.Lithography.StateEnum> mChangeStateCallback;
	private LithographyContentsController mContentsController;
	/// <summary>
	/// Index into mPartControllers of the part under the finger.
	/// </summary>
	private int mCurrentIndex;

	public LithographyNormalState(LithographyUIController ui_controller, LithographyPartController[] part_controllers, LithographyBGController bg_controller, System.Action<Define.Lithography.StateEnum> callback, LithographyContentsController contents_controller) {
		mUIController = ui_controller;
		mPartControllers = part_controllers;
		mBGController = bg_controller;
		mChangeStateCallback = callback;
		mContentsController = contents_controller;

		// Starts on the first part, so the array must hold at least one element.
		mCurrentIndex = 0;
		mUIController.SetFingerPosition(mPartControllers[mCurrentIndex].transform.position);
		mUIController.SetFingerAnimation(false);
	}

	public void BeginCallback() {
		// Picks up SelectPartIndex, which the Select state moves to the nearest remaining part
		// after a successful placement.
		mCurrentIndex = mContentsController.SelectPartIndex;
		mUIController.SetFingerAnimation(false);
	}

	public void Update() {}

	public void EndCallback() {}

	public void InputButtonDownCallback(InputButtonModel buttons) {
		// A mouse press takes priority over every button and is handled as a click on whatever
		// lies under the pointer.
		if(SingletonMonoBehaviour<InputManager>.Instance.IsMouseButtonDown(30)) {
			InputMouseClickCallback(SingletonMonoBehaviour<InputManager>.Instance.MousePosition);
			return;
		}

		if(buttons.Has(Define.MiniGameCommon.MOVE_RIGHT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			// The probe point only sets a direction; MoveCursor chooses the actual part.
			MoveCursor(mPartControllers[mCurrentIndex].transform.position + Vector3.right * VECTOR_EXTENSION);

		} else if(buttons.Has(Define.MiniGameCommon.MOVE_LEFT)) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_1001000);
			MoveCursor(mPartControllers[mCurrentIndex].transform.position + Vector3.left * VECTOR_EXTENSION);

		} else if (buttons.Has(SUBMIT_BUTON)) {
            SubmitAction();

        } else if(buttons.Has(CANCEL_BUTTON)) {
            
        } else if(buttons.Has(RESET_BUTTON)) {
            PlayOneShotSE(Define.Sound.SEEnum.ID_1000100);
			Reset();
		}
	}

	public void InputAnalogStickLCallback(Vector2 state) {}

	public void InputButtonUpCallback(InputButtonModel buttons) {}

	public void InputAnalogStickLReleaseCallback() {}

	public void InputMouseClickCallback(Vector2 position) {
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(position);
		if(Physics.Raycast(ray, out hit)) {
			// Only a hit whose transform is exactly a part's own transform counts; any other hit
			// is ignored.
			int index = System.Array.FindIndex(mPartControllers, x => x.transform == hit.transform);
			if(index == -1) { return; }

			mCurrentIndex = index;
			mUIController.SetNextFingerPosition(mPartControllers[mCurrentIndex].transform.position);
			// A click both moves the cursor and submits, so clicking an inactive part only moves
			// the finger, because SubmitAction ignores it.
			SubmitAction();
		}
	}

	private void MoveCursor(Vector3 direction) {
		// For a right press this is (current - (current + right*20)).normalized = (-1,0,0), and a
		// part's targetDirection has a positive dot with it only when the part lies more to the
		// right. Example from (0,0,0): a part at (5,0,0) gives dot 1 at range 5, one at (3,0,4)
		// gives dot 0.6 at range 5, and one at (-2,0,0) gives dot -1.
		Vector3 currentDirection = (mPartControllers[mCurrentIndex].transform.position - direction).normalized;

		float lastRange = 0f;
		int index = -1;
		for(int i = 0; i < mPartControllers.Length; i++) {
			if(mCurrentIndex == i || !mPartControllers[i].gameObject.activeSelf) { continue; }

			Vector3 targetDirection = (mPartControllers[mCurrentIndex].transform.position - mPartControllers[i].transform.position).normalized;
			float int_result = Vector3.Dot(currentDirection, targetDirection);
			float range = Vector3.Distance(mPartControllers[mCurrentIndex].transform.position, mPartControllers[i].transform.position);

			// A lastRange of 0 means nothing is chosen yet; after that, only a strictly nearer
			// part replaces the choice, so ties keep the lower index. A part at exactly the
			// current position normalizes to a zero vector, gets a dot of 0 and is never picked.
			if(int_result > 0f && lastRange > range) {
				index = i;
				lastRange = range;

			} else if(int_result > 0f && lastRange == 0f) {
				index = i;
				lastRange = range;
			}
		}

		// With no active part on that side, the cursor stays where it is.
		if(index != -1) {
			mCurrentIndex = index;
			mUIController.SetNextFingerPosition(mPartControllers[mCurrentIndex].transform.position);
		}
	}

	private void Reset() {
		for(int i = 0; i < mPartControllers.Length; i++) {
			if(!mPartControllers[i].gameObject.activeSelf) {
				SystemUtility.Activate(mPartControllers[i]);
			}

			// ReturnDefaultPosition runs first so that SetActiveSelectLight(false) finds the
			// target already at the default and does not subtract the snap offset.
			mPartControllers[i].ReturnDefaultPosition();
			mPartControllers[i].SetActiveSelectLight(false);
			// The part index is reused to hide the matching background piece, so PartObjectList
			// needs at least as many entries as there are parts.
			SystemUtility.Deactivate(mBGController.PartObjectList[i]);
		}

		mContentsController.PutCount = 0;
	}

	private void PlayOneShotSE(Define.Sound.SEEnum se) {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)se);
    }

    private void SubmitAction() {
		// Inactive parts are already placed and cannot be chosen again.
		if(mPartControllers[mCurrentIndex].gameObject.activeSelf) {
			PlayOneShotSE(Define.Sound.SEEnum.ID_2000000);
			// Written before the state change so that the Select state's BeginCallback reads this
			// part.
			mContentsController.SelectPartIndex = mCurrentIndex;
			mUIController.SetNextFingerPosition(mPartControllers[mCurrentIndex].transform.position);
			mPartControllers[mCurrentIndex].SetActiveSelectLight(true);
			mChangeStateCallback.Invoke(Define.Lithography.StateEnum.Select);
		}
	}
}

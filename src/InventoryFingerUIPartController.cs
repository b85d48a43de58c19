/*
 * Switches the inventory finger marker between its normal and select looks by playing the matching
 * animator state by its hash.
 */
using UnityEngine;

public class InventoryFingerUIPartController : UIPartController {
	private static readonly int NORMAL_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Finger_01_01");
	private static readonly int SELECT_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Finger_01_02");

	[SerializeField]
	private Animator mAnimator;

	public void ToNomal() {
		mAnimator.Play(NORMAL_ANIMATION_HASH);
	}

	public void ToSelect() {
		mAnimator.Play(SELECT_ANIMATION_HASH);
	}
}

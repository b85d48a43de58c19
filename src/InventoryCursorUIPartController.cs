/*
 * Switches the inventory cursor between its normal, select, restrict and disable looks by playing
 * the matching animator state by its precomputed hash.
 */
using UnityEngine;

public class InventoryCursorUIPartController : UIPartController {
	private static readonly int NORMAL_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Cursor_01_01");
	private static readonly int SELECT_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Cursor_01_02");
	private static readonly int RESTRICT_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Cursor_01_04");
	private static readonly int DISABLE_ANIMATION_HASH = Animator.StringToHash("UI_Inventory_Cursor_01_05");

	[SerializeField]
	private Animator mAnimator = null;

	public void ToNomal() {
		mAnimator.Play(NORMAL_ANIMATION_HASH);
	}

	public void ToSelect() {
		mAnimator.Play(SELECT_ANIMATION_HASH);
	}

	public void ToRestrict() {
		mAnimator.Play(RESTRICT_ANIMATION_HASH);
	}

	public void ToDisable() {
		mAnimator.Play(DISABLE_ANIMATION_HASH);
	}
}

/*
 * Switches a cursor between three animation states and remembers the chosen one, so it can be
 * played again when the component starts.
 */
using UnityEngine;

public class CursorUIPartController : UIPartController
{
	private static readonly int NORMAL_ANIMATION_HASH = Animator.StringToHash("UI_Cursor_01_01");
	private static readonly int FINGER_ONLY_ANIMATION_HASH = Animator.StringToHash("UI_Cursor_01_02");
	private static readonly int DOKODEMO_DOOR_ANIMATION_HASH = Animator.StringToHash("UI_Cursor_01_03");

	[SerializeField]
	private Animator mAnimator;

	/// <summary>
	/// Start replays this hash, so a mode chosen before Start is applied again at that point. A
	/// value of 0 means no mode was chosen, and the Animator is left untouched.
	/// </summary>
	private int mHash;

	public void ToNomal()
	{
		mAnimator.Play(NORMAL_ANIMATION_HASH);
		mHash = NORMAL_ANIMATION_HASH;
	}

	public void ToFingerOnly()
	{
		mAnimator.Play(FINGER_ONLY_ANIMATION_HASH);
		mHash = FINGER_ONLY_ANIMATION_HASH;
	}

	public void ToDokodemoDoor()
	{
		mAnimator.Play(DOKODEMO_DOOR_ANIMATION_HASH);
		mHash = DOKODEMO_DOOR_ANIMATION_HASH;
	}

	private void Start()
	{
		if(mHash != 0)
		{
			mAnimator.Play(mHash);
		}
	}
}

/*
 * Plays open and close transition animations and runs each caller's callback once when its
 * animation finishes. Update polls layer 0 and fires a callback when the matching state's
 * normalized time reaches 1; the completed flags prevent repeats. Starting the opposite transition
 * first runs any callback the interrupted one has not run yet, so no callback is lost.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransitionUIPartController : UIPartController
{
	[SerializeField]
	private Animator mAnimator = null;

	private static readonly int OPEN_ANIMATION_HASH = Animator.StringToHash("UI_Transition_01_01");
	private static readonly int CLOSE_ANIMATION_HASH = Animator.StringToHash("UI_Transition_01_02");

	private Action mOpenedCallback = null;
	private bool mIsOpenedCallbackCompleted = false;
	private Action mClosedCallback = null;
	private bool mIsClosedCallbackCompleted = false;

	public void SetOpen(Action ended_callback = null)
	{
		mAnimator.Play(OPEN_ANIMATION_HASH);

		mOpenedCallback = ended_callback;
		mIsOpenedCallbackCompleted = false;

		// The close callback has not run yet, so it runs now, before the open animation replaces
		// the close state.
		if(!mIsClosedCallbackCompleted)
		{
			mIsClosedCallbackCompleted = true;
			if(mClosedCallback != null)
			{
				mClosedCallback();
				mClosedCallback = null;
			}
		}
	}

	public void SetClose(Action ended_callback = null)
	{
		mAnimator.Play(CLOSE_ANIMATION_HASH);

		mClosedCallback = ended_callback;
		mIsClosedCallbackCompleted = false;

		if(!mIsOpenedCallbackCompleted)
		{
			mIsOpenedCallbackCompleted = true;
			if(mOpenedCallback != null)
			{
				mOpenedCallback();
				mOpenedCallback = null;
			}
		}
	}

	void Update()
	{
		// normalizedTime reaches 1 once the current state has played through one full time.
		if(mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
		{
			if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName("UI_Transition_01_01"))
			{
				if(!mIsOpenedCallbackCompleted)
				{
					mIsOpenedCallbackCompleted = true;
					if(mOpenedCallback != null)
					{
						mOpenedCallback();
					}
				}
			}

			if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName("UI_Transition_01_02"))
			{
				if(!mIsClosedCallbackCompleted)
				{
					mIsClosedCallbackCompleted = true;
					if(mClosedCallback != null)
					{
						mClosedCallback();
					}
				}
			}
		}
	}
}

/*
 * Plays one animator state by hash. Begin starts it with a callback that sets mIsEnd, IsEnd waits
 * for that unless waiting is off, and End clears the animator's events. A null animator finishes
 * immediately.
 */
using System;
using UnityEngine;

/// <summary> アニメーションを再生するアクション </summary>
public class CustomActionPlayAnimator : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private EventHandleableAnimator mAnimator;
	private int mStateNameHash;
	private bool mIsEnd;
	private bool mIsWait = true;

	//============================================================
	// プロパティ
	//============================================================
	public bool IsWait
	{
		get { return mIsWait; }
	}

	//============================================================
	// メソッド
	//============================================================
	public CustomActionPlayAnimator(EventHandleableAnimator animator, int state_hash, bool is_wait)
	{
		mAnimator = animator;
		mStateNameHash = state_hash;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback) { }

	public void Begin()
	{
		if (mAnimator == null)
		{
			mIsEnd = true;
			return;
		}

		mIsEnd = false;
		mAnimator.Play(mStateNameHash, () => { mIsEnd = true; });
	}

	public void Update() { }

	public void End()
	{
		if (mAnimator != null)
		{
			mAnimator.ClearEvent();
		}
	}

	public bool IsEnd()
	{
		// 完了を待たない
		if (!mIsWait)
		{
			return true;
		}
		return mIsEnd;
	}
}

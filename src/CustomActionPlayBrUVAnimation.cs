/*
 * Starts a BrUVAnimation in Begin. It reports done when the animation is null, waiting is off, or
 * the animation reports it has ended.
 */
using System;
using UnityEngine;

/// <summary> BrUVのアニメーションを再生するアクション </summary>
public class CustomActionPlayBrUVAnimation : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private BrUVAnimation mAnimation;
	private bool mIsWait = true;

	//============================================================
	// メソッド
	//============================================================
	public CustomActionPlayBrUVAnimation(BrUVAnimation animation, bool is_wait)
	{
		mAnimation = animation;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback) { }

	public void Begin()
	{
		if (mAnimation != null)
		{
			mAnimation.StartAnimation();
		}
	}

	public void Update() { }

	public void End() { }

	public bool IsEnd()
	{
		// The null test comes first, so IsAnimationEnd is only called on a non-null animation.
		return mAnimation == null || !mIsWait || mAnimation.IsAnimationEnd();
	}
}

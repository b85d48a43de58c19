/*
 * Drives a fishing float's animations through an EventHandleableAnimator and a splash effect
 * created in Awake. Begin plays the splash at the float's position along with the start clip. Pick
 * stores a pattern index and a bite callback, plays that pattern clip and then the end clip, and
 * calls the bite callback when the end clip completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 釣り浮きコントローラー
/// </summary>
public class FishingFloatController : MonoBehaviour
{
	// Animation Hash
	static readonly int START_ANIMATION_HASH = Animator.StringToHash( "fishingfloat_100_start" );
	static readonly int END_ANIMATION_HASH = Animator.StringToHash( "fishingfloat_100_end" );
	static readonly int IDLE_ANIMATION_HASH = Animator.StringToHash( "fishingfloat_100_idle" );
	static readonly int[] PATTERN_ANIMATION_HASHS = new int[]
	{
		Animator.StringToHash( "fishingfloat_100_00" ),
		Animator.StringToHash( "fishingfloat_100_01" ),
		Animator.StringToHash( "fishingfloat_100_02" ),
		Animator.StringToHash( "fishingfloat_100_03" ),
	};

	EventHandleableAnimator mEventHandleableAnimator;
	// アニメーション再生用に使用するパターンインデックス
	int mPickPatternIndex;
	// アニメーション再生完了後に実行する反応コールバック関数
	System.Action mBiteCallback;
	EffectController mEffectController;

	public void Dispose()
	{
		GameObject.Destroy( gameObject );
	}

	public void Begin( System.Action end_callback = null )
	{
		if ( mEffectController != null )
		{
			mEffectController.SetPosition( this.transform.position );
			mEffectController.Play( true );
		}
		mEventHandleableAnimator.Play( START_ANIMATION_HASH, end_callback );
	}

	public void Idle()
	{
		mEventHandleableAnimator.Play( IDLE_ANIMATION_HASH );
	}

	public void Pick( int index, System.Action bite_callback = null )
	{
		mPickPatternIndex = index;
		mBiteCallback = bite_callback;
		PlayPickAnimation();
	}

	void Awake()
	{
		mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>( gameObject );
		// The splash is created stopped and only kept when the factory returns one; if none is
		// returned, Begin skips the splash and still plays the start clip.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			Define.Fishing.SPLASH_EFFECT_ID,
			( EffectController effect ) =>
			{
				if ( effect != null )
				{
					mEffectController = effect;
					mEffectController.Stop( false );
				}
			} );
	}

	void OnDestroy()
	{
		if ( mEffectController != null )
		{
			// Removes the splash effect through its own Remove so it does not outlive the float;
			// Dispose reaches this through Destroy.
			mEffectController.Remove();
			mEffectController = null;
		}
	}
    
	void PlayPickAnimation()
	{
		// Example: Pick(2) plays the 02 pattern clip and then Bite on completion, while Pick(-1)
		// or Pick(7) calls Bite at once.
		if ( mPickPatternIndex == -1 )
		{
			Bite();
		}
		else if ( 0 <= mPickPatternIndex && mPickPatternIndex < PATTERN_ANIMATION_HASHS.Length )
		{
			mEventHandleableAnimator.Play( PATTERN_ANIMATION_HASHS[mPickPatternIndex], Bite );
		}
		else
		{
			Bite();
		}
	}

	void Bite()
	{
		mEventHandleableAnimator.Play( END_ANIMATION_HASH, mBiteCallback );
	}
}

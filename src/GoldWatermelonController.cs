/*
 * Drives a gold watermelon obstacle. Awake builds its model, hidden shadow and two effects, and
 * Initialize places it and plays a swell animation before switching to idle. BreakWatermelon fires
 * the break callback and plays the break animation and effects, then a coroutine hides the object
 * and shadow. TimeOutWatermelon only forwards to the timeout callback. Initialize must run after
 * Awake, since it uses the animator and shadow created there.
 */
using System.Collections;
using UnityEngine;

public class GoldWatermelonController : MonoBehaviour, ICommandHolderObject
{
	private static readonly int ANIMATION_SWELL = Animator.StringToHash("mgitem_2010_swell");

	private static readonly int ANIMATION_IDLE = Animator.StringToHash("mgitem_2010_idle");

	private static readonly int ANIMATION_BREAK = Animator.StringToHash("mgitem_2010_break");

	private static readonly string PATH = "Prefabs/Mgitem/mgitem_2010";

	private System.Action mBreakCallback;

	private System.Action mTimeOutCallback;

	private Animator mAnimator;

	private GameObject mShadow;

	private GameObject mGameObject;

	private EffectController mSplashEffectController;

	private EffectController mShineEffectController;

	private bool mIsPop;

	public int Id => Define.Watermelon.GOLD_WATERMELON_ID;

	public Define.Object.TypeEnum Type => Define.Object.TypeEnum.Obstacle;

	public Vector3 LocalPosition => base.transform.localPosition;

	public ICommand[] Commands => null;

	public IUnitController UnitController => null;

	public INavMeshAgentController NavMeshAgentController => null;

	public bool IsPop
	{
		get
		{
			return mIsPop;
		}
		set
		{
			mIsPop = value;
		}
	}

	public void Initialize(Vector3 pos, System.Action break_callback, System.Action timeout_calback)
	{
		// World position is set and rotation reset, so a reused instance starts upright.
		base.transform.position = pos;
		base.transform.rotation = Quaternion.identity;
		mBreakCallback = break_callback;
		mTimeOutCallback = timeout_calback;
		mAnimator.Play(ANIMATION_SWELL, 0, 0f);
		StartCoroutine("SwellCoroutine");
		SystemUtility.Activate(mShadow);
	}

	public void BreakWatermelon()
	{
		// Nothing happens until Initialize has supplied a break callback; the callback runs before
		// any animation or effect starts.
		if (mBreakCallback != null)
		{
			mBreakCallback();
			mAnimator.Play(ANIMATION_BREAK, 0, 0f);
			StartCoroutine("BreakCoroutine");
			// Both effects are moved to the melon's local position because they are not parented
			// to it.
			mSplashEffectController.SetLocalPosition(base.transform.localPosition);
			mSplashEffectController.Play(should_remove_automatically: true);
			mShineEffectController.SetLocalPosition(base.transform.localPosition);
			mShineEffectController.Play(should_remove_automatically: true);
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000400);
		}
	}

	public void TimeOutWatermelon()
	{
		if (mTimeOutCallback != null)
		{
			mTimeOutCallback();
		}
	}

	public void ShowOutline()
	{
	}

	public void HideOutline()
	{
	}

	/// <summary>
	/// Waits until normalizedTime has advanced one full unit from its starting value, which is one
	/// full play of the swell clip.
	/// </summary>
	private IEnumerator SwellCoroutine()
	{
		AnimatorStateInfo start_info = mAnimator.GetCurrentAnimatorStateInfo(0);
		float start_nomalized_time = start_info.normalizedTime;
		while (true)
		{
			AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= start_nomalized_time + 1f)
			{
				break;
			}
			yield return null;
		}
		mAnimator.Play(ANIMATION_IDLE);
	}

	private IEnumerator BreakCoroutine()
	{
		// Skips a frame so the animator has entered the break state before its start time is read.
		// Otherwise the old state's time would be measured.
		yield return null;
		AnimatorStateInfo start_info = mAnimator.GetCurrentAnimatorStateInfo(0);
		float start_nomalized_time = start_info.normalizedTime;
		while (true)
		{
			AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= start_nomalized_time + 1f)
			{
				break;
			}
			yield return null;
		}
		// Object and shadow are deactivated, not destroyed, so Initialize can show them again.
		SystemUtility.Deactivate(base.gameObject);
		SystemUtility.Deactivate(mShadow);
	}

	private void Awake()
	{
		mShadow = SystemUtility.CreateGameObject(Define.Character.SHADOW_RESOURCE_PATH, base.transform);
		// The shadow stays hidden until Initialize activates it.
		SystemUtility.Deactivate(mShadow);
		mGameObject = SystemUtility.CreateGameObject(PATH, base.transform);
		mAnimator = mGameObject.GetComponent<Animator>();
		// The effects are kept from the factory callbacks and stopped at once, so they only play
		// when a melon breaks.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Watermelon.HIT_EFFECT_ID, delegate(EffectController effect)
		{
			mSplashEffectController = effect;
			mSplashEffectController.Stop();
		});
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Watermelon.SHINE_EFFECT_ID, delegate(EffectController effect)
		{
			mShineEffectController = effect;
			mShineEffectController.Stop();
		});
	}
}

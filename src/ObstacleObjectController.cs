/*
 * Drives the visible object of one obstacle. Initialize caches the animator, outline, node and nav
 * mesh components, and for a breakable obstacle it places hidden gathering sprites on the
 * gathering nodes. It then leaves the animator off, switching it on for two frames only when the
 * object first becomes visible. BreakingCallback, called once a hit breaks the obstacle, shows the
 * sprites and plays the break animation. When that animation's callback runs, it turns the sprites
 * into real map gatherings and notifies the owner. A signal from the model triggers the broken
 * effect at the effect node.
 */
using UnityEngine;
using System.Collections;

public class ObstacleObjectController : MonoBehaviour
{
	//==============================================================================
	// private
	//==============================================================================
	private EventHandleableAnimator mAnimator;
	private SignalHandleableAnimator mSignalReceiver;
	private BrAlphaAnimation[] mAlphaAnimations;
	private ObstacleNodeHolder mNodeHolder;
	private GatheringSpriteController[] mSprites;
	private OutlineObjectController mOutlineObjectController;

	private ObstacleModel mObstacle;
	private UnityEngine.AI.NavMeshObstacle mNavMeshObstacle;

	private int mBrokenEffectId;
	private System.Action mBrokenCallback;
	private System.Action mSpawnedGatheringCallback;

	// 完了できず、通知待ちなど
	private bool mIsObserveAnimator;


	//==============================================================================
	// pubilc
	//==============================================================================
	public void Initialize(ObstacleModel obstacle, int broken_effect_id, System.Action broken_callback, System.Action spawned_gathering_callback, bool should_activate_gathering = false)
	{
		mObstacle = obstacle;
		mBrokenEffectId = broken_effect_id;
		mBrokenCallback = broken_callback;
		mSpawnedGatheringCallback = spawned_gathering_callback;

		// Starts observation so the first OnVisible may briefly run the animator; BreakingCallback
		// clears it.
		mIsObserveAnimator = true;

		// Faces the object along the camera's rotation turned 180 degrees about the up axis.
		transform.rotation = Camera.main.transform.localRotation * Quaternion.AngleAxis(180.0f, Vector3.up);
		mAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(gameObject);
		mSignalReceiver = gameObject.GetComponent<SignalHandleableAnimator>();
		mAlphaAnimations = gameObject.GetComponentsInChildren<BrAlphaAnimation>(true);
		mNodeHolder = new ObstacleNodeHolder(gameObject);
		mOutlineObjectController = gameObject.GetComponentInChildren<OutlineObjectController>(true);
		mNavMeshObstacle = gameObject.GetComponent<UnityEngine.AI.NavMeshObstacle>();

		if (obstacle.CanBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season))
		{
			// 採集実態化して、非表示にする...
			Transform[] transforms = mNodeHolder.GetNodes();
			// The sprite count is capped by the node count: a master count of 3 with more nodes
			// gives 3 sprites, and a count above the node total is cut to that total.
			int spawn_num = Mathf.Min(mObstacle.Master.SpawnGatheringNum, transforms.Length);
			mSprites = new GatheringSpriteController[spawn_num];
			for (int i = 0; i < spawn_num; ++i)
			{
				mSprites[i] = SingletonMonoBehaviour<GatheringFactory>.Instance.CreateGatheringSprite(transforms[i]);
				mSprites[i].transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
				mSprites[i].UpdateSprite(mObstacle.Master.SpawnGatheringId, should_activate_gathering);
				// Sprites stay hidden until the break unless the caller asks for them to be shown.
				if (!should_activate_gathering)
				{
					SystemUtility.Deactivate(mSprites[i]);
				}
			}

			mAnimator.Play(Define.Action.GetHash(Define.Action.Id.Idle));
		}
		else
		{
			mAnimator.Play(Define.Action.GetHash(Define.Action.Id.Cut));
		}

		
		// メモリ節約策...、とはいえ無駄なデータになりそうである
		// 初回は、アニメーション再生して、歪むのを防ごうとしています。
		mAnimator.SetEnabledAnimator(false);


		// With the pose set and the animator off, the visibility observer is what re-enables the
		// animator briefly when the object first comes into view.
		AttachVisibleObserver();
	}

	public void SetSpriteTag(string tag)
	{
		if (mSprites == null)
		{
			return;
		}

		for (int i = 0; i < mSprites.Length; ++i)
		{
			SystemUtility.SetTagsRecursively(mSprites[i].gameObject, tag);
		}
	}

	public void ShowOutline()
	{
		if (mOutlineObjectController != null)
		{
			mOutlineObjectController.enabled = true;
			mOutlineObjectController.Show();
		}
	}

	public void HideOutline()
	{
		if (mOutlineObjectController != null)
		{
			mOutlineObjectController.Hide();
		}
	}

	public void BreakingCallback(Define.Action.Id action_id)
	{
		HideOutline();
		ActivateGathering();
		// The nav mesh obstacle stays on only while the model still exists after the hit.
		if (mNavMeshObstacle != null)
		{
			// モデルが存在しなくなった場合のみ、オフにする...
			mNavMeshObstacle.enabled = mObstacle.Exists;
		}

		mObstacle.IsPlayingBreakAnimation = true;
		// Combined delegates run in the order added: the animation flag is cleared, gatherings are
		// spawned, then the broken callback runs.
		System.Action callback = () =>
		{
			mObstacle.IsPlayingBreakAnimation = false;
		};
		callback += SpawnGathering;
		callback += mBrokenCallback;
		mAnimator.SetEnabledAnimator(true);
		mAnimator.Play(Define.Action.GetHash(action_id), callback);
		// Clearing the flag keeps a pending DelayedAnimatorOff or a later OnVisible from switching
		// the animator off during the break animation.
		mIsObserveAnimator = false;

		if (mAlphaAnimations != null)
		{
			for (int i = 0; i < mAlphaAnimations.Length; ++i)
			{
				mAlphaAnimations[i].enabled = true;
			}
		}

		if (mSignalReceiver == null)
		{
			return;
		}
		// Old handlers are cleared, then PlayBrokenEffect is subscribed ahead of ClearCommand, so
		// the signal starts the effect before ClearCommand runs.
		mSignalReceiver.ClearCommand();
		mSignalReceiver.CommandCallback += PlayBrokenEffect;
		mSignalReceiver.CommandCallback += mSignalReceiver.ClearCommand;
	}

	private void ActivateGathering()
	{
		for (int i = 0; i < mSprites.Length; ++i)
		{
			SystemUtility.Activate(mSprites[i]);
		}
	}

	private void SpawnGathering()
	{
		for (int i = 0; i < mSprites.Length; ++i)
		{
			// Each sprite's position becomes one daily gathering of the master's gathering id on
			// the current map, and the sprite is hidden again.
			SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.AddDailyGathering(mObstacle.Master.SpawnGatheringId, mSprites[i].transform.position, 1);
			SystemUtility.Deactivate(mSprites[i]);
		}
		if (mSpawnedGatheringCallback != null)
		{
			mSpawnedGatheringCallback();
		}
	}

	private void PlayBrokenEffect()
	{
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(mBrokenEffectId, (effect) =>
		{
			if (effect == null)
			{
				return;
			}

			// Uses the effect_loc node when the model has one, otherwise the object's own
			// position.
			Transform node = mNodeHolder.GetNode(ObstacleNodeHolder.TypeEnum.effect_loc);
			if (node != null)
			{
				effect.SetPosition(node.position);
			}
			else
			{
				effect.SetPosition(transform.position);
			}

			effect.Play(true, 0f);
		}, false);
	}

	private void AttachVisibleObserver()
	{
		// Searches only active children, and returns without an observer if there is no outline or
		// no renderer under it, which leaves the animator off.
		OutlineObjectController outline = gameObject.GetComponentInChildren<OutlineObjectController>();
		if (outline == null)
		{
			return;
		}

		Renderer renderer = outline.gameObject.GetComponentInChildren<Renderer>();
		if (renderer == null)
		{
			return;
		}

		VisibleObserver visible_observer = renderer.gameObject.AddComponent<VisibleObserver>();
		visible_observer.OnVisibleCallback = OnVisible;
	}

	private void OnVisible()
	{
		if (!mIsObserveAnimator)
		{
			return;
		}

		mAnimator.SetEnabledAnimator(true);
		StartCoroutine(DelayedAnimatorOff());
	}

	private IEnumerator DelayedAnimatorOff()
	{
		// Waits two frames with the animator on, then turns it off and stops observing, unless a
		// break has already cleared the flag.
		yield return null;
		yield return null;
		if (mIsObserveAnimator)
		{
			mAnimator.SetEnabledAnimator(false);
			mIsObserveAnimator = false;
		}
	}
}

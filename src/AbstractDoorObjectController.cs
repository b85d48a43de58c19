/*
 * Drives a door made of one or more animated leaves, which opens when a unit enters its trigger
 * and closes once that unit walks out of range. OpenDoor and CloseDoor share a counter, so the
 * door only animates shut when every open has been matched by a close or a forced close. The open
 * state turns the NavMeshObstacle off, and the closed state turns it back on. Each leaf animator
 * gets the left or right animation hash from the subclass. An animator that is inactive at that
 * moment has its hash queued, and Update plays it at its final frame once the animator is active.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public abstract class AbstractDoorObjectController : CustomActionPointController, ICollisionExecuteObject
{
	private const float OPEN_SOUND_DELAY_TIME=0.4f;												// 扉が開く音を鳴らすまでの遅延時間（[s]）
	private const float CLOSE_SOUND_DELAY_TIME=0.75f;											// 扉が閉まる音を鳴らすまでの遅延時間（[s]）

	/// <summary>
	/// Used when playing queued animations: starting at normalized time 1 puts a leaf that was
	/// inactive straight into its final pose.
	/// </summary>
	private const float MAX_NORMALIZED_TIME=1.0f;												// normalized_time を丸めるための最大値

	/// <summary>
	/// Subclasses return Animator state hashes; for each index, mIsRightSideFlags chooses the RIGHT
	/// or LEFT hash.
	/// </summary>
	protected abstract int OPEN_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get;
	}
	protected abstract int CLOSE_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get;
	}

	protected abstract int OPEN_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get;
	}
	protected abstract int CLOSE_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get;
	}

	/// <summary>
	/// Update compares squared distances, so the default of 2.5 m closes the door once the target
	/// is 6.25 or more squared metres away.
	/// </summary>
	[SerializeField]
	[Range(0.1f,10.0f)]
	private float mCloseDoorRange=2.5f;															// 扉が閉まる範囲（[m]）

	[SerializeField]
	protected Animator[] mAnimators;															// 扉のアニメーター

	/// <summary>
	/// Indexed in step with mAnimators, so it needs at least as many entries as there are
	/// animators.
	/// </summary>
	[SerializeField]
	protected bool[] mIsRightSideFlags;															// 扉の右側かどうか

	/// <summary>
	/// With -1, CanOpen always allows opening.
	/// </summary>
	[SerializeField]
	private int mRelatedMapId=-1;																// 移動先の使用に関連するマップ ID

	[SerializeField]
	private VoluntaryPlaySoundController mSoundController;										// 自発的に SE を再生するためのコントローラー

	[SerializeField]
	private CheckDoorController mCheckDoorController;											// 扉の状態を確認する コントローラー

	[SerializeField]
	protected NavMeshObstacle mNavMeshObstacle;													// ナビゲーションメッシュの障害物

	private bool mIsEnabled=true;																// 機能が有効かどうか

	private int mOpenCount=0;																	// 開かれた数

	/// <summary>
	/// One slot per animator; 0 means nothing is waiting for that animator.
	/// </summary>
	private int[] mDelayPlayAnimationHashes=null;												// 遅延再生する必要のあるアニメーションのハッシュ値

	private int mDelayPlayAnimationCount=0;														// 遅延再生したアニメーションの数

	/// <summary>
	/// The unit that opened the door through its trigger; while it is set, other units entering do
	/// not reopen the door.
	/// </summary>
	protected Transform mTargetTran=null;														// 扉の Transform

	//========================================

	public virtual bool CanOpen
	{
		get
		{
			// Opening is allowed without a restriction check when no map is linked or either
			// manager is missing; otherwise FarmManager decides whether the map is allowed.
			if(mRelatedMapId==-1 || SingletonMonoBehaviour<FarmManager>.Instance==null || SingletonMonoBehaviour<UserManager>.Instance==null)
			{
				return true;
			}
			RestrictionMapMasterModel restriction_map;
			if(SingletonMonoBehaviour<FarmManager>.Instance.IsAllowedMapId(mRelatedMapId,out restriction_map))
			{
				return true;
			}
			return false;
		}
	}
	//========================================

	public bool IsOpen
	{
		get
		{
			return (mOpenCount>0);
		}
	}
	//========================================

	private void Awake ()
	{
		if(mCheckDoorController!=null)
		{
			mCheckDoorController.Initialize(this);
		}
	}
	//========================================

	private void Update ()
	{
		// 遅延再生するアニメーションを再生する
		if(mDelayPlayAnimationHashes!=null)
		{
			// Queued hashes are played only after their animator becomes active, and each played
			// slot is cleared to 0 so it runs once.
			for(var i=0; i<mAnimators.Length; ++i)
			{
				if(mDelayPlayAnimationHashes[i]==0 || !mAnimators[i].isActiveAndEnabled)
				{
					continue;
				}
				mAnimators[i].Play(mDelayPlayAnimationHashes[i],0,MAX_NORMALIZED_TIME);
				mDelayPlayAnimationHashes[i]=0;
				++mDelayPlayAnimationCount;
			}
			// The queue is dropped only when the number of played entries equals the array length.
			if(mDelayPlayAnimationCount==mDelayPlayAnimationHashes.Length)
			{
				mDelayPlayAnimationHashes=null;
			}
		}

		if(mTargetTran!=null)
		{
			// 扉から一定間離れたら自動的に閉じる
			if((mTargetTran.position-transform.position).sqrMagnitude>=(mCloseDoorRange*mCloseDoorRange))
			{
				CloseDoor();
				mTargetTran=null;
			}
		}
	}
	//========================================

	public virtual void OnEnterExecute (Transform executor_tran, IUnitController executor_unit)
	{
		if(executor_unit==null)
		{
			return;
		}
		// The collided flag is set on every entry from a unit, even when the door stays shut.
		SetPlayerCollided(executor_tran,true);

		// 扉を開く
		if(mTargetTran==null && CanOpen)
		{
			mTargetTran=executor_tran;
			OpenDoor();
		}
	}
	//========================================

	public virtual void OnExitExecute (Transform executor_tran, IUnitController executor_unit)
	{
		SetPlayerCollided(executor_tran,false);
	}
	//========================================

	public void OpenDoor (bool is_force=false)
	{
		if(!mIsEnabled)
		{
			return;
		}

		if(!is_force)
		{
			if(!CanOpen)
			{
				return;
			}
		}

		// Example: two opens followed by one close leave the count at 1, so the door stays open.
		++mOpenCount;

		// ナビゲーションメッシュを有効化する
		if(mNavMeshObstacle!=null)
		{
			// The obstacle is switched off so that navigation is no longer blocked by the open
			// door.
			mNavMeshObstacle.enabled=false;
		}

		// 扉のアニメーションを再生する
		bool is_play_sound;
		PlayDoorAnimation
		(
			OPEN_DOOR_LEFT_SIDE_ANIMATION_HASH,
			OPEN_DOOR_RIGHT_SIDE_ANIMATION_HASH,
			out is_play_sound
		);

		// 音を再生する
		if(mSoundController!=null)
		{
			// Any pending delayed sound is cancelled first, so a quick reopen does not also play
			// the earlier close sound.
			mSoundController.Cancel();

			if(is_play_sound)
			{
				mSoundController.PlaySound(Define.Sound.Id.ID_2003300,OPEN_SOUND_DELAY_TIME);
			}
		}
	}
	//========================================

	public void CloseDoor (bool is_force=false)
	{
		if(!mIsEnabled)
		{
			return;
		}

		if(mOpenCount==0)
		{
			return;
		}

		if(is_force)
		{
			// A forced close drops all outstanding opens at once.
			mOpenCount=0;
		}
		else
		{
			--mOpenCount;
			if(mOpenCount>0)
			{
				return;
			}
		}

		// ナビゲーションメッシュを無効化する
		if(mNavMeshObstacle!=null)
		{
			mNavMeshObstacle.enabled=true;
		}

		// 扉のアニメーションを再生する
		bool is_play_sound;
		PlayDoorAnimation
		(
			CLOSE_DOOR_LEFT_SIDE_ANIMATION_HASH,
			CLOSE_DOOR_RIGHT_SIDE_ANIMATION_HASH,
			out is_play_sound
		);

		// 音を再生する
		if(mSoundController!=null)
		{
			mSoundController.Cancel();

			if(is_play_sound)
			{
				mSoundController.PlaySound(Define.Sound.Id.ID_2003400,CLOSE_SOUND_DELAY_TIME);
			}
		}
	}
	//========================================

	public void SetEnabled (bool is_enabled)
	{
		mIsEnabled=is_enabled;
	}
	//========================================

	public void PlayCloseDoorSE()
	{
		if(mSoundController!=null)
		{
			mSoundController.Cancel();

			mSoundController.PlaySound(Define.Sound.Id.ID_2003400,CLOSE_SOUND_DELAY_TIME);
		}
	}
	//========================================

	private void PlayDoorAnimation (int left_side_anim_hash, int right_side_anim_hash, out bool is_play_sound)
	{
		// Only the last active animator in the loop decides is_play_sound; queued inactive
		// animators leave it unchanged.
		is_play_sound=false;

		for(var i=0; i<mAnimators.Length; ++i)
		{
			// アニメーター自体が無効な場合は遅延再生してもらう
			if(!mAnimators[i].isActiveAndEnabled)
			{
				if(mDelayPlayAnimationHashes==null)
				{
					mDelayPlayAnimationHashes=new int[mAnimators.Length];
				}
				// The counter is reset so that Update counts this new batch from zero.
				mDelayPlayAnimationHashes[i]=(mIsRightSideFlags[i]?right_side_anim_hash:left_side_anim_hash);
				mDelayPlayAnimationCount=0;
				continue;
			}

			// アニメーションを再生する

			var anim_hash=(mIsRightSideFlags[i]?right_side_anim_hash:left_side_anim_hash);
			var state=mAnimators[i].GetCurrentAnimatorStateInfo(0);

			var time=0.0f;
			// The requested state is already playing, for example opening again while still
			// opening, so it continues from its current time and plays no sound.
			if(anim_hash==state.shortNameHash)					// 再びアニメーションを再生する場合
			{
				time=state.normalizedTime;
				is_play_sound=false;
			}
			else if(state.normalizedTime>=MAX_NORMALIZED_TIME)	// アニメーションを再生し終わっている場合
			{
				time=0.0f;
				is_play_sound=true;
			}
			else												// アニメーションを再生できていない場合
			{
				// A reversal in mid-motion starts the new state from the remaining fraction: a
				// close started at 0.3 of the way through opening begins at 0.7.
				time=MAX_NORMALIZED_TIME-state.normalizedTime;
				is_play_sound=false;
			}

			// A zero transition switches at once, on layer 0, at the chosen normalized time.
			mAnimators[i].CrossFade
			(
				anim_hash,
				0.0f,
				0,
				time
			);
		}
	}
	//========================================

	private void SetPlayerCollided (Transform tran, bool is_collided)
	{
		// The flag is set only when the transform carries a FarmPlayerController.
		var player=tran.GetComponent<FarmPlayerController>();
		if(player!=null)
		{
			player.SetCollidedDoor(is_collided);
		}
	}
}

/*
 * Supplies footstep sound, volume and effect ids to the SignalHandleableAnimator found in the
 * children. The ids depend on the NavMesh area under the character and on whether the current map
 * has seasons and is in winter. Start caches the components and calls Enable. Enable and Disable
 * register or clear the three lookup methods, and Update refreshes the current area while enabled.
 */
using UnityEngine;

public class FootStepController : MonoBehaviour
{
	static readonly int PLAY_SOUND_INTERVAL = 2;


	NavMeshAgentController mAgentController;

	SignalHandleableAnimator mSignalHandleableAnimator;

	int mCurrentNavMeshArea = -1;

	bool mIsEnable;

	//凸折紙用
	bool mIsUsingSLChimney;
	//足音鳴らすカウント
	int mSLChimneyStepCount = PLAY_SOUND_INTERVAL;
	//足音の種類を切り替えるカウント
	int mSLChimneySoundCount;

	public bool IsUsingSLChimney 
	{
		get
		{
			return mIsUsingSLChimney;
		}
		set
		{
			mIsUsingSLChimney = value;
		}
	}

	public void Enable()
	{
		// If Start found no animator, nothing is registered and mIsEnable keeps its previous
		// value.
		if ( mSignalHandleableAnimator == null )
		{
			return;
		}

		mSignalHandleableAnimator.RegisterGetFootStepSoundIdMethod( GetFootStepSoundId );

		mSignalHandleableAnimator.RegisterGetFootStepSoundVolumeMethod( GetFootStepSoundVolume );

		mSignalHandleableAnimator.RegisterGetFootStepEffectIdMethod( GetFootStepEffectId );

		mIsEnable = true;
	}

	public void Disable()
	{
		if ( mSignalHandleableAnimator == null )
		{
			return;
		}

		mSignalHandleableAnimator.RegisterGetFootStepSoundIdMethod( null );

		mSignalHandleableAnimator.RegisterGetFootStepSoundVolumeMethod( null );

		mSignalHandleableAnimator.RegisterGetFootStepEffectIdMethod( null );

		mIsEnable = false;
	}

	void Start()
	{
		mAgentController = GetComponentInChildren<NavMeshAgentController>();

		mSignalHandleableAnimator = GetComponentInChildren<SignalHandleableAnimator>();

		mCurrentNavMeshArea = Define.NavMeshArea.INDEX_WALKABLE;

		Enable();
	}

	void Update()
	{
		if ( !mIsEnable || mAgentController == null )
		{
			return;
		}

		int new_nav_mesh_area;

		// Passes the bitwise complement of the current area value, and keeps the old area when the
		// lookup returns false.
		if ( mAgentController.GetNavMeshArea( transform.localPosition, ~mCurrentNavMeshArea, out new_nav_mesh_area ) )
		{
			mCurrentNavMeshArea = new_nav_mesh_area;
		}
	}

	int GetFootStepSoundId( int key )
	{
		// 凸折紙用
		if ( mIsUsingSLChimney )
		{
			// Example: the count starts at 2, so the first step makes 3 and returns -1, and the
			// second makes 4 and returns base id + 1. The fourth step returns base + 0, so a sound
			// plays on every second step, alternating between two ids.
			mSLChimneyStepCount++;

			if ( mSLChimneyStepCount % PLAY_SOUND_INTERVAL == 0 )
			{
				mSLChimneySoundCount++;
				return Define.Sound.GetFootStepSoundId( mCurrentNavMeshArea, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Master.HasSeason && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season == Define.Time.SeasonEnum.Winter, IsUsingSLChimney ) + mSLChimneySoundCount % 2;
			}
			else
			{
				// 通常通り足音を鳴らさない
				return -1;
			}
		}

		// Outside that mode, the animator's key is added to the base id.
		return Define.Sound.GetFootStepSoundId( mCurrentNavMeshArea, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Master.HasSeason && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season == Define.Time.SeasonEnum.Winter, IsUsingSLChimney ) + key;
	}

	float GetFootStepSoundVolume()
	{
		return 0.6f;
	}

	int GetFootStepEffectId( int key )
	{
		return Define.Effect.GetFootStepEffectId( mCurrentNavMeshArea, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Master.HasSeason && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season == Define.Time.SeasonEnum.Winter );
	}
}

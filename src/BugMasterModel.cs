/*
 * Holds one bug's master data from a CBugData.SBugData record: the item it yields, quality
 * settings, the season, time window and weather it appears in, movement, sound, shadow placement
 * and race id. The constructor copies each value once, and the properties return them unchanged.
 */
using UnityEngine;
/*
 * 
 *  Created by MasterExtractor.   
 *  Edit is prohibited.
 * 
 */
public class BugMasterModel : IMasterModel {
	private readonly int mId;
	private readonly int mItemId;
	private readonly bool mIsRandomQuality;
	private readonly int mQuality;
	/// <summary>
	/// Season, time and weather are stored as raw ints rather than the Define enums used elsewhere,
	/// so callers must convert or compare them themselves.
	/// </summary>
	private readonly int mSeason;
	private readonly int mStartTime;
	private readonly int mEndTime;
	private readonly int mWeather;
	private readonly int mActionPatternId;
	private readonly float mMoveSpeed;
	private readonly int mSoundId;
	private readonly float mShadowPositionX;
	private readonly float mShadowPositionY;
	private readonly float mShadowPositionZ;
	private readonly float mShadowScaleX;
	private readonly float mShadowScaleZ;
	/// <summary>
	/// Unlike the other fields, this one is not readonly, although nothing in this class writes to
	/// it after the constructor.
	/// </summary>
	private int mBugRaceId;

	public BugMasterModel(CBugData.SBugData bug) {
		mId = bug.mId;
		mItemId = bug.mItemId;
		mIsRandomQuality = bug.mIsRandomQuality;
		mQuality = bug.mQuality;
		mSeason = bug.mSeason;
		mStartTime = bug.mStartTime;
		mEndTime = bug.mEndTime;
		mWeather = bug.mWeather;
		mActionPatternId = bug.mActionPatternId;
		// MoveSpeed and the shadow values are floats; every other value is an int apart from the
		// quality flag.
		mMoveSpeed = bug.mMoveSpeed;
		mSoundId = bug.mSoundId;
		mShadowPositionX = bug.mShadowPositionX;
		mShadowPositionY = bug.mShadowPositionY;
		mShadowPositionZ = bug.mShadowPositionZ;
		mShadowScaleX = bug.mShadowScaleX;
		mShadowScaleZ = bug.mShadowScaleZ;
		mBugRaceId = bug.mBugRaceId;
	}

	public int Id{
		get{ return mId; }
	}

	public int ItemId{
		get{ return mItemId; }
	}

	public bool IsRandomQuality{
		get{ return mIsRandomQuality; }
	}

	public int Quality{
		get{ return mQuality; }
	}

	public int Season{
		get{ return mSeason; }
	}

	public int StartTime{
		get{ return mStartTime; }
	}

	public int EndTime{
		get{ return mEndTime; }
	}

	public int Weather{
		get{ return mWeather; }
	}

	public int ActionPatternId{
		get{ return mActionPatternId; }
	}

	public float MoveSpeed{
		get{ return mMoveSpeed; }
	}

	public int SoundId{
		get{ return mSoundId; }
	}

	public float ShadowPositionX{
		get{ return mShadowPositionX; }
	}

	public float ShadowPositionY{
		get{ return mShadowPositionY; }
	}

	public float ShadowPositionZ{
		get{ return mShadowPositionZ; }
	}

	public float ShadowScaleX{
		get{ return mShadowScaleX; }
	}

	public float ShadowScaleZ{
		get{ return mShadowScaleZ; }
	}

	public int BugRaceId{
		get{ return mBugRaceId; }
	}

}

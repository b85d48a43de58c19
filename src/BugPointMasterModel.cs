/*
 * Holds one spawn entry that links a point to a bug, with a maximum count, the season, time window
 * and weather it applies under, and a weight. The constructor copies each value from a
 * CBugPointData.SBugPointData record into readonly fields, which the properties expose unchanged.
 */
using UnityEngine;
/*
 * 
 *  Created by MasterExtractor.   
 *  Edit is prohibited.
 * 
 */
public class BugPointMasterModel : IMasterModel {
	private readonly int mId;
	private readonly int mPointId;
	private readonly int mBugId;
	private readonly int mMaxCount;
	private readonly int mSeason;
	private readonly int mStartTime;
	private readonly int mEndTime;
	private readonly int mWeather;
	/// <summary>
	/// The weight is stored as given; this class does not check that it is positive.
	/// </summary>
	private readonly int mWeight;

	public BugPointMasterModel(CBugPointData.SBugPointData bug_point) {
		mId = bug_point.mId;
		mPointId = bug_point.mPointId;
		mBugId = bug_point.mBugId;
		mMaxCount = bug_point.mMaxCount;
		mSeason = bug_point.mSeason;
		mStartTime = bug_point.mStartTime;
		mEndTime = bug_point.mEndTime;
		mWeather = bug_point.mWeather;
		mWeight = bug_point.mWeight;
	}

	public int Id{
		get{ return mId; }
	}

	public int PointId{
		get{ return mPointId; }
	}

	public int BugId{
		get{ return mBugId; }
	}

	public int MaxCount{
		get{ return mMaxCount; }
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

	public int Weight{
		get{ return mWeight; }
	}

}

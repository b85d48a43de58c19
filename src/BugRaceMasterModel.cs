/*
 * Holds one bug race pattern's tuning values from a CBugRaceData.SBugRaceData record, copied once
 * into readonly fields.
 */
using UnityEngine;
/*
 * 
 *  Created by MasterExtractor.   
 *  Edit is prohibited.
 * 
 */
public class BugRaceMasterModel : IMasterModel {
	private readonly int mId;
	private readonly float mInputCommandTime;
	private readonly int mCommandMissProbability;
	private readonly float mLockTime;
	private readonly int mBugId;

	public BugRaceMasterModel(CBugRaceData.SBugRaceData bug_race) {
		// Id is taken from the record's mPatternId, so lookups by Id use the pattern id.
		mId = bug_race.mPatternId;
		mInputCommandTime = bug_race.mInputCommandTime;
		// This is kept as a plain int; its scale is not fixed by this class.
		mCommandMissProbability = bug_race.mCommandMissProbability;
		mLockTime = bug_race.mLockTime;
		mBugId = bug_race.mBugId;
	}

	public int Id{
		get{ return mId; }
	}

	public float InputCommandTime{
		get{ return mInputCommandTime; }
	}

	public int CommandMissProbability{
		get{ return mCommandMissProbability; }
	}

	public float LockTime{
		get{ return mLockTime; }
	}

	public int BugId{
		get{ return mBugId; }
	}
}

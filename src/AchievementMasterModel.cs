/*
 * Holds one achievement's master data as fixed values. The constructor copies each field of a
 * CAchievementData.SAchievementData record once, and the read-only properties return those values
 * unchanged.
 */
using UnityEngine;
/*
 * 
 *  Created by MasterExtractor.   
 *  Edit is prohibited.
 * 
 */
public class AchievementMasterModel : IMasterModel {
	private readonly int mId;
	private readonly int mParentId;
	private readonly int mNameId;
	private readonly int mLogTextId;
	private readonly int mRewardItemId;
	private readonly int mRewardItemCount;

	/// <summary>
	/// Every field is an int copied at construction, so later edits to the record leave this model
	/// unchanged.
	/// </summary>
	public AchievementMasterModel(CAchievementData.SAchievementData data) {
		mId = data.mId;
		mParentId = data.mParentId;
		mNameId = data.mNameId;
		mLogTextId = data.mLogTextId;
		mRewardItemId = data.mRewardItemId;
		mRewardItemCount = data.mRewardItemCount;
	}

	public int Id{
		get{ return mId; }
	}

	public int ParentId{
		get{ return mParentId; }
	}

	public int NameId{
		get{ return mNameId; }
	}

	public int LogTextId{
		get{ return mLogTextId; }
	}

	public int RewardItemId{
		get{ return mRewardItemId; }
	}

	public int RewardItemCount{
		get{ return mRewardItemCount; }
	}

}

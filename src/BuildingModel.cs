/*
 * Holds a placed building's id, parent id and level, and drives its upgrade. ConstructionStart
 * takes a day count from the next level's master data, ConstructionProgress removes one day per
 * full game day, and CheckConstructionEnd switches to the next level once the count reaches zero.
 * A count of -1 means no construction is running.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 建物モデル
/// 
/// </summary>
[Serializable]
public class BuildingModel : INullableModel
{
	[SerializeField]
	private int mId;

	[SerializeField]
	private int mParentId = -1;

	[SerializeField]
	private int mLevel;

	[SerializeField]
	private int mConstructionDayCount = -1;

	[SerializeField]
	private TimeModel mLatestConstructionTime;

	/// <summary>
	/// Not serialized: the position is set by callers and the master is fetched again on demand.
	/// </summary>
	private Vector3 mPosition;
	private BuildingMasterModel mMaster;

	public BuildingModel( int id )
	{
		mId = id;
		// Reads Master inside the constructor, so the building master must contain this id.
		mParentId = Master.ParentId;
		mLevel = Master.Level;
	}

	public BuildingModel( int parent_id, int level )
	{
		// The id is derived from parent and level.
		mId = Define.Building.GetBuildingId( parent_id, level );
		mParentId = parent_id;
		mLevel = level;
	}

	public int Id
	{
		get { return mId; }
	}

	public int ParentId { get { return mParentId; } }
	public int Level { get { return mLevel; } }
	public int ConstructionDayCount { get { return mConstructionDayCount; } }

	public Vector3 Position
	{
		get { return mPosition; }
		set { mPosition = value; }
	}

	public BuildingMasterModel Master
	{
		get
		{
			if( mMaster == null )
			{
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.BuildingMaster.GetBuildingData( mId );
			}

			return mMaster;
		}
	}

	public string Name
	{
		get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.NameId ); }
	}

	public string Description
	{
		get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.DescriptionId ); }
	}

	public bool IsUnderConstruction
	{
		get { return mConstructionDayCount > 0; }
	}

	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel()
	{
		if( mLatestConstructionTime != null && mLatestConstructionTime.IsNull() )
		{
			mLatestConstructionTime = null;
		}
	}

	public int GetBuildingResourceId()
	{
		return mId;
	}
	public int GetParentBuildingResourceId()
	{
		// Builds an id as parent times ten plus level, e.g. parent 3 at level 2 gives 32.
		return mParentId * 10 + mLevel;
	}

	public void ConstructionStart( TimeModel now_time )
	{
		// Ignored while construction is pending (count other than -1) or when no next level
		// exists.
		if( mConstructionDayCount > -1 )
		{
			return;
		}

		BuildingMasterModel next_level_master = GetNextLevelBuildingMasterData();
		if( next_level_master == null )
		{
			return;
		}

		mConstructionDayCount = next_level_master.ConstructionDay;
		mLatestConstructionTime = new TimeModel( now_time );
	}

	public void ConstructionProgress( TimeModel now_time )
	{
		// Needs at least one full day since the last step; a longer gap still removes only one
		// day. Requires ConstructionStart to have set mLatestConstructionTime.
		if( mLatestConstructionTime.GetDiffDateTimeMinutes( now_time ) < Define.Time.CALC_DAY_MINUTES )
		{
			return;
		}

		--mConstructionDayCount;
		mLatestConstructionTime = new TimeModel( now_time );
	}

	public void CheckConstructionEnd()
	{
		if( mConstructionDayCount == -1 )
		{
			return;
		}

		// The count can sit at 0 with mId still naming the old level; IsUnderConstruction is
		// already false then.
		if( mConstructionDayCount <= 0 )
		{
			// 完成形は最大レベルのため、次のレベルが無いことはそもそもあり得ないが一応念のため
			BuildingMasterModel next_level_master = GetNextLevelBuildingMasterData();
			if( next_level_master == null )
			{
				return;
			}

			// 次のレベルの状態に移行する
			mMaster = next_level_master;
			mId = next_level_master.Id;
			mParentId = next_level_master.ParentId;
			mLevel = next_level_master.Level;
			mConstructionDayCount = -1;
		}
	}

	private BuildingMasterModel GetNextLevelBuildingMasterData()
	{
		int next_level_building_id = Define.Building.GetBuildingId( mParentId, mLevel + 1 );

		return SingletonMonoBehaviour<MasterManager>.Instance.BuildingMaster.GetBuildingData( next_level_building_id );
	}
}

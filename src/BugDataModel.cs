/*
 * Tracks one bug spawn: its bug point id, how many bugs have been caught there, and a placement.
 * The point record and bug record are fetched lazily from MasterManager, the bug through the
 * point's BugId, and the point's MaxCount decides whether more catches are allowed.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 虫データモデル
/// 
/// </summary>
[Serializable]
public class BugDataModel : INullableModel
{
	[SerializeField]
	private int mId;

	// 捕まえられる場所ID
	[SerializeField]
	private int mPointId;

	// 捕まえた数
	[SerializeField]
	private int mCatchCount;


	/// <summary>
	/// Position and rotation are not serialized, so only the constructor sets them.
	/// </summary>
	private Vector3 mPosition;
	private Quaternion mRotation;



	private BugMasterModel mBugData;
	private BugPointMasterModel mBugPointData;


	public BugDataModel( int id, int point_id, Vector3 position, Quaternion rot )
	{
		mId = id;
		mPointId = point_id;
		mPosition = position;
		mRotation = rot;
	}

	public int Id
	{
		get { return mId; }
		set { mId = value; }
	}

	public int PointId
	{
		get { return mPointId; }
		set { mPointId = value; }
	}

	public int CatchCount
	{
		get { return mCatchCount; }
		set { mCatchCount = value; }
	}

	public Vector3 Position { get { return mPosition; } }

	public Quaternion Rotation { get { return mRotation; } }


	public BugMasterModel BugData
	{
		get
		{
			if( mBugData == null )
			{
				// Resolves BugPointData first, because the bug id comes from the point record.
				mBugData = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.GetBugData( BugPointData.BugId );
			}

			return mBugData;
		}
	}

	public BugPointMasterModel BugPointData
	{
		get
		{
			if( mBugPointData == null )
			{
				mBugPointData = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.GetBugPointData( mPointId );
			}

			return mBugPointData;
		}
	}

	public bool IsCatchLimit
	{
		// A MaxCount of -1 means unlimited: CanCatch is then always true; otherwise catches stop
		// once CatchCount reaches MaxCount.
		get { return BugPointData.MaxCount > -1; }
	}
	public bool CanCatch
	{
		get
		{
			return BugPointData.MaxCount == -1
				|| mCatchCount < BugPointData.MaxCount;
		}
	}



	public void AddCatchCount( int num )
	{
		// Never drops below zero; a negative num subtracts.
		mCatchCount = Mathf.Max( 0, mCatchCount + num );
	}


	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel()
	{
	}
}

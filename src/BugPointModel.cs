/*
 * Records when the bug at a given point was caught, storing a new TimeModel copied from the given
 * time. CleanupNullModel replaces a catch time that reports IsNull with null.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 虫が捕まえられる場所モデル
/// 
/// </summary>
[Serializable]
public class BugPointModel : INullableModel
{
	// 捕まえられる場所ID
	[SerializeField]
	private int mId;

	// 捕まえられた時刻
	[SerializeField]
	private TimeModel mCatchTime;



	public BugPointModel( int id, TimeModel time )
	{
		mId = id;
		mCatchTime = new TimeModel( time );
	}


	public int Id
	{
		get { return mId; }
		set { mId = value; }
	}

	public TimeModel CatchTime
	{
		get { return mCatchTime; }
		set { mCatchTime = value; }
	}



	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel()
	{
		if( mCatchTime.IsNull() )
		{
			mCatchTime = null;
		}
	}
}

/*
 * Serializable wrapper around a single bug id for the bug race, with no behaviour beyond get and
 * set, and never treated as null.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 虫レースモデル
/// 
/// </summary>
[Serializable]
public class BugRaceModel : INullableModel
{
	// 虫ID
	[SerializeField]
	private int mId;



	public BugRaceModel( int id)
	{
		mId = id;
	}


	public int Id
	{
		get { return mId; }
		set { mId = value; }
	}


	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel()
	{
	}
}

/*
 * Serializable record of a building anchor's id and whether building there is enabled; an id of
 * -1, the field default, marks the model as null.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 建物アンカーモデル
/// 
/// </summary>
[Serializable]
public class BuildAnchorModel : INullableModel
{
	// ID
	[SerializeField]
	private int mId = -1;

	// 建てることができるかどうか (有効かどうか)
	[SerializeField]
	private bool mIsActivate;

	public BuildAnchorModel( int id, bool is_activate )
	{
		mId = id;
		mIsActivate = is_activate;
	}

	public int Id
	{
		get { return mId; }
		set { mId = value; }
	}

	public bool IsActivate
	{
		get { return mIsActivate; }
		set { mIsActivate = value; }
	}

	public bool IsNull()
	{
		return mId == -1;
	}

	public void CleanupNullModel()
	{
	}
}

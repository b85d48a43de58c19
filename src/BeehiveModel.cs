/*
 * Serializable holder for a beehive's start time, honey interval and honey count, with no logic of
 * its own; callers set and read all three values, and IsNull always reports false.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// 養蜂箱モデル
/// 
/// </summary>
[Serializable]
public class BeehiveModel : INullableModel
{
	[SerializeField]
	private TimeModel mStartBeekeepingTime;

	[SerializeField]
	private int mMakeHoneyInterval;

	[SerializeField]
	private int mHoneyCount;

	public BeehiveModel()
	{
	}

	public TimeModel StartBeekeepingTime
	{
		get { return mStartBeekeepingTime; }
		set { mStartBeekeepingTime = value; }
	}

	public int MakeHoneyInterval
	{
		get { return mMakeHoneyInterval; }
		set { mMakeHoneyInterval = value; }
	}

	public int HoneyCount
	{
		get { return mHoneyCount; }
		set { mHoneyCount = value; }
	}

	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel()
	{
	}
}

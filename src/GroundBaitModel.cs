/*
 * Holds ground bait with a level from 1 to 5 and the time of its last level change. SetLevel
 * stores the time and caps the level, so a requested level of 7 becomes 5. ResetLevel returns the
 * bait to level 1 with no time.
 */
using System;
using UnityEngine;

[Serializable]
public class GroundBaitModel : INullableModel {
	private const int LEVEL_INIT = 1;
	private const int LEVEL_MAX = 5;
	
	[SerializeField]
	private int mId;
	[SerializeField]
	private TimeModel mLevelUpTime          = null;
	[SerializeField]
	private int mLevel                      = LEVEL_INIT;
	
	public GroundBaitModel(int id) {
		mId = id;
	}
	
	public int Id {
		get {
			return mId;
		}
	}
	
	public int Level {
		get {
			return mLevel;
		}
	}
	
	public TimeModel LevelUpTime {
		get {
			return mLevelUpTime;
		}
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
		// 中身がなくなるならnull入れとく
		if (null != mLevelUpTime && mLevelUpTime.IsNull()) {
			mLevelUpTime = null;
		}
	}
	
	public void SetLevel(int level, TimeModel now_time) {
		// Builds a new TimeModel from now_time instead of holding the caller's instance.
		mLevelUpTime = new TimeModel(now_time);
		mLevel = Mathf.Min(level, LEVEL_MAX);		// 最大は超えないよ
	}
	
	public void ResetLevel() {
		mLevel = LEVEL_INIT;
		mLevelUpTime = null;
	}
}

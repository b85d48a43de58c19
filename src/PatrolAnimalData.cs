using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Asset holding every roaming animal: where it starts and, in priority order, the time and weather
/// conditions that pick its patrol pattern (PatrolPatternData) through the day.
/// </summary>
public class PatrolAnimalData : ScriptableObject
{
	[Serializable]
	public class PatrolAnimalDataElement
	{
		public int mId = 0;	// 序号
		public int mAnimalId = 0;
		public int mInitialMapId = 0;
		public Vector3 mInitialPosition = Vector3.zero;	// 初期位置

		/// <summary>
		/// Checked in list order; the first condition that matches wins.
		/// </summary>
		public List<PatrolPatternConditionDataElement> mPatrolPatternDataElementList = new List<PatrolPatternConditionDataElement>();
	}

	[Serializable]
	public class PatrolPatternConditionDataElement
	{
		public int mId = 0;	// 序号
		/// <summary>
		/// Id of the pattern in PatrolPatternData.
		/// </summary>
		public int mPatternId = 0;
		/// <summary>
		/// A negative hour or minute leaves that end of the time window open.
		/// </summary>
		public int mBeginTimeHour = -1;
		public int mBeginTimeMinute = -1;
		public int mEndTimeHour = -1;
		public int mEndTimeMinute = -1;
		public bool mIsSunny = false;
		public bool mIsCloudy = false;
		public bool mIsRainy = false;
		public bool mIsShower = false;
		public bool mIsLoop = false;	// 巡回を繰り返すか
	}

	[SerializeField]
	public List<PatrolAnimalDataElement> mAiDataElementList = new List<PatrolAnimalDataElement>();
}

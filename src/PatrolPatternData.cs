/*
 * A ScriptableObject asset of patrol patterns. Each PatrolPatternDataElement groups a list of
 * PatternDataElement entries, and each entry gives a pattern type, map id, position, radius and a
 * wait range from mMinInterval to mMaxInterval.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PatrolPatternData : ScriptableObject
{
    [Serializable]
	public class PatrolPatternDataElement
	{
		public int mId = 0;	// 序号

		public List<PatternDataElement> mPatternDataElementList = new List<PatternDataElement>();
		public PatrolPatternDataElement() { }
		/// <summary>
		/// The copy gets a new list over the same element objects, so editing an entry shows in
		/// both copies; mId is not copied and stays 0.
		/// </summary>
		public PatrolPatternDataElement(PatrolPatternDataElement data)
		{
			this.mPatternDataElementList = new List<PatternDataElement>(data.mPatternDataElementList);
		}
	}

	[Serializable]
	public class PatternDataElement
	{
		public int mId = 0;	// 序号
		public Define.Animal.PatrolPatternTypeEnum mType = Define.Animal.PatrolPatternTypeEnum.None;
		public int mMapId = 0;	//Define.System.Scene.NameEnumで使用しているのと被らない
		public Vector3 mPosition = Vector3.zero;	// 巡回位置
		public float mMinInterval = 0;	// 最小待機時間
		public float mMaxInterval = 0;  // 最大待機時間

		public float mRadius = 0f;
	}

	[SerializeField]
	public List<PatrolPatternDataElement> mPatrolPatternDataElementList = new List<PatrolPatternDataElement>();
}

/*
 * Holds the saved state of one fishing spot, its id and how many times it has been fished. It
 * looks up master data lazily and caches it. FishData depends on FishingPointData, because the
 * fish id comes from the spot's master record. A MaxCount of -1 means the spot has no catch limit.
 */
using System;
using UnityEngine;

[Serializable]
public class FishingDataModel : INullableModel {
	[SerializeField]
	private int mId;
	[SerializeField]
	private int mFishingCount;

	/// <summary>
	/// Cached master records, filled on first access by the properties below.
	/// </summary>
	private FishMasterModel mFishData = null;
	private FishingPointMasterModel mFishingPointData = null;
	
	//==================================================================================================

	public FishingDataModel(int id) {
		mId = id;
	}
	
	// 釣り場の種類ID取得
	public int Id {
		get {
			return mId;
		}
		set {
			mId = value;
		}
	}
	
	// 釣りをした回数
	public int FishingCount {
		get {
			return mFishingCount;
		}
		set {
			mFishingCount = value;
		}
	}
	
	// 釣れる魚のデータマスター
	public FishMasterModel FishData {
		get {
			if (null == mFishData) {
				// Goes through FishingPointData, so the spot master is resolved and cached first.
				mFishData = SingletonMonoBehaviour<MasterManager>.Instance.FishingMaster.GetFishData(FishingPointData.FishId);
			}
			return mFishData;
		}
	}
	
	// 釣り場のデータマスター
	public FishingPointMasterModel FishingPointData {
		get {
			if (null == mFishingPointData) {
				mFishingPointData = SingletonMonoBehaviour<MasterManager>.Instance.FishingMaster.GetFishingPointData(mId);
			}
			return mFishingPointData;
		}
	}
	
	// この釣り場には釣った回数制限があるか
	public bool IsFishingLimit {
		get {
			// Any MaxCount from 0 upward counts as a limit, including 0.
			return (-1  < FishingPointData.MaxCount);
		}
	}
	
	// この釣り場でまだ釣りができるかどうか
	public bool CanFishing {
		get {
			// 回数制限がない or 回数が足りている
			return (-1 == FishingPointData.MaxCount) || (mFishingCount < FishingPointData.MaxCount);
		}
	}
	
	/// <summary>
	/// 指定した"釣れた魚のランク"に対応した重さを取得
	/// </summary>
	/// <returns>The weight.</returns>
	/// <param name="index">Index.</param>
	public int GetWeight(int index) {
		// Ranks 0 to 4 map to Weight1 to Weight5; any other rank yields -1.
		switch (index) {
			case 0:
				return FishingPointData.Weight1;
			case 1:
				return FishingPointData.Weight2;
			case 2:
				return FishingPointData.Weight3;
			case 3:
				return FishingPointData.Weight4;
			case 4:
				return FishingPointData.Weight5;
			default:
				return -1;
		}
	}
	
	/// <summary>
	/// 釣った回数を加算
	/// </summary>
	/// <param name="num">Number.</param>
	public void AddFishingCount(int num) {
		// Negative amounts are allowed, but the count never drops below 0: a count of 2 plus -5
		// gives 0.
		mFishingCount = Mathf.Max(0, mFishingCount + num);
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
	}
}

/*
 * Groups the ground tiles of one area with the size of its grid. CleanupNullModel cleans each tile
 * and turns tiles that report null into null entries, so every later loop skips nulls. DryGrounds
 * is the day-end pass that applies rain, disaster, drying, withering, neglect and weeds to each
 * tile. The other methods apply a single step to every tile.
 */
using System;
using UnityEngine;

[Serializable]
public class GroundAreaModel : INullableModel {
	[SerializeField]
	private int mId;
	[SerializeField]
	private GroundModel[] mGrounds;
	[SerializeField]
	private int mGroundSizeX;
	[SerializeField]
	private int mGroundSizeZ;
	
	public GroundAreaModel(int id, GroundModel[] grounds, int size_x, int size_z) {
		mId = id;
		mGrounds = grounds;
		mGroundSizeX = size_x;
		mGroundSizeZ = size_z;
	}
	
	public int Id {
		get {
			return mId;
		}
	}
	
	public GroundModel[] Grounds {
		get {
			return mGrounds;
		}
	}
	
	public int GroundSizeX {
		get {
			return mGroundSizeX;
		}
	}
	
	public int GroundSizeZ {
		get {
			return mGroundSizeZ;
		}
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
		if (null != mGrounds) {
			for (int i = 0; i < mGrounds.Length; ++i) {
				mGrounds[i].CleanupNullModel();
				
				if (mGrounds[i].IsNull()) {
					// This null entry is why the other loops check for null before using a tile.
					mGrounds[i] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// 土地全てを濡れた状態にする
	/// </summary>
	public void WetGrounds() {
		if (null == mGrounds) {
			return;
		}
		
		for (int i = 0; i < mGrounds.Length; ++i) {
			if (null != mGrounds[i]) {
				mGrounds[i].Wet();
			}
		}
	}
	
	/// <summary>
	/// 土地全てを乾いた状態にする
	/// </summary>
	public void DryGrounds(Define.Time.SeasonEnum season, bool is_rained, bool is_occurred_disaster, bool should_grow_weed, bool is_outdoor) {
		if (null == mGrounds) {
			return;
		}
		
		for (int i = 0; i < mGrounds.Length; ++i) {
			if (null == mGrounds[i]) {
				continue;
			}
			
			// Watering before Dry lets a crop grow from the rain; Dry then turns the wet tile back
			// to Cultivated and relieves the crop's stress.
			if (is_rained && is_outdoor) {
				mGrounds[i].Wet();
			}
			
			// Disaster damage can remove withered crops, and obstacles are scattered only on flat
			// tiles.
			if (is_occurred_disaster && is_outdoor) {
				mGrounds[i].DamageCrop();
				mGrounds[i].ScatterObstacle();
			}

			// The order matters: drying first lets an out-of-season crop wither even on a tile
			// that was just wetted, and neglect is then counted on the resulting type.
			mGrounds[i].Dry();
			mGrounds[i].WitherCrop(season);
			mGrounds[i].CheckNeglect();
			
			if (should_grow_weed && is_outdoor) {
				// GrowWeed(1) gives each flat tile a 1 percent chance of turning weedy.
				mGrounds[i].GrowWeed(1);
			}
		}
	}
	
	/// <summary>
	/// 土地全ての作物を季節に合わせて枯らす
	/// </summary>
	public void WitherCrops(Define.Time.SeasonEnum season) {
		if (null == mGrounds) {
			return;
		}
		
		for (int i = 0; i < mGrounds.Length; ++i) {
			if (null == mGrounds[i]) {
				continue;
			}
			
			mGrounds[i].WitherCrop(season);
		}
	}

	public int GetCropCount() {
		int count = 0;
		if (null == mGrounds) {
			return count;
		}

		for (int i = 0; i < mGrounds.Length; ++i) {
			// Skips null entries, like the other loops. Counts only crops that are
			// planted but not yet harvestable.
			if (null == mGrounds[i] || null == mGrounds[i].Crop) {
				continue;
			}

			// Harvestable crops are left out, so only crops still growing are counted.
			if (mGrounds[i].HasCrop && !mGrounds[i].Crop.CanHarvest) {
				count++;
			}
		}

		return count;
	}
}

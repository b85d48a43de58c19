/*
 * Models one floor tile, with its own floor type and optional furniture, road and beehive layers.
 * Type is reported as Filled whenever the IsFilledGround callback returns true, while OriginalType
 * always gives the stored value. Placing furniture marks the tile Filled and adds a beehive for
 * hut-category furniture. SetVacant clears either the road layer or the furniture layer.
 */
using System;
using UnityEngine;

[Serializable]
public class FloorChipModel : INullableModel {
	private const int HUT_CATEGORY = 19;
	
	[SerializeField]
	private int mId;
	[SerializeField]
	private Define.Floor.TypeEnum mType;
	[SerializeField]
	private FurnitureModel mFurniture = null;
	[SerializeField]
	private FurnitureModel mRoad = null;
	[SerializeField]
	private BeehiveModel mBeehive           = null;
	
	public FloorChipModel(int id, Define.Floor.TypeEnum type) {
		mId   = id;
		mType = type;
	}
	
	public int Id {
		get {
			return mId;
		}
	}
	
	public Define.Floor.TypeEnum Type {
		get {
			// The callback only overrides what is reported; mType itself is left unchanged.
			if ((null != IsFilledGround) && IsFilledGround.Invoke()) {
				return Define.Floor.TypeEnum.Filled;
			}
			
			return mType;
		}
	}

	public Define.Floor.TypeEnum OriginalType {
		get {
			return mType;
		}
	}

	public FurnitureModel Furniture {
		get {
			return mFurniture;
		}
	}
	
	public bool HasFurniture {
		get {
			// Furniture with an id of 0 or less counts as absent.
			return (null != mFurniture) && (0 < mFurniture.Id);
		}
	}
	
	public FurnitureModel Road {
		get {
			return mRoad;
		}
	}
	
	public bool HasRoad {
		get {
			return (null != mRoad) && (0 < mRoad.Id);
		}
	}

	public BeehiveModel Beehive {
		get {
			return mBeehive;
		}
	}
	
	public bool HasBeehive {
		get {
			return null != mBeehive;
		}
	}
	
	public Func<bool> IsFilledGround {
		get;
		set;
	}
	
	public Action SetGroundFlat {
		get;
		set;
	}
	
	public void SetFurniture(int furniture_id, int rotate) {
		mFurniture = new FurnitureModel(furniture_id, rotate);
		mType      = Define.Floor.TypeEnum.Filled;
		
		// Fetches the furniture master through FurnitureModel.Master; category 19 marks a hut,
		// which gets a fresh beehive.
		if (mFurniture.Master.Category == HUT_CATEGORY) {
			mBeehive = new BeehiveModel();
		}
	}
	
	public void SetRoad(int furniture_id, int rotate) {
		mRoad = new FurnitureModel(furniture_id, rotate);
	}
	
	public void SetFilled() {
		mType = Define.Floor.TypeEnum.Filled;
	}
	
	public void SetVacant(bool is_road) {
		// Clearing a road keeps the floor type and furniture; clearing furniture also drops the
		// beehive and resets the type to Vacant.
		if (is_road) {
			mRoad = null;
		} else {
			mFurniture = null;
			mType      = Define.Floor.TypeEnum.Vacant;
			mBeehive   = null;
		}
	}
	
	public void SetData(FloorChipModel dst_model) {
		// Uses OriginalType so that the other tile's callback override is not stored as a real
		// type. The layers are assigned by reference, so both tiles then share the same furniture,
		// road and beehive objects.
		mType      = dst_model.OriginalType;
		mFurniture = dst_model.Furniture;
		mRoad      = dst_model.Road;
		mBeehive   = dst_model.Beehive;
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
	}
}

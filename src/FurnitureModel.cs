/*
 * Represents one placed piece of furniture, with its id, its rotation and a gimmick flag that
 * SwitchGimmickFlag toggles. The furniture master record is fetched on first access to Master and
 * then cached. An id of 0 or less counts as null.
 */
using System;
using UnityEngine;

[Serializable]
public class FurnitureModel : INullableModel {
	[SerializeField]
	private int mId;
	[SerializeField]
	private int mRotate;
	[SerializeField]
	private bool mIsActiveGimmick = false;
	
	private FurnitureMasterModel mMaster = null;
	
	public FurnitureModel(int id, int rotate) {
		mId = id;
		mRotate = rotate;
	}

	public int Id {
		get {
			return mId;
		}
	}

	public int Rotate {
		get {
			return mRotate;
		}
	}

	public bool IsActiveGimmick {
		get {
			return mIsActiveGimmick;
		}
	}

	public FurnitureMasterModel Master {
		get {
			// Looked up from MasterManager once; later calls reuse the cached record.
			if(null == mMaster) {
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(mId);
			}
			
			return mMaster;
		}
	}
	
	public void SwitchGimmickFlag() {
		mIsActiveGimmick = !mIsActiveGimmick;
	}

	public bool IsNull() {
		return Id <= 0;
	}
	public void CleanupNullModel() {
	}		
}

/*
 * Pairs an anchor id with an activation flag; both can be set freely. An id of -1, which is also
 * the field's default, marks the model as null.
 */
using System;
using UnityEngine;

[Serializable]
public class GoodsAnchorModel : INullableModel {
	[SerializeField]
	private bool mIsActivate          = false;
	[SerializeField]
	private int mId                   = -1;
	
	public GoodsAnchorModel(int id, bool is_activate) {
		mId = id;
		mIsActivate = is_activate;
	}
	
	public int Id {
		get {
			return mId;
		}
		set {
			mId = value;
		}
	}
	
	public bool IsActivate {
		get {
			return mIsActivate;
		}
		set {
			mIsActivate = value;
		}
	}
	
	public bool IsNull() {
		return mId == -1;
	}
	
	public void CleanupNullModel() {
	}		
}

/*
 * Holds read-only data for one hook: its id, attribute, position, anchor position and fixed
 * direction, all set once in the constructor. The map id is not stored; MapId derives it from the
 * hook id each time it is read.
 */
using UnityEngine;

public class HookModel {
	private int mId;
	private Define.Hook.Attribute mAttribute;
	private Vector3 mPosition;
	private Vector3 mAnchorPosition;
	private Vector3 mFixDirection;
	
	/// <summary>
	/// fix_direction comes before anchor_pos in the parameter list.
	/// </summary>
	public HookModel(int id, Define.Hook.Attribute attribute, Vector3 pos, Vector3 fix_direction, Vector3 anchor_pos) {
		mId            = id;
		mAttribute     = attribute;
		mPosition      = pos;
		mFixDirection  = fix_direction;
		mAnchorPosition = anchor_pos;
	}

	public int Id {
		get {
			return mId;
		}
	}
	
	public int MapId {
		get {
			return Define.Hook.ConvertHookIdToMapId(Id);
		}
	}
	
	public Define.Hook.Attribute Attribute {
		get {
			return mAttribute;
		}
	}
	
	public Vector3 Position {
		get {
			return mPosition;
		}
	}
	
	public Vector3 AnchorPosition {
		get {
			return mAnchorPosition;
		}
	}
	
	public Vector3 FixDirection {
		get {
			return mFixDirection;
		}
	}
}

/*
 * Each frame it finds ICollisionExecuteObject components within a sphere of radius 0.5 on the
 * reference-object layers, ignoring its own GameObject. OnEnterExecute is called once when an
 * object first appears and OnExitExecute once when a tracked object is no longer found. Both
 * receive the transform and unit controller given to Initialize, and nothing runs before
 * Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExecuteCollisionDetector : MonoBehaviour {
	
	private const float COLLIDE_RADIUS = 0.5f;
	
	private Transform mTransform = null;
	private IUnitController mUnitController = null;
	private List<ICollisionExecuteObject> mCollidedObjectList = new List<ICollisionExecuteObject>();

	public void Initialize(Transform tran, IUnitController unit) {
		mTransform = tran;
		mUnitController = unit;
	}

	void Update() {
		if(mTransform == null) {
			return;
		}
		
		// Sized before this frame's additions, so objects added below have no flag and are not
		// exited in the same frame.
		bool[] is_collides = new bool[mCollidedObjectList.Count];
		Collider[] collids = Physics.OverlapSphere(mTransform.position, COLLIDE_RADIUS, Define.Layer.MASK_REF_OBJ);
		if(collids != null) {
			for(int i = 0; i < collids.Length; i++) {
				if(collids[i] == null || collids[i].gameObject == gameObject) {
					continue;
				}
				var obj = collids[i].transform.GetComponent<ICollisionExecuteObject>();
				if(obj == null) {
					continue;
				}
				int index = mCollidedObjectList.IndexOf(obj);
				if(index != -1) {
					if(index < is_collides.Length) is_collides[index] = true;
				} else {
					obj.OnEnterExecute(mTransform, mUnitController);
					mCollidedObjectList.Add(obj);
				}
			}
		}

		// Walking backwards keeps the remaining indices valid while entries are removed.
		for(int i = is_collides.Length - 1; i >= 0; i--) {
			if(is_collides[i]) {
				continue;
			}
			mCollidedObjectList[i].OnExitExecute(mTransform, mUnitController);
			mCollidedObjectList.RemoveAt(i);
		}
	}
}

/*
 * Tracks trigger overlaps that carry command holders and keeps them sorted by layer priority, then
 * by distance to this detector. OnTriggerEnter and OnTriggerExit edit mCollidedObjects and set a
 * flag. LateUpdate compares the list with a snapshot taken at the last change. When they differ,
 * it moves outlines from the old entries to the newly selected one and raises
 * UpdatedCollisionCallback. CollidedObjects picks one entry from the end of the sorted list.
 * Initialize must run before ForceExecuteColidedObjects, which passes its transform and unit on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 衝突検出
/// </summary>
public class CollisionDetector : MonoBehaviour, ICollisionDetector
{
	//======================================================================
	// 変数
	//======================================================================
	[SerializeField]
	private List<CollidedObject> mCollidedObjects = new List<CollidedObject>();
	/// <summary>
	/// Snapshot of the list from the last change that LateUpdate acted on. It is the list
	/// HideOutline walks, and the one compared against mCollidedObjects to detect a change.
	/// </summary>
	private List<CollidedObject> mPrevCollidedObjects = new List<CollidedObject>();
	/// <summary>
	/// ShowOutline and HideOutline check this field, not the IsShowOutline property below.
	/// </summary>
	private bool mIsShowOutline = true;

	/// <summary>
	/// mTransform and mUnitController are set only by Initialize and are only passed on to
	/// OnEnterExecute.
	/// </summary>
	private Transform mTransform;
	private IUnitController mUnitController;
	/// <summary>
	/// Set by trigger events and Clear, and consumed by LateUpdate, so the comparison runs at most
	/// once per frame, after that frame's trigger callbacks.
	/// </summary>
	private bool mShouldCheck;

	//======================================================================
	// プロパティ
	//======================================================================
	/// <summary> アウトラインを表示させるか。 </summary>
	public bool IsShowOutline { get; set; }

	//======================================================================
	// メソッド
	//======================================================================
	public ICommandHolderObject[] CollidedObjects(bool is_exclude_road_obj = false)
	{
		// Walks from the end of the sorted list, so the pick has the highest layer priority and,
		// within that priority, the greatest distance. With the flag set, trailing Road-tagged
		// entries are skipped. An empty list, or only Road entries when excluding, yields null.
		// Example: [ground, Road-tagged obstacle] with exclusion returns the ground entry's
		// holders.
		CollidedObject collided_obj = null;
		for (int i = mCollidedObjects.Count - 1; i >= 0; i--)
		{
			collided_obj = mCollidedObjects[i];
			if (is_exclude_road_obj)
			{
				if (!collided_obj.GameObject.CompareTag("Road"))
				{
					break;
				}
				// Clearing here makes the result null when every entry is Road-tagged, rather than
				// the last one checked.
				collided_obj = null;
			}
			else
			{
				break;
			}
		}

		return (collided_obj != null) ? collided_obj.CommandHolders : null;
	}

	public event Action UpdatedCollisionCallback;
	public event Func<Collider, bool> AnimalRaycastCallback;

	/// <summary>
	/// Must run before ForceExecuteColidedObjects, or null transform and unit are passed to the
	/// executables.
	/// </summary>
	public void Initialize(Transform tran, IUnitController unit)
	{
		mTransform = tran;
		mUnitController = unit;
	}

	public void Clear()
	{
		mCollidedObjects.Clear();
		// Flagging lets the next LateUpdate see the emptied list differ from the snapshot, hide
		// the old outlines and raise the callback.
		mShouldCheck = true;
	}

	/// <summary> 接触しているオブジェクト群を初回実行している状態にする </summary>
	public void ForceExecuteColidedObjects()
	{
		// This returns early only on an empty list. After it, every entry with an
		// ICollisionExecuteObject gets OnEnterExecute, not just the selected one.
		if(CollidedObjects(false) == null)
		{
			return;
		}

		for(int i=0; i<mCollidedObjects.Count; i++)
		{
			var executable = mCollidedObjects[i].GameObject.GetComponent<ICollisionExecuteObject>();
			if(executable == null)
			{
				continue;
			}

			executable.OnEnterExecute(mTransform, mUnitController);
		}
	}

	/// <summary>
	/// Runs once at creation and shifts the detector forward by half a grid cell in local space.
	/// </summary>
	private void Awake()
	{
		//念のため少し手前にずらす
		transform.localPosition += Vector3.forward * Define.Ground.GRID_SIZE * 0.5f;
	}

	//------------------------------------------------------------
	//### イベント ###
	//------------------------------------------------------------
	private void LateUpdate()
	{
		if (!mShouldCheck)
		{
			return;
		}
		mShouldCheck = false;

		// Compares the GameObject at each index, so a pure reordering also counts as a change.
		if (IsSame(mPrevCollidedObjects, mCollidedObjects))
		{
			return;
		}

		// Hiding must come before the snapshot is overwritten, because HideOutline walks
		// mPrevCollidedObjects.
		HideOutline();

		// Copied into the existing list rather than assigned, so later edits to mCollidedObjects
		// leave the snapshot intact.
		mPrevCollidedObjects.Clear();
		mPrevCollidedObjects.AddRange(mCollidedObjects);

		ShowOutline();

		if(UpdatedCollisionCallback != null)
		{
			UpdatedCollisionCallback();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Colliders whose GameObject has no ICommandHolderObject are ignored entirely.
		ICommandHolderObject[] holders = other.GetComponents<ICommandHolderObject>();
		if (holders == null || holders.Length == 0)
		{
			return;
		}

		// For character-layer colliders, a subscriber returning true vetoes registration. With no
		// subscriber they are registered normally.
		if (other.gameObject.layer == Define.Layer.INDEX_CHARACTER && AnimalRaycastCallback != null && AnimalRaycastCallback(other))
		{
			return;
		}

		// 重複して登録されないように確認
		List<CollidedObject> exist_objs = mCollidedObjects.FindAll(obj => ((obj != null) && (obj.IsSame(other.gameObject))));
		// A second enter from the same GameObject adds nothing, but the purge and sort below still
		// run.
		if (exist_objs.Count == 0)
		{
			mCollidedObjects.Add(new CollidedObject(other.gameObject, holders));
		}

		// 存在しないものを消す
		mCollidedObjects.RemoveAll(obj => ((obj == null) || (!obj.Exists())));

		// 近い順にソートしておく
		mCollidedObjects.Sort(Compare);

		mShouldCheck = true;
	}

	private void OnTriggerExit(Collider other)
	{
		ICommandHolderObject[] holders = other.GetComponents<ICommandHolderObject>();
		if (holders == null || holders.Length == 0)
		{
			return;
		}
		// Besides the exiting object, this also drops destroyed or inactive entries.
		mCollidedObjects.RemoveAll(obj => ((obj == null) || (!obj.Exists()) || (obj.IsSame(other.gameObject))));

		mShouldCheck = true;
	}

	//############################################################
	//### 関数 ###
	//############################################################
	/// <summary>
	/// 距離比較
	/// </summary>
	private int Compare(CollidedObject obj1, CollidedObject obj2)
	{
		// レイヤーによって優先度を決める
		int layer_result = LayerToPriority(obj1.GameObject.layer).CompareTo(LayerToPriority(obj2.GameObject.layer));
		// Ascending order puts unknown layers (-1) first, then ground 1, obstacle 2 and character
		// 3, with ties broken nearer-first. Example: a character at distance 5 sorts after a
		// ground tile at distance 1, so CollidedObjects picks the character.
		if (layer_result != 0)
		{
			return layer_result;
		}

		// 主人公との距離
		float distance1 = (obj1.GameObject.transform.position - this.transform.position).sqrMagnitude;
		// Squared distances keep the same order as real distances without a square root.
		float distance2 = (obj2.GameObject.transform.position - this.transform.position).sqrMagnitude;
		return distance1.CompareTo(distance2);
	}

	/// <summary>
	/// レイヤー情報を優先情報に変換
	/// </summary>
	private int LayerToPriority(int layer)
	{
		// Any other layer maps to -1, below every listed layer.
		if (layer == Define.Layer.INDEX_CHARACTER) { return 3; }
		if (layer == Define.Layer.INDEX_OBSTACLE) { return 2; }
		if (layer == Define.Layer.INDEX_GROUND) { return 1; }

		return -1;
	}

	/// <summary>
	/// 同値チェック
	/// </summary>
	private bool IsSame(List<CollidedObject> objects1, List<CollidedObject> objects2)
	{
		// Order-sensitive element-wise check: the same objects in a different order count as
		// different.
		if (objects1.Count != objects2.Count)
		{
			return false;
		}

		for (int i = 0; i < objects1.Count; i++)
		{
			if (!(objects1[i].IsSame(objects2[i])))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary> アウトライン表示 </summary>
	private void ShowOutline()
	{
		if (!mIsShowOutline)
		{
			return;
		}
		// Only the holders of the single entry chosen by CollidedObjects are outlined, not every
		// overlapping object.
		if (CollidedObjects(false) == null)
		{
			return;
		}

		for (int i = 0; i < CollidedObjects(false).Length; i++)
		{
			CollidedObjects(false)[i].ShowOutline();
		}
	}

	/// <summary> アウトライン非表示 </summary>
	private void HideOutline()
	{
		if (!mIsShowOutline)
		{
			return;
		}

		// Hides every holder of every previous entry, which covers whatever ShowOutline outlined
		// last time.
		for (int i = 0; i < mPrevCollidedObjects.Count; i++)
		{
			for (int j = 0; j < mPrevCollidedObjects[i].CommandHolders.Length; j++)
			{
				mPrevCollidedObjects[i].CommandHolders[j].HideOutline();
			}
		}
	}

	//############################################################
	//## クラス ##
	//############################################################
	[Serializable]
	private class CollidedObject
	{
		//============================================================
		// 変数
		//============================================================
		[SerializeField]
		private GameObject mGameObject;
		/// <summary>
		/// Not marked for serialization, unlike mGameObject, so the inspector shows only the
		/// GameObject of each entry.
		/// </summary>
		private ICommandHolderObject[] mCommandHolders;

		//============================================================
		// プロパティ
		//============================================================

		public GameObject GameObject { get { return mGameObject; } }
		public ICommandHolderObject[] CommandHolders { get { return mCommandHolders; } }

		//============================================================
		// メソッド
		//============================================================

		/// <summary> コンストラクタ </summary>
		public CollidedObject(GameObject obj, ICommandHolderObject[] holders)
		{
			mGameObject = obj;
			mCommandHolders = holders;
		}

		/// <summary> このオブジェクトと一致判定 </summary>
		/// <param name="collided_object"> 照合するオブジェクト </param>
		public bool IsSame(CollidedObject collided_object)
		{
			if (collided_object == null)
			{
				return false;
			}
			if (GameObject == null || collided_object.GameObject == null)
			{
				return false;
			}

			// Identity is decided by the GameObjects' hash codes. A null on either side counts as
			// not the same, so two null entries never match.
			return GameObject.GetHashCode() == collided_object.GameObject.GetHashCode();
		}

		/// <summary> このオブジェクトと一致判定 </summary>
		/// <param name="game_object"> 照合するオブジェクト </param>
		public bool IsSame(GameObject game_object)
		{
			if (GameObject == null || game_object == null)
			{
				return false;
			}

			return GameObject.GetHashCode() == game_object.GetHashCode();
		}

		/// <summary> 自インスタンスが有効か </summary>
		public bool Exists()
		{
			// Unity's null check also treats destroyed objects as null, so destroyed and inactive
			// objects both count as gone.
			return GameObject != null && GameObject.activeInHierarchy;
		}
	}
}

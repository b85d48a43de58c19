/*
 * Models a gatherable item at a fixed position. The group-based constructor draws an item id from
 * the group's table for the current season, weighted by mProbability. The id-based constructor
 * sets the id directly. Reset sets the id to -1, which means nothing is present (Exists is false),
 * while IsNull only treats an id of 0 as null.
 */
using System;
using UnityEngine;

[Serializable]
public class GatheringModel : INullableModel {
	private const int QUALITY_MIN = 1;
	
	[SerializeField]
	private int mId;
	[SerializeField]
	private int mGroup;
	[SerializeField]
	private int[] mProbability;
	[SerializeField]
	private Vector3 mPosition;
	[SerializeField]
	private int mQuality;
	private GatheringMasterModel mMaster = null;
	/// <summary>
	/// Both masters are cached; mMaster is cleared whenever the id changes so it can be looked up
	/// again.
	/// </summary>
	private GatheringGroupMasterModel mGroupMaster = null;
	
	public GatheringModel(int group, int[] probability, Vector3 pos, Define.Time.SeasonEnum season) {
		mGroup = group;
		mProbability = probability;
		mPosition = pos;
		mQuality = QUALITY_MIN;
		
		// リスポーンを実行
		Respawn(season);
	}

	public GatheringModel(int id, Vector3 pos, int quality = QUALITY_MIN) {
		mId = id;
		mPosition = pos;
		mQuality = quality;
	}

	public int Id {
		get {
			return mId;
		}
	}

	public bool Exists {
		get {
			return mId >= 0;
		}
	}

	public Vector3 Position {
		get {
			return mPosition;
		}
	}

	public int Quality {
		get {
			return mQuality;
		}
	}

	public GatheringMasterModel Master {
		get {
			if(null == mMaster) {
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetGathering(mId);
			}
			
			return mMaster;
		}
	}
	
	//採取物のグループマスターを取得
	private GatheringGroupMasterModel GroupMaster {
		get {
			if(null == mGroupMaster) {
				mGroupMaster = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetGatheringGroup(mGroup);
			}
			
			return mGroupMaster;
		}
	}
	
	public string Name {
		get {
			return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Master.NameId);
		}
	}
	
	public bool IsNull() {
		return (Id == 0);
	}
	
	public void CleanupNullModel() {
	}
	
	//採取物マスタリセット(仮に無)
	public void Reset() {
		// Dropping the cached master lets the next Master access fetch the record for the new id.
		mId = -1;
		mMaster = null;
	}
	
	//リスポーン処理
	public void Respawn(Define.Time.SeasonEnum season) {
		//1度採取物マスタをリセットして、今のモデルを削除。
		Reset();
		
		//グループマスタの現在の季節の採取物テーブルを取得
		int[][] id = SystemUtility.GetValue(GroupMaster.GatheringTable, (int)season, null);
		
		// With no table for the season, the id stays -1, so nothing spawns.
		if(id == null)
			return;
		
		//確率と該当の採取物リストを渡して抽選
		int[] lot_list = SystemUtility.GetByProbability(id, mProbability);
		
		// A null draw also leaves the id at -1.
		if(lot_list == null)
			return;
		
		//採取物IDをセット
		mId = lot_list[UnityEngine.Random.Range(0, lot_list.Length)];
	}
}

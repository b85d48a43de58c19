/*
 * Loads three bug tables in sequence: bugs, bug points and bug races. Each is parsed from its own
 * binary asset by a matching data class and wrapped into models. Bugs are indexed twice, by Id and
 * by ItemId. Bug points are indexed by Id and are also grouped into lists of point ids for each
 * PointId. All getters read these dictionaries, so Setup must run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターの実体クラス(昆虫)
/// </summary>
public class BugMasterCollection : IMasterCollection
{
	// 変数(const).
	private Dictionary<int, BugPointMasterModel> mBugPointDatas = new Dictionary<int, BugPointMasterModel>();
	private Dictionary<int, BugMasterModel> mBugDatas = new Dictionary<int, BugMasterModel>();
	/// <summary>
	/// Second index over the same bug models, keyed by ItemId so item-based lookups need no scan;
	/// each ItemId must be unique or Setup's Add throws.
	/// </summary>
	private Dictionary<int, BugMasterModel> mItemIdGroupBugDatas = new Dictionary<int, BugMasterModel>();
	/// <summary>
	/// Maps a PointId to the Ids of the bug point entries that carry it, in the order the rows were
	/// read.
	/// </summary>
	private Dictionary<int, List<int>> mBugPoints = new Dictionary<int, List<int>>();
	private Dictionary<int, BugRaceMasterModel> mBugRaceDatas = new Dictionary<int, BugRaceMasterModel>();

	/// <summary>
	/// 昆虫データ配列
	/// </summary>
	public int[] BugIds
	{
		get { return mBugDatas.KeyToArray(); }
	}
	/// <summary>
	/// 昆虫地点IDリストを取得する
	/// </summary>
	/// <param name="point_id">昆虫地区のID</param>
	/// <returns>昆虫地点IDリスト</returns>
	public int[] GetBugPointIds(int point_id)
	{
		// Returns null when no bug point has this PointId; otherwise it returns a fresh array
		// copied from the list, so callers cannot change the stored grouping through it.
		List<int> _bug_points_ = mBugPoints.GetValue(point_id);

		if(_bug_points_ == null)
		{
			return null;
		}

		return _bug_points_.ToArray();
	}
	/// <summary>
	/// 昆虫地点データの取得
	/// </summary>
	/// <param name="id">ID</param>
	/// <returns>該当するデータ</returns>
	public BugPointMasterModel GetBugPointData(int id)
	{
		return mBugPointDatas.GetValue(id);
	}
	/// <summary>
	/// 昆虫データの取得
	/// </summary>
	/// <param name="id">昆虫ID</param>
	/// <returns>該当するデータ</returns>
	public BugMasterModel GetBugData(int id)
	{
		return mBugDatas.GetValue(id);
	}
	/// <summary>
	/// 昆虫データの取得(アイテムIDで取得)
	/// </summary>
	/// <param name="item_id">昆虫のアイテムID</param>
	/// <returns>該当するデータ</returns>
	public BugMasterModel GetBugDataFromItemId(int item_id)
	{
		return mItemIdGroupBugDatas.GetValue(item_id);
	}
	/// <summary>
	/// 昆虫対決データの取得
	/// </summary>
	/// <param name="id">昆虫対決ID</param>
	/// <returns>該当するデータ</returns>
	public BugRaceMasterModel GetBugRaceData(int id)
	{
		return mBugRaceDatas.GetValue(id);
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		mBugDatas.Clear();
		mItemIdGroupBugDatas.Clear();
		CBugData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/BugData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		{
			CBugData.SBugData[] _bug_data_;
			_bug_data_ = CBugData.mBugDataStructDic.ValueToArray();
			for (int _bug_id = 0; _bug_id < _bug_data_.Length; _bug_id++)
			{
				BugMasterModel _bug_master_model_ = new BugMasterModel(_bug_data_[_bug_id]);
				mBugDatas.Add(_bug_master_model_.Id, _bug_master_model_);
				mItemIdGroupBugDatas.Add(_bug_master_model_.ItemId, _bug_master_model_);
			}
		}
		mBugPointDatas.Clear();
		CBugPointData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/BugPointData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		{
			CBugPointData.SBugPointData[] _bug_point_data_;
			_bug_point_data_ = CBugPointData.mBugPointDataStructDic.ValueToArray();
			for (int _bug_point_id = 0; _bug_point_id < _bug_point_data_.Length; _bug_point_id++)
			{
				BugPointMasterModel _bug_master_model_ = new BugPointMasterModel(_bug_point_data_[_bug_point_id]);
				mBugPointDatas.Add(_bug_master_model_.Id, _bug_master_model_);

				// The list for a PointId is created on its first entry and appended to afterwards;
				// for example, rows Id 10 and Id 11 with PointId 1 and row Id 12 with PointId 2
				// give {1: [10, 11], 2: [12]}.
				if(!mBugPoints.ContainsKey(_bug_master_model_.PointId))
				{
					mBugPoints.Add(_bug_master_model_.PointId, new List<int>());
				}
				mBugPoints[_bug_master_model_.PointId].Add(_bug_master_model_.Id);
			}
		}
		mBugRaceDatas.Clear();
		CBugRaceData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/BugRaceData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		{
			CBugRaceData.SBugRaceData[] _bug_race_data_;
			_bug_race_data_ = CBugRaceData.mBugRaceDataStructDic.ValueToArray();
			for (int _bug_race_id = 0; _bug_race_id < _bug_race_data_.Length; _bug_race_id++)
			{
				BugRaceMasterModel _bug_race_master_model_ = new BugRaceMasterModel(_bug_race_data_[_bug_race_id]);
				mBugRaceDatas.Add(_bug_race_master_model_.Id, _bug_race_master_model_);
			}
		}
	}

	/// <summary>
	/// セットアップが必要かどうか
	/// </summary>
	/// <returns>true:必要/false:不要</returns>
	public bool ShouldSetup()
	{
		// The negations are joined with &&, so this is true only while none of the three tables
		// reports its setup as finished.
		return !CBugData.IsSetupEnd() && !CBugPointData.IsSetupEnd() && !CBugRaceData.IsSetupEnd();
	}
}

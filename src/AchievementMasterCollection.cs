/*
 * Keeps the achievement master table in memory as models keyed by id, which Setup builds from a
 * binary asset that CAchievementData parses. The lookups, the counts and the header-to-sub-item
 * grouping all read this one dictionary, so Setup must run before any of them. An entry whose
 * ParentId equals the NONE header id is a header, and any other ParentId names the header it sits
 * under.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターの実体クラス(成績)
/// </summary>
public class AchievementMasterCollection : IMasterCollection
{
	// 変数(const).
	private Dictionary<int, AchievementMasterModel> mAchievementDatas = new Dictionary<int, AchievementMasterModel>();
	/// <summary>
	/// データの取得
	/// </summary>
	/// <param name="id">成績ID</param>
	/// <returns>該当するデータ</returns>
	public AchievementMasterModel GetAchievementData(int id)
	{
		// ContainsKey is checked first, so an unknown id gives null instead of an exception.
		return mAchievementDatas.ContainsKey(id) ? mAchievementDatas.GetValue(id) : null;
	}
	public AchievementMasterModel[] GetAchievementDatas()
	{
		return mAchievementDatas.ValueToArray();
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		mAchievementDatas.Clear();

		CAchievementData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/AchievementData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

		CAchievementData.SAchievementData[] _achievement_data_;
		_achievement_data_ = CAchievementData.mAchievementDataStructDic.ValueToArray();
		for (int _achievement_id = 0; _achievement_id < _achievement_data_.Length; _achievement_id++)
		{
			AchievementMasterModel _achievement_master_model_ = new AchievementMasterModel(_achievement_data_[_achievement_id]);
			// The key is the model's own Id, not the loop index, so two rows with the same Id make
			// Add throw.
			mAchievementDatas.Add(_achievement_master_model_.Id, _achievement_master_model_);
		}
	}
	/// <summary>
	/// セットアップが必要かどうか
	/// </summary>
	/// <returns>true:必要/false:不要</returns>
	public bool ShouldSetup()
	{
		return !CAchievementData.IsSetupEnd();
	}

	/// <summary>
	/// 大項目の数を返す
	/// </summary>
	/// <returns>大項目の数</returns>
	public int GetAchievementHeaderItemCount()
	{
		int _count_ = 0;

		// Ids are probed from 0 up to the entry count minus one, so the count matches the table
		// only when its ids run contiguously from 0; for example, three entries are read as ids 0,
		// 1 and 2.
		for (int i = 0; i < GetAchievementDatas().Length; i++)
		{
			if(GetAchievementData(i).ParentId == (int)Define.EAchievementHeaderId.NONE)
			{
				_count_++;
			}
		}

		return _count_;
	}

	/// <summary>
	/// 小項目の数を返す
	/// </summary>
	/// <returns>小項目の数</returns>
	public int GetAchievementSubItemCount()
	{
		int _count_ = 0;

		for (int i = 0; i < GetAchievementDatas().Length; i++)
		{
			if (GetAchievementData(i).ParentId != (int)Define.EAchievementHeaderId.NONE)
			{
				_count_++;
			}
		}

		return _count_;
	}

	/// <summary>
	/// 引数で渡されたIDの大項目に対応する小項目のデータを全て返す
	/// </summary>
	/// <param name="id">大項目のID</param>
	/// <returns>小項目のデータ</returns>
	public AchievementMasterModel[] GetSubItemModels(int id)
	{
		// Returns null when the given id is not a header, and an empty array when a header has no
		// sub-items.
		AchievementMasterModel _header_model_ = GetAchievementData(id);

		//大項目でなければnullを返す
		if (_header_model_.ParentId != (int)Define.EAchievementHeaderId.NONE)
		{
			return null;
		}

		List<AchievementMasterModel> _list_ = new List<AchievementMasterModel>();

		for (int i = 0; i < GetAchievementDatas().Length; i++)
		{
			AchievementMasterModel _data_model_ = GetAchievementData(i);
			if (_header_model_.Id == _data_model_.ParentId)
			{
				_list_.Add(_data_model_);
			}
		}

		return _list_.ToArray();
	}
}

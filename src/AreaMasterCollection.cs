/*
 * Keeps the area master table as models keyed by id. Setup clears it, has CAreaData parse the
 * binary area asset, and wraps each parsed row in a model. ShouldSetup reports true until
 * CAreaData says parsing is finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターの実体クラス(エリア)
/// </summary>
public class AreaMasterCollection : IMasterCollection
{
	// 変数(const).
	private Dictionary<int, AreaMasterModel> mAreas = new Dictionary<int, AreaMasterModel>();
	/// <summary>
	/// データの取得
	/// </summary>
	/// <param name="id">ID</param>
	/// <returns>該当するデータ</returns>
	public AreaMasterModel GetArea(int id)
	{
		return mAreas.GetValue(id);
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		mAreas.Clear();

		CAreaData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/AreaData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

		CAreaData.SAreaData[] _area_data_;

		_area_data_ = CAreaData.mAreaDataStructDic.ValueToArray();
		for (int _area_id = 0; _area_id < _area_data_.Length; _area_id++)
		{
			AreaMasterModel _area_master_model_ = new AreaMasterModel(_area_data_[_area_id]);
			// The model's own Id is the key, so a duplicate Id in the data makes Add throw.
			mAreas.Add(_area_master_model_.Id, _area_master_model_);
		}
	}

	/// <summary>
	/// セットアップが必要かどうか
	/// </summary>
	/// <returns>true:必要/false:不要</returns>
	public bool ShouldSetup()
	{
		return !CAreaData.IsSetupEnd();
	}
}

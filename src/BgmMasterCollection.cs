/*
 * Keeps the BGM master table as models keyed by id, rebuilt by Setup from the binary BGM asset
 * that CBgmData parses. GetBgmData looks up one entry and GetAllBgmData returns every loaded model
 * as an array. Both read the table left by the last Setup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターの実体クラス(BGM)
/// </summary>
public class BgmMasterCollection : IMasterCollection
{
	// 変数(const).
	private Dictionary<int, BgmMasterModel> mBgmDatas = new Dictionary<int, BgmMasterModel>();
	/// <summary>
	/// データの取得
	/// </summary>
	/// <param name="id">ID</param>
	/// <returns>該当するデータ</returns>
	public BgmMasterModel GetBgmData(int id)
	{
		return mBgmDatas.GetValue(id);
	}
	/// <summary>
	/// データの取得
	/// </summary>
	/// <returns>該当するデータ</returns>
	public BgmMasterModel[] GetAllBgmData()
	{
		return mBgmDatas.ValueToArray();
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		// Cleared first so a second Setup rebuilds the table instead of hitting duplicate keys.
		mBgmDatas.Clear();

		CBgmData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/BgmData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

		CBgmData.SBgmData[] _bgm_data_;

		_bgm_data_ = CBgmData.mBgmDataStructDic.ValueToArray();
		for (int _bgm_id = 0; _bgm_id < _bgm_data_.Length; _bgm_id++)
		{
			BgmMasterModel _bgm_master_model_ = new BgmMasterModel(_bgm_data_[_bgm_id]);
			mBgmDatas.Add(_bgm_master_model_.Id, _bgm_master_model_);
		}
	}

	/// <summary>
	/// セットアップが必要かどうか
	/// </summary>
	/// <returns>true:必要/false:不要</returns>
	public bool ShouldSetup()
	{
		return !CBgmData.IsSetupEnd();
	}
}

/*
 * Loads three animal tables into dictionaries keyed by id: the animal list from a binary asset
 * that CAnimalData parses, and the patrol patterns and patrol animals from two separate asset
 * objects. Setup rebuilds all three in that order and clears each one before filling it. The
 * getters and id lists only read them afterwards. ShouldSetup looks only at whether CAnimalData
 * has finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスターの実体クラス(動物)
/// </summary>
public class AnimalMasterCollection : IMasterCollection
{
	// 変数(const).
	private Dictionary<int, AnimalMasterModel> mAnimals = new Dictionary<int, AnimalMasterModel>();
	/// <summary>
	/// Patrol animal models keyed by their Id, filled from the patrol animal asset's element list.
	/// </summary>
	private Dictionary<int, PatrolAnimalMasterModel> mPatrolAnimals = new Dictionary<int, PatrolAnimalMasterModel>();
	/// <summary>
	/// Patrol pattern models keyed by their Id, filled from the pattern asset's element list.
	/// </summary>
	private Dictionary<int, PatrolAnimalPatternMasterModel> mPatrolPatterns = new Dictionary<int, PatrolAnimalPatternMasterModel>();
	/// <summary>
	/// 動物IDリスト
	/// </summary>
	public int[] AnimalIds
	{
		get
		{
			return mAnimals.KeyToArray();
		}
	}
	/// <summary>
	/// 動物データの取得
	/// </summary>
	/// <param name="id">動物ID</param>
	/// <returns>該当するデータ</returns>
	public AnimalMasterModel GetAnimal(int id)
	{
		return mAnimals.GetValue(id);
	}

	/// <summary>
	/// 巡回動物IDリスト
	/// </summary>
	public int[] PatrolAnimalIds
	{
		get
		{
			return mPatrolAnimals.KeyToArray();
		}
	}
	/// <summary>
	/// 巡回動物データの取得
	/// </summary>
	/// <param name="id">巡回動物ID</param>
	/// <returns>該当する巡回データ</returns>
	public PatrolAnimalMasterModel GetPatrolAnimal(int id)
	{
		return mPatrolAnimals.GetValue(id);
	}
	/// <summary>
	/// 巡回パターンデータの取得
	/// </summary>
	/// <param name="id">巡回パターンID</param>
	/// <returns>該当するパターンデータ</returns>
	public PatrolAnimalPatternMasterModel GetPatrolPattern(int id)
	{
		return mPatrolPatterns.GetValue(id);
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		mAnimals.Clear();

		CAnimalData.Setup(AssetBundleManager.Instance.LoadAsset<TextAsset>("Binary/AnimalData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

		CAnimalData.SAnimalData[] _animal_data_;
		_animal_data_ = CAnimalData.mAnimalDataStructDic.ValueToArray();
		for (int _animal_id = 0; _animal_id < _animal_data_.Length; _animal_id++)
		{
			AnimalMasterModel _animal_master_model_ = new AnimalMasterModel(_animal_data_[_animal_id]);
			// Keyed by the model's Id, not the loop index, so a repeated Id in the data makes Add
			// throw.
			mAnimals.Add(_animal_master_model_.Id, _animal_master_model_);
		}

		//パターンデータ読み込み
		mPatrolPatterns.Clear();
		PatrolPatternData _patrol_pattern_data_ = AssetBundleManager.Instance.LoadAsset<PatrolPatternData>("PatrolAnimal/PatrolPatternData", "Asset", Define.System.Language.JAPAN);
		// When the load returns null, the pattern table is left empty and Setup goes on to the
		// patrol animals.
		if (_patrol_pattern_data_ != null)
		{
			//パターン決定
			for (int i = 0; i < _patrol_pattern_data_.mPatrolPatternDataElementList.Count; i++)
			{
				PatrolAnimalPatternMasterModel _pattern_master_model_ = new PatrolAnimalPatternMasterModel(_patrol_pattern_data_.mPatrolPatternDataElementList[i]);
				mPatrolPatterns.Add(_pattern_master_model_.Id, _pattern_master_model_);
			}
		}

		//巡回データ読み込み
		mPatrolAnimals.Clear();
		PatrolAnimalData _patrol_animal_data_ = AssetBundleManager.Instance.LoadAsset<PatrolAnimalData>("PatrolAnimal/PatrolAnimalData", "Asset", Define.System.Language.JAPAN);
		// Same rule as the patterns: a null asset leaves the patrol animal table empty.
		if (_patrol_animal_data_ != null)
		{
			//巡回データ決定
			for (int i = 0; i < _patrol_animal_data_.mAiDataElementList.Count; i++)
			{
				PatrolAnimalMasterModel _patrol_animal_master_model_ = new PatrolAnimalMasterModel(_patrol_animal_data_.mAiDataElementList[i]);
				mPatrolAnimals.Add(_patrol_animal_master_model_.Id, _patrol_animal_master_model_);
			}
		}
	}
	/// <summary>
	/// セットアップが必要かどうか
	/// </summary>
	/// <returns>true:必要/false:不要</returns>
	public bool ShouldSetup()
	{
		// Only CAnimalData's state decides this; the two patrol tables are not consulted.
		return !CAnimalData.IsSetupEnd();
	}
}

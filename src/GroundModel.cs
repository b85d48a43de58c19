/*
 * Models one field or mine tile. It holds a ground type, an optional crop and obstacle, a
 * fertilizer id, a neglect counter, deposit HP with an ore item, and the ids of tiles it has
 * filled. Type reports Filled while the IsFilledFloor callback returns true; all transitions write
 * mType. On farmland, Cultivate comes before SowSeed, and each day Wet and then Dry drive the
 * crop's growth and stress. In the mine, SpawnDeposit sets the HP that TryMine wears down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GroundModel : INullableModel {
	[SerializeField]
	private int mId;
	[SerializeField]
	private int mMapId;
	[SerializeField]
	private int mAreaId;
	[SerializeField]
	private Define.Ground.TypeEnum mType;
	[SerializeField]
	private Vector3 mPosition;
	[SerializeField]
	private int mFertilizerId;
	[SerializeField]
	private CropModel mCrop           = null;
	[SerializeField]
	private ObstacleModel mObstacle   = null;
	[SerializeField]
	private int mNeglectedDays        = 0;
	[SerializeField]
	private int mOreItemId;
	[SerializeField]
	private int mHP                   = 0;
	/// <summary>
	/// Ids of other tiles filled through FillOther, kept until ClearFilledGroundIds.
	/// </summary>
	[SerializeField]
	private List<int> mFilledGroundIds = new List<int>();

	public GroundModel(int id, Define.Ground.TypeEnum type, Vector3 pos) {
		mId         = id;
		mType       = type;
		mPosition   = pos;
	}
	
	public GroundModel(int id, int map_id, int area_id, Define.Ground.TypeEnum type, Vector3 pos) {
		mId         = id;
		mMapId      = map_id;
		mAreaId     = area_id;
		mType       = type;
		mPosition   = pos;
	}
	
	public int Id {
		get {
			return mId;
		}
	}
	
	public int MapId {
		get {
			return mMapId;
		}
	}
	
	public int AreaId {
		get {
			return mAreaId;
		}
	}
	
	public Define.Ground.TypeEnum Type {
		get {
			// The callback only overrides the reported type; the predicates below use this
			// overridden value.
			if ((null != IsFilledFloor) && IsFilledFloor.Invoke()) {
				return Define.Ground.TypeEnum.Filled;
			}
			
			return mType;
		}
	}
	
	public Define.Ground.TypeEnum OriginalType {
		get {
			return mType;
		}
	}
	
	public bool IsFlat {
		get {
			return Define.Ground.TypeEnum.Flat == Type;
		}
	}
	
	public bool IsWet {
		get {
			return Define.Ground.TypeEnum.Wet == Type;
		}
	}
	
	public bool IsDeposit{
		get {
			return Define.Ground.TypeEnum.SoftDeposit == Type ||
				Define.Ground.TypeEnum.HardDeposit == Type ||
					Define.Ground.TypeEnum.BlackDeposit == Type;
		}
	}
	
	public Vector3 Position {
		get {
			return mPosition;
		}
	}
	
	public int FertilizerId {
		get {
			return mFertilizerId;
		}
	}
	
	public bool IsFertilized {
		get {
			// -1 is the cleared value written by Dry, Flatten, Cultivate and harvesting.
			return mFertilizerId > 0;
		}
	}
	
	public CropModel Crop {
		get {
			return mCrop;
		}
	}
	
	public bool HasCrop {
		get {
			// A crop with an id of 0 or less counts as no crop.
			return (null != mCrop) && (0 < mCrop.Id);
		}
	}
	
	public ObstacleModel Obstacle {
		get {
			return mObstacle;
		}
	}
	
	public int OreItemId {
		get {
			return mOreItemId;
		}
	}
	
	public int[] FilledGroundIds {
		get {
			// ToArray returns a new array, so changing it does not touch the stored list.
			return mFilledGroundIds.ToArray();
		}
	}
	
	public Func<bool> IsFilledFloor {
		get;
		set;
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
		if (null == mCrop) {
			return;
		}
		
		// A crop that reports null after its own cleanup is dropped entirely.
		mCrop.CleanupNullModel();
		if (mCrop.IsNull()) {
			mCrop = null;
		}
	}
	
	/// <summary>
	/// ならす
	/// </summary>
	public void Flatten() {
		if (IsFlat) {
			return;
		}
		
		// Flattening removes the crop, obstacle, fertilizer and neglect count, but keeps the ore
		// id and HP.
		mType        = Define.Ground.TypeEnum.Flat;
		mFertilizerId = -1;
		mCrop = null;
		mObstacle    = null;
		mNeglectedDays = 0;
	}
	
	/// <summary>
	/// 耕す
	/// </summary>
	public void Cultivate() {
		if (Define.Ground.TypeEnum.Cultivated == Type) {
			return;
		}
		
		mType        = Define.Ground.TypeEnum.Cultivated;
		mFertilizerId = -1;
		mCrop = null;
		mObstacle    = null;
		mNeglectedDays = 0;
	}
	
	/// <summary>
	/// 水をまく
	/// </summary>
	public void Wet() {
		// Bare ground never turns wet. Because an already wet tile is skipped, a crop grows at
		// most once between two calls to Dry.
		if (IsWet || !HasCrop) {
			return;
		}
		
		mType = Define.Ground.TypeEnum.Wet;
		Crop.Grow();
	}
	
	/// <summary>
	/// 地面を乾かす
	/// </summary>
	public void Dry() {
		// Fertilizer only lasts until the next Dry.
		mFertilizerId = -1;
		
		if (IsWet) {
			// 水を吸収して作物が成長中			
			mType = Define.Ground.TypeEnum.Cultivated;
			
			// A wet tile goes back to Cultivated and relieves the crop's stress; a tile that was
			// not watered adds stress instead.
			if (HasCrop) {
				Crop.ReleaseStress();
			}
			
			return;
		}
		
		if (HasCrop) {
			Crop.IncreaseStress();
		}
	}
	
	/// <summary>
	/// 種を蒔く
	/// </summary>
	/// <param name="crop_id">Crop identifier.</param>
	/// <param name="item_quality">Item quality.</param>
	public void SowSeed(int crop_id, int item_quality) {
		// 何か種蒔いてある or 耕してない土地には種まけない
		if (HasCrop || Define.Ground.TypeEnum.Cultivated != Type) {
			return;
		}
		
		// Item quality is centered on 2: quality 3 gives 1 × QUALITY_CONVERSION_RATE, quality 2
		// gives 0 and quality 1 gives a negative value.
		int quality = (item_quality - 2) * Define.Crop.QUALITY_CONVERSION_RATE;
		
		mCrop = new CropModel(crop_id, quality);
	}
	
	/// <summary>
	/// 肥料をまく
	/// </summary>
	/// <param name="item_id">Item identifier.</param>
	public void Fertilize(int item_id) {
		// Only one fertilizer can be applied per day, because Dry resets the id to -1.
		if (IsFertilized || !HasCrop) {
			return;
		}
		
		mFertilizerId = item_id;
		Crop.Upgrade(item_id);
	}
	
	/// <summary>
	/// 収穫
	/// </summary>
	public void HarvestCrop() {
		// Repeat-harvest crops stay and lose growth; any other crop is removed. In every case the
		// tile returns to Cultivated and unfertilized.
		if (HasCrop && Crop.CanRepeat) {
			Crop.ReduceGrowth();
		} else {
			mCrop = null;
		}
		
		mType         = Define.Ground.TypeEnum.Cultivated;
		mFertilizerId = -1;
	}

	public void MowCrop() {
		if (HasCrop) {
			mCrop = null;
		}
		
		mType         = Define.Ground.TypeEnum.Cultivated;
		mFertilizerId = -1;		
	}

	/// <summary>
	/// 水をあげなかったペナルティで作物にダメージを与える
	/// </summary>
	public void DamageCrop() {
		if (!HasCrop) {
			return;
		}
		
		Crop.Damage();
		
		// A crop that withers from damage is removed from the tile.
		if (Crop.IsWithered) {
			mCrop = null;
		}
	}
		
	/// <summary>
	/// 季節ごとに作物が変わる
	/// </summary>
	/// <param name="season">Season.</param>
	public void WitherCrop(Define.Time.SeasonEnum season) {
		if (!HasCrop) {
			return;
		}

		// A master Season of -1 means the crop suits every season; any other mismatch withers the
		// crop and also runs Dry.
		if (Crop.Master.Season != -1 && Crop.Master.Season != (int)season) {
			Crop.Wither();
			Dry();
		}
		
		// Only withered crops that are still seeds are removed; a withered grown crop stays on the
		// tile.
		if (Crop.IsWithered && Crop.IsSeed) {
			mCrop = null;
		}	
	}
	
	/// <summary>
	/// 草々が生えている
	/// </summary>
	public void GrowWeed(int probability = 1) {
		if (!IsFlat) {
			return;
		}
		
		// 雑草に変化させる
		if (UnityEngine.Random.Range(0, 100) < probability) {
			mType = Define.Ground.TypeEnum.Weedy;
		}
	}
	
	/// <summary>
	/// 耕したけど種撒かない奴が何日間続いているか
	/// </summary>
	public void CheckNeglect() {
		// Reads mType directly, so a tile reported as Filled by the callback is still checked.
		if (mType != Define.Ground.TypeEnum.Cultivated) {
			return;
		}
		
		if (HasCrop) {
			mNeglectedDays = 0;
		} else {
			// Counts consecutive checks without a crop; once the count reaches MAX_NEGLECT_DAYS
			// the tile is flattened.
			mNeglectedDays++;
		}
		
		if (mNeglectedDays >= Define.Ground.MAX_NEGLECT_DAYS) {
			Flatten();
		}
	}
	
	/// <summary>
	/// 障害物を散らす
	/// </summary>
	public void ScatterObstacle() {
		if (!IsFlat) {
			return;
		}
		
		// Two rolls: the first decides whether an obstacle appears at all, and the second picks
		// branch or rock with even odds.
		if (UnityEngine.Random.Range(0, 100) < Define.Ground.SCATTER_PROBABILITY) {
			if (UnityEngine.Random.Range(0, 100) % 2 == 0) {
				SpawnObstacle(Define.Obstacle.Id.Branch);
			} else {
				SpawnObstacle(Define.Obstacle.Id.Rock);
			}
		}
	}
	
	/// <summary>
	/// 障害物を出す
	/// </summary>
	/// <param name="obstacle_id">Obstacle identifier.</param>
	public void SpawnObstacle(Define.Obstacle.Id obstacle_id) {
		// Overwrites the type and any existing obstacle without checking the tile's state.
		mType    = Define.Ground.TypeEnum.Obstacle;
		mObstacle = new ObstacleModel((int)obstacle_id, Position);
	}
	
	/// <summary>
	/// 採掘する
	/// </summary>
	/// <param name="damage">Damage.</param>
	public bool TryMine(int damage) {
		if (!IsDeposit) {
			return false;
		}
		
		mHP = mHP - damage;
		
		// With 5 HP, damage 3 leaves 2 and returns false; another hit of 3 leaves -1, marks the
		// tile MinedDeposit and returns true.
		if (mHP > 0) {
			return false;
		}
		
		mType = Define.Ground.TypeEnum.MinedDeposit;
		return true;
	}
	
	/// <summary>
	/// 地層を出す
	/// </summary>
	/// <param name="type">Identifier.</param>
	/// <param name="ore_item_id">Ore Item identifier.</param>
	public void SpawnDeposit(Define.Ground.TypeEnum type, int ore_item_id) {
		mType      = type;
		mOreItemId = ore_item_id;
		mHP        = Define.Ground.GetDepositHP(type);
	}
	
	/// <summary>
	/// ランダムrootで採掘できる鉱石を再度抽選する(木の実など)
	/// </summary>
	public void ReLotteryOreItem(MineFloorMasterModel mine_floor) {
		if (null == mine_floor) {
			return;
		}
		
		List<MineItemMasterModel> item_list = SingletonMonoBehaviour<MasterManager>.Instance.MineMaster.GetMineItems(mine_floor.ItemTableId);
		int count      = item_list.Count;
		int[] weight   = new int[count];
		MineItemMasterModel[] list = new MineItemMasterModel[count];
		
		for (int i = 0; i < weight.Length; ++i) {
			// Null entries keep a weight of 0 and a null slot in the list.
			if (null != item_list[i]) {
				weight[i] = item_list[i].Weight;
				list[i]   = item_list[i];
			}
		}
		
		int lottery_index = SystemUtility.GetLotteryIndex(weight);
		
		// 当選したのは
		mOreItemId = list[lottery_index].ItemId;
	}
		
	/// <summary>
	/// 穴を掘る
	/// </summary>
	public void MakeHole() {
		mType = Define.Ground.TypeEnum.Hole;
	}
	
	/// <summary>
	/// 縄を垂らす
	/// </summary>
	public void HangDownRope() {
		mType = Define.Ground.TypeEnum.Rope;
	}
	
	/// <summary>
	/// 埋めたてる
	/// </summary>
	public void Fill() {
		mType = Define.Ground.TypeEnum.Filled;
	}
	
	/// <summary>
	/// 他のマスを埋める
	/// </summary>
	/// <param name="ground">Ground.</param>
	public void FillOther(GroundModel ground) {
		// Marks the other tile Filled and remembers its id, so the filled tiles can be looked up
		// later.
		ground.Fill();
		mFilledGroundIds.Add(ground.Id);
	}
	
	/// <summary>
	/// 埋めた土地情報をリセットする
	/// </summary>
	public void ClearFilledGroundIds() {
		mFilledGroundIds.Clear();
	}
}

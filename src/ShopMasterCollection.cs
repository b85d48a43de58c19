/*
 * Loads the shop master tables from binary assets and sorts them into per-shop lookups that the
 * getters read. Setup handles thirteen tables. For each table it loads a TextAsset named
 * "Binary/<table>" with the bytes extension and the Japanese language setting, passes it to that
 * table's Setup, and wraps each struct from the table's static dictionary in a model. Each model
 * goes into a list or dictionary, split by a display flag, tool level, season, daily-sale group or
 * Id range. The getters turn these containers into arrays, so they only have content after Setup
 * has run. ShouldSetup tells the caller whether any of the thirteen tables still needs loading.
 */
using System.Collections.Generic;

public class ShopMasterCollection: IMasterCollection{
	// 鶏ショップデータリスト(表示)
	private List<ShopMasterModel> mDisplayChickenShopDataList = new List<ShopMasterModel>();
	// 鶏ショップデータ(非表示)
	private Dictionary<int, ShopMasterModel> mNotDisplayChickenShopDatas   = new Dictionary<int, ShopMasterModel>();
	// 牛・羊ショップデータ(表示)
	private List<ShopMasterModel> mDisplayCattleAndSheepShopDataList = new List<ShopMasterModel>();
	// 牛・羊ショップデータ(非表示)
	private Dictionary<int, ShopMasterModel> mNotDisplayCattleAndSheepShopDatas = new Dictionary<int, ShopMasterModel>();
	// 道具ショップのデータ集合
	private Dictionary<int, UpgradeToolShopMasterModel> mUpgradeToolShopDatas = new Dictionary<int, UpgradeToolShopMasterModel>();
	// 鉱石ショップのデータ集合
	private Dictionary<int, List<ShopMasterModel>> mGroupByLevelMineralShopDatas = new Dictionary<int, List<ShopMasterModel>>();
	// 製作台ショップのデータ集合
	private Dictionary<int, MakerShopMasterModel> mMakerShopDatas = new Dictionary<int, MakerShopMasterModel>();
	// 建物ショップのデータ集合
	private Dictionary<int, BuildingShopMasterModel> mBuildingShopDatas = new Dictionary<int, BuildingShopMasterModel>();
	// 家具ショップのデータ集合
	private Dictionary<int, FurnitureShopMasterModel> mFurnitureShopDatas = new Dictionary<int, FurnitureShopMasterModel>();
	// 建材ショップのデータ集合
	private Dictionary<int, ShopMasterModel> mMaterialShopDatas = new Dictionary<int, ShopMasterModel>();
	// 料理屋ショップのデータ集合
	private Dictionary<int, List<RestaurantShopMasterModel>> mGroupedBySeasonCookingRecipeShopDatas = new Dictionary<int, List<RestaurantShopMasterModel>>();
	/// <summary>
	/// Seasonal dish entries, bucketed by the same season keys as the recipe map: -1 for items sold
	/// all year, 0 to 3 for the seasons.
	/// </summary>
	private Dictionary<int, List<RestaurantShopMasterModel>> mGroupedBySeasonDishShopDatas = new Dictionary<int, List<RestaurantShopMasterModel>>();
	/// <summary>
	/// Seasonal crop entries, bucketed by the same season keys as the recipe and dish maps.
	/// </summary>
	private Dictionary<int, List<RestaurantShopMasterModel>> mGroupedBySeasonCropShopDatas = new Dictionary<int, List<RestaurantShopMasterModel>>();
	/// <summary>
	/// Only restaurant entries whose Id falls in the cooking-tool range, keyed by Id; these never
	/// also appear in a seasonal bucket.
	/// </summary>
	private Dictionary<int, RestaurantShopMasterModel> mCookingToolShopDatas = new Dictionary<int, RestaurantShopMasterModel>();
	/// <summary>
	/// Every restaurant entry keyed by Id, whatever its category or season; GetRestaurantShopData
	/// reads this map.
	/// </summary>
	private Dictionary<int, RestaurantShopMasterModel> mRestaurantShopDatas = new Dictionary<int, RestaurantShopMasterModel>();
	// ココボックルのデータ集合
	private Dictionary<int, ShopMasterModel> mKorobokkurShopDatas = new Dictionary<int, ShopMasterModel>();
	// 種子ショップのデータ集合(全ての種子)
	private Dictionary<int, ShopMasterModel> mVarietyShopDatas = new Dictionary<int, ShopMasterModel>();
	// 種子ショップのデータ集合(初年度の種子)
	private Dictionary<int, ShopMasterModel> mFirstYearVarietyShopDatas = new Dictionary<int, ShopMasterModel>();
	// 釣り具ショップのデータ集合
	private Dictionary<int, ShopMasterModel> mFishingTackleShopDatas = new Dictionary<int, ShopMasterModel>();
	// 病院ショップのデータ集合
	private Dictionary<int, HospitalShopMasterModel> mNotDailySaleHospitalShopDatas = new Dictionary<int, HospitalShopMasterModel>();
	/// <summary>
	/// Daily-sale hospital entries grouped into lists by DailySaleGroupId; -1 is never a key here.
	/// </summary>
	private Dictionary<int, List<HospitalShopMasterModel>> mDailySaleHospitalShopDatas = new Dictionary<int, List<HospitalShopMasterModel>>();
	/// <summary>
	/// Every hospital entry keyed by Id, whether or not it belongs to a daily-sale group.
	/// </summary>
	private Dictionary<int, HospitalShopMasterModel> mHospitalShopDatas = new Dictionary<int, HospitalShopMasterModel>();

	public ShopMasterModel[] GetAllDisplayChickenShopDatas()
	{
		// Returns a new array each call, in the order the entries were added during Setup; the
		// displayed lists are not keyed, so they can hold repeated item ids.
		return mDisplayChickenShopDataList.ToArray();
	}
	public ShopMasterModel[] GetAllNotDisplayChickenShopDatas()
	{
		// Hidden chicken entries are keyed by ItemId rather than Id; Setup fills them.
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mNotDisplayChickenShopDatas);
	}
	public ShopMasterModel[] GetAllDisplayCattleAndSheepShopDatas()
	{
		return mDisplayCattleAndSheepShopDataList.ToArray();
	}
	public ShopMasterModel[] GetAllNotDisplayCattleAndSheepShopDatas()
	{
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mNotDisplayCattleAndSheepShopDatas);
	}
	public UpgradeToolShopMasterModel[] GetAllUpgradeToolShopDatas()
	{
		return SystemUtility.ValueToArray<int, UpgradeToolShopMasterModel>(mUpgradeToolShopDatas);
	}
	/// <summary>
	/// Collects every level bucket from -1 up to and including level. For example, level 2 gathers
	/// buckets -1, 0, 1 and 2 in that order and skips any level with no entries. A level below -1
	/// gives an empty array, and buckets keyed below -1 are never returned.
	/// </summary>
	public ShopMasterModel[] GetMineralShopDatas(int level)
	{
		List<ShopMasterModel> result_datas = new List<ShopMasterModel>();
		for(int i = -1; i <= level; ++i)
		{
			var datas = SystemUtility.GetValue<int, List<ShopMasterModel>>(mGroupByLevelMineralShopDatas, i, null);
			if(datas != null)
				result_datas.AddRange(datas);
		}

		return result_datas.ToArray();
	}
	public MakerShopMasterModel[] GetAllMakerShopDatas()
	{
		return SystemUtility.ValueToArray<int, MakerShopMasterModel>(mMakerShopDatas);
	}
	public BuildingShopMasterModel[] GetAllBuildingShopDatas()
	{
		return SystemUtility.ValueToArray<int, BuildingShopMasterModel>(mBuildingShopDatas);
	}
	public FurnitureShopMasterModel[] GetAllFurnitureShopDatas()
	{
		return SystemUtility.ValueToArray<int, FurnitureShopMasterModel>(mFurnitureShopDatas);
	}
	/// <summary>
	/// Splits furniture on one Id threshold: Ids at or above OUTDOOOR_FURNITURE_SHOP_START_ID count
	/// as outdoor, and all lower Ids count as indoor, so every entry lands in exactly one of the
	/// two results.
	/// </summary>
	public FurnitureShopMasterModel[] GetFurnitureShopDatas(bool is_outdoor_furniture)
	{
		var datas = SystemUtility.ValueToArray<int, FurnitureShopMasterModel>(mFurnitureShopDatas);
		var result = new List<FurnitureShopMasterModel>();
		foreach(var data in datas)
		{
			var append = is_outdoor_furniture ? data.Id >= Define.Furniture.OUTDOOOR_FURNITURE_SHOP_START_ID : data.Id < Define.Furniture.OUTDOOOR_FURNITURE_SHOP_START_ID;
			if(append)
				result.Add(data);
		}
		return result.ToArray();
	}
	public ShopMasterModel[] GetAllMaterialShopDatas()
	{
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mMaterialShopDatas);
	}
	/// <summary>
	/// Pass -1 for items sold all year or 0 to 3 for a season. After Setup all five keys exist, so
	/// those give an array, possibly empty. Any other key, or any call before Setup, returns null
	/// rather than an empty array.
	/// </summary>
	public RestaurantShopMasterModel[] GetGroupedBySeasonCookingRecipeShopDatas(int season)
	{
		var datas = SystemUtility.GetValue<int, List<RestaurantShopMasterModel>>(mGroupedBySeasonCookingRecipeShopDatas, season, null);
		if(datas == null)
			return null;
		return datas.ToArray();
	}
	/// <summary>
	/// Same contract as the recipe getter: keys -1 to 3 give arrays after Setup, and anything else
	/// gives null.
	/// </summary>
	public RestaurantShopMasterModel[] GetGroupedBySeasonDishShopDatas(int season)
	{
		var datas = SystemUtility.GetValue<int, List<RestaurantShopMasterModel>>(mGroupedBySeasonDishShopDatas, season, null);
		if(datas == null)
			return null;
		return datas.ToArray();
	}
	/// <summary>
	/// Same contract as the recipe getter, applied to the crop buckets.
	/// </summary>
	public RestaurantShopMasterModel[] GetGroupedBySeasonCropShopDatas(int season)
	{
		var datas = SystemUtility.GetValue<int, List<RestaurantShopMasterModel>>(mGroupedBySeasonCropShopDatas, season, null);
		if(datas == null)
			return null;
		return datas.ToArray();
	}
	public RestaurantShopMasterModel[] GetAllCookingToolShopDatas()
	{
		return SystemUtility.ValueToArray<int, RestaurantShopMasterModel>(mCookingToolShopDatas);
	}
	/// <summary>
	/// Looks up any restaurant entry by Id, including ones that no seasonal bucket or the tool map
	/// holds; a missing Id uses the null fallback.
	/// </summary>
	public RestaurantShopMasterModel GetRestaurantShopData(int id)
	{
		return SystemUtility.GetValue<int, RestaurantShopMasterModel>(mRestaurantShopDatas, id, null);
	}
	public ShopMasterModel[] GetAllKorobokkurShopDatas()
	{
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mKorobokkurShopDatas);
	}
	public ShopMasterModel[] GetAllVarietyShopDatas()
	{
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mVarietyShopDatas);
	}
	public ShopMasterModel[] GetFirstYearVarietyShopDatas()
	{
		// A subset of GetAllVarietyShopDatas; both maps hold the same model instances.
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mFirstYearVarietyShopDatas);
	}
	public ShopMasterModel[] GetAllFishingTackleShopDatas()
	{
		return SystemUtility.ValueToArray<int, ShopMasterModel>(mFishingTackleShopDatas);
	}
	public HospitalShopMasterModel[] GetNotDailySaleHospitalShopDatas()
	{
		return SystemUtility.ValueToArray<int, HospitalShopMasterModel>(mNotDailySaleHospitalShopDatas);
	}
	/// <summary>
	/// Returns the live dictionary itself, not a copy. Changes made by a caller alter this
	/// collection. A later Setup clears and refills the same instance the caller still holds.
	/// </summary>
	public Dictionary<int, List<HospitalShopMasterModel>> GetDailySaleHospitalShopDatas()
	{
		return mDailySaleHospitalShopDatas;
	}
	public HospitalShopMasterModel GetHospitalShopData(int id)
	{
		// Looks up a hospital entry by Id from the map that holds every entry, including
		// daily-sale ones; a missing Id uses the null fallback.
		return SystemUtility.GetValue<int, HospitalShopMasterModel>(mHospitalShopDatas, id, null);
	}
	/// <summary>
	/// Each block runs in the same order: clear its containers, set up the table from its asset,
	/// then read the table's struct dictionary. The table must be set up before its dictionary is
	/// read. Clearing first makes a repeat call rebuild the containers rather than add duplicates,
	/// which Dictionary.Add would reject with an exception.
	/// </summary>
	public void Setup()
	{
		// 鶏ショップデータ
		mDisplayChickenShopDataList.Clear();
		mNotDisplayChickenShopDatas.Clear();
		CChickenShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/ChickenShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CChickenShopData.SChickenShopData>(CChickenShopData.mChickenShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			// The display flag picks the container. Shown entries go to a list, and hidden ones
			// are keyed by ItemId, where two hidden entries sharing an ItemId would make Add
			// throw.
			if(data.mIsDisplay)
				mDisplayChickenShopDataList.Add(model);
			else
				mNotDisplayChickenShopDatas.Add(model.ItemId, model);
		}

		// 牛・羊ショップデータ
		mDisplayCattleAndSheepShopDataList.Clear();
		mNotDisplayCattleAndSheepShopDatas.Clear();
		CCattleAndSheepShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/CattleAndSheepShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CCattleAndSheepShopData.SCattleAndSheepShopData>(CCattleAndSheepShopData.mCattleAndSheepShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			// Same split as the chicken block: shown entries go to a list, and hidden ones are
			// keyed by ItemId.
			if(data.mIsDisplay)
				mDisplayCattleAndSheepShopDataList.Add(model);
			else
				mNotDisplayCattleAndSheepShopDatas.Add(model.ItemId, model);
		}

		// 道具ショップのデータ集合
		mUpgradeToolShopDatas.Clear();
		CUpgradeToolShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/UpgradeToolShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CUpgradeToolShopData.SUpgradeToolShopData>(CUpgradeToolShopData.mUpgradeToolShopDataStructDic))
		{
			var model = new UpgradeToolShopMasterModel(data);
			// Keyed by model Id, so two rows with the same Id would make Add throw; the same holds
			// for the other Id-keyed blocks below.
			mUpgradeToolShopDatas.Add(model.Id, model);
		}

		// 鉱石ショップ
		mGroupByLevelMineralShopDatas.Clear();
		CMineralShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/MineralShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CMineralShopData.SMineralShopData>(CMineralShopData.mMineralShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			// Entries are grouped by mRequireToolLevel, and a level's list is created the first
			// time that level appears; GetMineralShopDatas later merges levels up to a limit.
			var level = data.mRequireToolLevel;
			if(!mGroupByLevelMineralShopDatas.ContainsKey(level))
				mGroupByLevelMineralShopDatas.Add(level, new List<ShopMasterModel>());
			mGroupByLevelMineralShopDatas[level].Add(model);
		}

		// 製作台ショップのデータ集合
		mMakerShopDatas.Clear();
		CMakerShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/MakerShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CMakerShopData.SMakerShopData>(CMakerShopData.mMakerShopDataStructDic))
		{
			var model = new MakerShopMasterModel(data);
			mMakerShopDatas.Add(model.Id, model);
		}

		// 建物ショップ
		mBuildingShopDatas.Clear();
		CBuildingShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/BuildingShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CBuildingShopData.SBuildingShopData>(CBuildingShopData.mBuildingShopDataStructDic))
		{
			var model = new BuildingShopMasterModel(data);
			mBuildingShopDatas.Add(model.Id, model);
		}

		// 家具ショップ
		mFurnitureShopDatas.Clear();
		CFurnitureShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/FurnitureShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CFurnitureShopData.SFurnitureShopData>(CFurnitureShopData.mFurnitureShopDataStructDic))
		{
			var model = new FurnitureShopMasterModel(data);
			mFurnitureShopDatas.Add(model.Id, model);
		}

		// 建材ショップ
		mMaterialShopDatas.Clear();
		CMaterialShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/MaterialShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CMaterialShopData.SMaterialShopData>(CMaterialShopData.mMaterialShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			mMaterialShopDatas.Add(model.Id, model);
		}

		// 料理屋ショップ
		mGroupedBySeasonCookingRecipeShopDatas.Clear();
		mGroupedBySeasonDishShopDatas.Clear();
		mGroupedBySeasonCropShopDatas.Clear();
		mCookingToolShopDatas.Clear();
		mRestaurantShopDatas.Clear();
		// The key -1 marks items sold in every season; 0 to 3 are the four seasons, so five
		// buckets exist per map.
		const int COMMON_SEASON = -1;
		const int SEASON_TYPE_NUM = 4;
		// いつでも売ってるモノ
		mGroupedBySeasonCookingRecipeShopDatas.Add(COMMON_SEASON, new List<RestaurantShopMasterModel>());
		mGroupedBySeasonDishShopDatas.Add(COMMON_SEASON, new List<RestaurantShopMasterModel>());
		mGroupedBySeasonCropShopDatas.Add(COMMON_SEASON, new List<RestaurantShopMasterModel>());
		// 季節で売ってるモノ
		for(int i = 0; i < SEASON_TYPE_NUM; ++i)
		{
			mGroupedBySeasonCookingRecipeShopDatas.Add(i, new List<RestaurantShopMasterModel>());
			mGroupedBySeasonDishShopDatas.Add(i, new List<RestaurantShopMasterModel>());
			mGroupedBySeasonCropShopDatas.Add(i, new List<RestaurantShopMasterModel>());
		}
		CRestaurantShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/RestaurantShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CRestaurantShopData.SRestaurantShopData>(CRestaurantShopData.mRestaurantShopDataStructDic))
		{
			var model = new RestaurantShopMasterModel(data);
			mRestaurantShopDatas.Add(model.Id, model);
			// The cooking-tool Id range is tested first, so a tool never enters a seasonal bucket.
			// Other rows are bucketed only when Season is below 4. For example, an Id in the
			// recipe range with Season 2 goes to recipe bucket 2, and the same Id with Season 5
			// ends up only in mRestaurantShopDatas. A Season below -1 has no bucket, and the
			// indexer would throw.
			if(model.Id >= Define.Work.Restaurant.COOKING_TOOL_START_ID && model.Id <= Define.Work.Restaurant.COOKING_TOOL_END_ID)
				mCookingToolShopDatas.Add(model.Id, model);
			else if(model.Season < SEASON_TYPE_NUM)
			{
				// The recipe, dish and crop ranges are checked in that order. A row outside all
				// three is kept only in mRestaurantShopDatas.
				if(model.Id >= Define.Work.Restaurant.COOKING_RECIPE_START_ID && model.Id <= Define.Work.Restaurant.COOKING_RECIPE_END_ID)
					mGroupedBySeasonCookingRecipeShopDatas[model.Season].Add(model);
				else if(model.Id >= Define.Work.Restaurant.DISH_START_ID && model.Id <= Define.Work.Restaurant.DISH_END_ID)
					mGroupedBySeasonDishShopDatas[model.Season].Add(model);
				else if(model.Id >= Define.Work.Restaurant.CROP_START_ID && model.Id <= Define.Work.Restaurant.CROP_END_ID)
					mGroupedBySeasonCropShopDatas[model.Season].Add(model);
			}
		}

		// ココボックルのデータ集合
		mKorobokkurShopDatas.Clear();
		CKorobokkurShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/KorobokkurShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CKorobokkurShopData.SKorobokkurShopData>(CKorobokkurShopData.mKorobokkurShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			mKorobokkurShopDatas.Add(model.Id, model);
		}

		// 種子ショップのデータ集合
		mVarietyShopDatas.Clear();	// 全ての種子
		mFirstYearVarietyShopDatas.Clear();	// 初年度の種子
		CVarietyShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/VarietyShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CVarietyShopData.SVarietyShopData>(CVarietyShopData.mVarietyShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			mVarietyShopDatas.Add(model.Id, model);
			// First-year seeds go into both maps under the same Id, so the full map always
			// contains the first-year set.
			if(data.mIsFirstYear)
				mFirstYearVarietyShopDatas.Add(model.Id, model);
		}

		// 釣り具ショップデータ
		mFishingTackleShopDatas.Clear();
		CFishingTackleShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/FishingTackleShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CFishingTackleShopData.SFishingTackleShopData>(CFishingTackleShopData.mFishingTackleShopDataStructDic))
		{
			var model = new ShopMasterModel(data);
			mFishingTackleShopDatas.Add(model.Id, model);
		}

		// 病院ショップデータ
		mNotDailySaleHospitalShopDatas.Clear();
		mDailySaleHospitalShopDatas.Clear();
		mHospitalShopDatas.Clear();
		CHospitalShopData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/HospitalShopData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
		foreach(var data in SystemUtility.ValueToArray<int, CHospitalShopData.SHospitalShopData>(CHospitalShopData.mHospitalShopDataStructDic))
		{
			var model = new HospitalShopMasterModel(data);
			mHospitalShopDatas.Add(model.Id, model);
			// A DailySaleGroupId of -1 marks an entry that is not part of a daily sale. Any other
			// value collects the entry into that group's list, which is created when the group
			// first appears.
			if(model.DailySaleGroupId == -1)
				mNotDailySaleHospitalShopDatas.Add(model.Id, model);
			else
			{
				if(!mDailySaleHospitalShopDatas.ContainsKey(model.DailySaleGroupId))
					mDailySaleHospitalShopDatas.Add(model.DailySaleGroupId, new List<HospitalShopMasterModel>());
				mDailySaleHospitalShopDatas[model.DailySaleGroupId].Add(model);
			}
		}
	}

	/// <summary>
	/// Returns true if any one of the thirteen tables has not finished its own setup. It checks the
	/// tables' state, not whether this collection's containers are filled.
	/// </summary>
	public bool ShouldSetup()
	{
		return !CChickenShopData.IsSetupEnd()
			|| !CCattleAndSheepShopData.IsSetupEnd()
			|| !CUpgradeToolShopData.IsSetupEnd()
			|| !CMineralShopData.IsSetupEnd()
			|| !CMakerShopData.IsSetupEnd()
			|| !CBuildingShopData.IsSetupEnd()
			|| !CFurnitureShopData.IsSetupEnd()
			|| !CMaterialShopData.IsSetupEnd()
			|| !CRestaurantShopData.IsSetupEnd()
			|| !CKorobokkurShopData.IsSetupEnd()
			|| !CVarietyShopData.IsSetupEnd()
			|| !CFishingTackleShopData.IsSetupEnd()
			|| !CHospitalShopData.IsSetupEnd();
	}
}

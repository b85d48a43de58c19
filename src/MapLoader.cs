/*
 * Loads and swaps map scenery. LoadMap resolves the season's resource id and returns early if that
 * resource is already shown. Otherwise it destroys the old map, spawns the parent map and building
 * root, then collects effects, snowballs, buildings, goods, map model data and custom action
 * points before firing its callbacks. The map's own effects sit at the front of
 * mEffectLocatorControllers and are counted by mMapEffectCount. Building effects are appended
 * after them, so UpdateMapBuildings can rebuild buildings and goods without touching map effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLoader : MonoBehaviour {

	public int CurrentMapId {
		get { return mCurrentMapId; }
	}

	public GameObject CurrentMapObject {
		get { return mCurrentMapObject; }
	}

	public event Action<int, GameObject> LoadMapEndCallback;

	private const string PARENT_MAP_PREFIX = "bg_";

	private GameObject mCurrentMapObject;
	private Transform mCurrentBuildingRoot;
	private int mCurrentMapId = -1;
	/// <summary>
	/// Together with a live map object, this lets a repeated load of the same map and season return
	/// early. -1 means nothing has loaded yet.
	/// </summary>
	private int mCurrentMapResourceId = -1;
	private List<EffectLocatorController> mEffectLocatorControllers = new List<EffectLocatorController>();
	private List<GameObject> mBuildingList = new List<GameObject>();
	private List<GameObject> mGoodsList = new List<GameObject>();
	private SnowmanFactory mSnowmanFactory = new SnowmanFactory();
	private int mMapEffectCount = 0;

	public List<EffectLocatorController> EffectLocatorControllers {
		get { return mEffectLocatorControllers; }
	}

	public void LoadMap(int map_id, Define.Time.SeasonEnum season, Action loaded_callback = null) {

		MapModel map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map_id);
		int map_resource_id = map_model.GetResourceId(season);

		// On this early return only loaded_callback runs. LoadMapEndCallback is not raised.
		if (map_resource_id == mCurrentMapResourceId && mCurrentMapObject != null) {
			// 読み込み済みならすぐにコールバック
			if (loaded_callback != null) {
				loaded_callback();
			}
			return;
		}

		mCurrentMapId = map_id;
		mCurrentMapResourceId = map_resource_id;

		// 現在のマップを破棄
		if (mCurrentMapObject != null) {
			// Unity's Destroy takes effect later in the frame, so deactivating first hides the old
			// map at once.
			SystemUtility.Deactivate(mCurrentMapObject);
			Destroy(mCurrentMapObject);
			mBuildingList.Clear();
		}

		// マップ読み込み
		mCurrentMapObject = SingletonMonoBehaviour<MapFactory>.Instance.CreateParentMap(Define.Map.GetParentMapId(map_resource_id), transform);
		GameObject buildings_root = SingletonMonoBehaviour<MapFactory>.Instance.CreateMap(map_resource_id, mCurrentMapObject.transform);
		if (buildings_root != null) {
			mCurrentBuildingRoot = buildings_root.transform;
		}

		// Order matters here. Effects are cleared and the map's own effects collected before any
		// buildings load, so mMapEffectCount marks exactly where building effects begin.
		RemoveEffects();
		GetEffects(mCurrentMapObject.transform);
		mMapEffectCount = mEffectLocatorControllers.Count;
		GetSnowball(mCurrentMapObject.transform);
		// Carnival buildings are not loaded while the Event scene is active.
		UpdateMapBuildings(SingletonMonoBehaviour<SceneManager>.Instance.Scene != Define.Scene.NameEnum.Event);
		SetupModel(map_id, mCurrentMapObject.transform);
		SetupCustomActionPoints(mCurrentMapObject);

		if (LoadMapEndCallback != null) {
			LoadMapEndCallback(mCurrentMapId, mCurrentMapObject);
		}

		if (loaded_callback != null) {
			loaded_callback();
		}
	}

	/// <summary>
	/// Returns at once when no map is loaded. Otherwise it destroys tracked buildings and goods,
	/// trims effects back to the map's own, and reloads every anchor.
	/// </summary>
	public void UpdateMapBuildings(bool is_load_carnival_buildings = true) {

		if (mCurrentMapObject == null) {
			return;
		}

		// 建物やグッズを除去
		if (mBuildingList != null && mBuildingList.Count > 0) {
			for (int i = 0; i < mBuildingList.Count; ++i) {
				if (mBuildingList[i] != null) {
					UnityEngine.Object.Destroy(mBuildingList[i]);
				}
			}
			mBuildingList.Clear();
		}

		if (mGoodsList != null && mGoodsList.Count > 0) {
			for (int i = 0; i < mGoodsList.Count; ++i) {
				if (mGoodsList[i] != null) {
					UnityEngine.Object.Destroy(mGoodsList[i]);
				}
			}
			mGoodsList.Clear();
		}

		// Building effects start at index mMapEffectCount, so the map's own effects survive this
		// call.
		RemoveBuildingEffects();

		// 建物を読み込み
		if (is_load_carnival_buildings) {
			LoadCarnivalBuildings(mCurrentMapObject.transform, mCurrentMapId);
		}
		LoadBuildingsAndGoods(mCurrentBuildingRoot);
		SetupCustomActionPoints(mCurrentMapObject);
	}

	private void LoadBuildingsAndGoods(Transform map_root) {
		if (mCurrentBuildingRoot == null) {
			return;
		}

		// The season enum cast to int is later added to the ids of seasonal buildings.
		int season_id = (int)SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season;

		// 親マップが持つアンカーを全てチェックする
		for (int i = 0; i < map_root.childCount; ++i) {
			Transform parent_map_trans = map_root.GetChild(i);
			// Only direct children whose names start with PARENT_MAP_PREFIX are scanned as anchor
			// parents.
			if (parent_map_trans.name.StartsWith(PARENT_MAP_PREFIX)) {
				CreateBuildingAndGoods(parent_map_trans, season_id);
			}

		}

	}

	private void LoadCarnivalBuildings(Transform map_parent_root, int map_id) {

		// Loads only when a carnival is held on this same map. The anchor is found by formatting
		// the carnival id into BUILDING_ANCHOR_NAME_FORMAT.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData == null
			|| SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.MapId != map_id) {
			return;
		}

		Transform building_anchors_trans = map_parent_root.Find(Define.Carnival.BUILDING_ANCHORS_NAME);
		if (building_anchors_trans == null) {
			return;
		}

		Transform building_anchor_trans = building_anchors_trans.Find(string.Format(Define.Carnival.BUILDING_ANCHOR_NAME_FORMAT, SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Id));
		if (building_anchor_trans == null) {
			return;
		}

		// A season of 0 is passed, so carnival building ids get no seasonal offset.
		CreateBuildingAndGoods(building_anchor_trans, 0);
	}

	/// <summary>
	/// Each child whose name has the building prefix is cleared and rebuilt from the id in its
	/// name. Each child with the goods prefix spawns goods. Children with other names, or with a
	/// suffix that is not an int, are skipped.
	/// </summary>
	private void CreateBuildingAndGoods(Transform parent, int season_id) {

		// 建物グッズのアンカーを子に持つ場合は、それらを読み込み
		for (int k = 0; k < parent.childCount; ++k) {
			Transform map_datail_parameter_transform = parent.GetChild(k);
			if (map_datail_parameter_transform.name.StartsWith(Define.Building.ANCHOR_NAME_PREFIX)) {

				// Unity defers Destroy, so childCount stays the same while this loop clears the
				// anchor.
				for (int i = 0; i < map_datail_parameter_transform.childCount; ++i) {
					// 直下の子を全て破棄
					UnityEngine.Object.Destroy(map_datail_parameter_transform.GetChild(i).gameObject);
				}

				string building_id_string = map_datail_parameter_transform.name.Replace(Define.Building.ANCHOR_NAME_PREFIX, string.Empty);
				int building_or_goods_id;
				if (int.TryParse(building_id_string, out building_or_goods_id)) {

					GameObject building_map_base;
					if (Define.Building.IsFarmBuilding(building_or_goods_id) == true) {
						var building_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(building_or_goods_id);
						if (building_model == null) {
							continue;
						}
						// For a farm building, the id becomes the model's resource id and the
						// model takes the anchor's position. Farm buildings with no model are
						// skipped.
						building_or_goods_id = building_model.GetBuildingResourceId();
						building_model.Position = map_datail_parameter_transform.position;
						building_map_base = SingletonMonoBehaviour<BuildingFactory>.Instance.CreateParentBuilding(building_model.GetParentBuildingResourceId(), map_datail_parameter_transform);
					} else {
						
						var model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildAnchor(building_or_goods_id);
						// An anchor with no model still loads. Only an existing model that is not
						// activated is skipped.
						if (model != null && model.IsActivate == false) {
							continue;
						}

						// Ids below 1000 get a parent building. Larger ids use the anchor itself
						// as the base.
						if (building_or_goods_id < 1000) {
							building_map_base = SingletonMonoBehaviour<BuildingFactory>.Instance.CreateParentBuilding(building_or_goods_id, map_datail_parameter_transform);
						} else {
							building_map_base = map_datail_parameter_transform.gameObject;
						}

						// Multiplies by ten until the id is at least 10000. For example, 42
						// becomes 42000 and 1234 becomes 12340.
						while (building_or_goods_id < 10000) {
							building_or_goods_id *= 10;
						}
					}

					// アンカーに建物を差す
					var building_data = SingletonMonoBehaviour<MasterManager>.Instance.BuildingMaster.GetBuildingData(building_or_goods_id);

					// The season is added when master data is missing or marks the building as
					// seasonal. For example, 12340 with season 2 becomes 12342.
					if (building_data == null || building_data.HasSeason == true) {
						building_or_goods_id += season_id;
					}

					GameObject building = SingletonMonoBehaviour<BuildingFactory>.Instance.CreateBuilding(building_or_goods_id, building_map_base.transform);
					mBuildingList.Add(building);
					// Effects come from the parent building when one was created, otherwise from
					// the spawned building. Either way they are appended after the map's own
					// effects.
					if (building_map_base != map_datail_parameter_transform.gameObject) {
						GetEffects(building_map_base.transform);
					} else if (building != null) {
						GetEffects(building.transform);
					}
				}

			} else if (map_datail_parameter_transform.name.StartsWith(Define.Goods.ANCHOR_NAME_PREFIX)) {

				string goods_id_string = map_datail_parameter_transform.name.Replace(Define.Goods.ANCHOR_NAME_PREFIX, string.Empty);
				int goods_id;
				if (int.TryParse(goods_id_string, out goods_id)) {
					var model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetGoodsAnchor(goods_id);
					// Goods are created when their anchor has no model or has an activated one.
					if (model == null || model.IsActivate == true) {
						mGoodsList.Add(SingletonMonoBehaviour<GoodsFactory>.Instance.CreateGoods(goods_id, map_datail_parameter_transform));
					}
				}
			}
		}
	}

	private void SetupModel(int map_id, Transform map_root) {
		if (map_root == null) {
			return;
		}

		var map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map_id);
		// Model data is set up only for a map not yet visited.
		if (map_model == null || map_model.IsVisited == true) {
			return;
		}

		map_model.Setup(
			GetObstacles(map_root),
			GetGatherings(map_root),
			GetDigs(map_id, map_root)
		);
	}

	private ObstacleModel[] GetObstacles(Transform map_root) {
		var locators = map_root.GetComponentsInChildren<ObstacleLocator>();
		if (locators == null) {
			return null;
		}

		var models = new ObstacleModel[locators.Length];
		for (int i = 0; i < locators.Length; ++i) {
			models[i] = locators[i].CreateObstacleModel();
		}

		return models;
	}

	private GatheringModel[] GetGatherings(Transform map_root) {
		var locators = map_root.GetComponentsInChildren<GatheringLocator>();
		if (locators == null) {
			return null;
		}

		var models = new GatheringModel[locators.Length];
		for (int i = 0; i < locators.Length; ++i) {
			models[i] = locators[i].CreateGatheringModel(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		}

		return models;
	}

	private DigPointModel[] GetDigs(int map_id, Transform map_root) {
		var controllers = map_root.GetComponentsInChildren<DigPointController>();
		if (controllers == null) {
			return null;
		}

		List<DigPointModel> models = new List<DigPointModel>();
		for (int i = 0; i < controllers.Length; ++i) {
			models.Add(new DigPointModel(
				controllers[i].Id, controllers[i].DigPointId, map_id, controllers[i].transform.position
			)
			);
		}

		return models.ToArray();
	}

	private void GetEffects(Transform map_root) {

		// Passing true also collects locators on inactive objects.
		EffectLocator[] effect_locators = map_root.GetComponentsInChildren<EffectLocator>(true);
		if (effect_locators == null) {
			return;
		}

		for (int i = 0; i < effect_locators.Length; ++i) {
			mEffectLocatorControllers.Add(effect_locators[i].CreateEffectLocatorController());
		}
	}

	private void RemoveEffects() {
		if (mEffectLocatorControllers == null) {
			return;
		}

		// BGエフェクトの場合は、Managerのほうで独自に管理しているので削除しない。
		for (int i = 0; i < mEffectLocatorControllers.Count; ++i) {
			if (mEffectLocatorControllers[i].EffectController == null) {
				continue;
			}
			mEffectLocatorControllers[i].EffectController.Remove();

		}
		mEffectLocatorControllers.Clear();
	}

	private void RemoveBuildingEffects() {
		// Starts at mMapEffectCount so only building effects are removed. With 5 map effects and 8
		// entries in total, indices 5 to 7 go and 5 entries remain.
		for (int i = mMapEffectCount; i < mEffectLocatorControllers.Count; ++i) {
			if (mEffectLocatorControllers[i].EffectController != null) {
				mEffectLocatorControllers[i].EffectController.Remove();
			}
		}
		if (mEffectLocatorControllers.Count > mMapEffectCount) {
			mEffectLocatorControllers.RemoveRange(mMapEffectCount, mEffectLocatorControllers.Count - mMapEffectCount);
		}
	}

	private void GetSnowball(Transform map_root) {

		// Snowballs appear only when the user's current season is winter, whatever season was
		// passed to LoadMap.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season != Define.Time.SeasonEnum.Winter) {
			return;
		}

		var snowball_locators = map_root.GetComponentsInChildren<SnowballLocator>();
		if (snowball_locators == null) {
			return;
		}

		for (int i = 0; i < snowball_locators.Length; ++i) {
			mSnowmanFactory.CreateSnowball(map_root, snowball_locators[i].transform.localPosition);
		}
	}

	private void SetupCustomActionPoints(GameObject root_obj) {
		if (root_obj == null) {
			return;
		}

		// Inactive creators are included. LoadMap reaches this both directly and through
		// UpdateMapBuildings, so it runs twice per fresh load.
		var creators = root_obj.GetComponentsInChildren<CustomActionPointCreator>(true);
		for (int i = 0; i < creators.Length; ++i) {
			creators[i].Create();
		}
	}

	private void Update() {
		if (mEffectLocatorControllers == null) {
			return;
		}

		for (int i = 0; i < mEffectLocatorControllers.Count; ++i) {
			if (mEffectLocatorControllers[i].EffectController == null) {
				continue;
			}
			// Each frame, every entry that has an effect controller checks its parent's active
			// state.
			mEffectLocatorControllers[i].CheckParentActive();
		}
	}
}

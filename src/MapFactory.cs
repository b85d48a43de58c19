/*
 * Preloads, caches and instantiates map prefabs from a persistent singleton. Permanent maps are
 * kept across season changes, while seasonal maps are tied to mCacheSeason. TryAddLoadRequest
 * queues loads only when the season changes, clearing the seasonal cache first, and the load
 * callbacks fill the two dictionaries. CreateMap searches the cache that matches the map's
 * IsPermanent flag and falls back to a synchronous AssetBundleManager load. DisposeAtScene unloads
 * four seasonal resources of the first seasonal map after a scene change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップを作るクラス
/// </summary>
public class MapFactory : SingletonMonoBehaviour<MapFactory>, IDontDestroy
{
	/// <summary>
	/// キャッシュしているシーズン
	/// </summary>
	private Define.Time.SeasonEnum mCacheSeason = Define.Time.SeasonEnum.None;

	/// <summary>
	/// 常設マップをキャッシュしておく
	/// </summary>
	private Dictionary<int, Object> mPermanentMapCaches = new Dictionary<int, Object>();

	/// <summary>
	/// 季節マップをキャッシュしておく
	/// </summary>
	private Dictionary<int, Object> mSeasonalMapCaches = new Dictionary<int, Object>();

	/// <summary>
	/// リソースの先行読み込みをリクエストする
	/// </summary>
	/// <param name="load_helper">リソース読み込みを補助するインターフェース</param>
	/// <param name="season">シーズン</param>
	public bool TryAddLoadRequest(IMultipleLoadHelper load_helper, Define.Time.SeasonEnum season)
	{
		// Returns false and queues nothing when this season is already cached.
		if (mCacheSeason == season) return false;

		// 違うシーズンがキャッシュされていたら消す
		ClearCache();
		// ClearCache resets mCacheSeason to None, so the new season is stored again here. The
		// permanent cache is kept across a season change.
		mCacheSeason = season;

		bool isAdded = false;

		// 常設マップの先行読み込みを再リクエストする
		var permanentMaps = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.PermanentMapIds;
		for (int i = 0; i < permanentMaps.Length; ++i)
		{
			var id = permanentMaps[i];
			// ID_99900 is never preloaded.
			if (permanentMaps[i] == Define.Map.ID_99900) continue;
			if (mPermanentMapCaches.ContainsKey(id)) continue;
			// id is local to each iteration. The callback checks again because a season change
			// before this load completes can queue the same permanent id a second time, and Add
			// would throw on the second result.
			load_helper.AddRequest(Define.Map.GetResourcePath(id, true), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj =>
			{
				if (mPermanentMapCaches.ContainsKey(id)) return;
				mPermanentMapCaches.Add(id, obj);
			});
			isAdded = true;
		}
		// アンロードをリクエスする
		if (isAdded)
		{
			// isAdded means the loop queued at least one load, so permanentMaps[0] exists. The
			// unload request for that map's path is queued after the loads in the same helper.
			load_helper.AddUnloadRequest(Define.Map.GetResourcePath(permanentMaps[0], true), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
			isAdded = false;
		}
		// 季節マップの先行読み込みをリクエストする
		var seasonalMaps = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.SeasonalMapIds;
		for (int i = 0; i < seasonalMaps.Length; ++i)
		{
			var map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(seasonalMaps[i]);
			// Seasonal cache keys are the resource ids for the given season, not map ids, so each
			// season's variant has its own key.
			var id = map.GetResourceId(season, true);
			if (seasonalMaps[i] == Define.Map.ID_99900) continue;
			if (mSeasonalMapCaches.ContainsKey(id)) continue;
			load_helper.AddRequest(Define.Map.GetResourcePath(id, false), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj =>
			{
				if (mSeasonalMapCaches.ContainsKey(id)) return;
				mSeasonalMapCaches.Add(id, obj);
			});
			isAdded = true;
		}
		// アンロードをリクエスする
		if (isAdded)
		{
			// This uses the first seasonal map's resource id for this season. isAdded guarantees
			// that seasonalMaps has at least one element.
			var map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(seasonalMaps[0]);
			var id = map.GetResourceId(season, true);
			load_helper.AddUnloadRequest(Define.Map.GetResourcePath(id, false), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
			isAdded = false;
		}

		// Returns true whenever the season changed, even if every id was skipped and nothing was
		// queued.
		return true;
	}

	/// <summary>
	/// 親マップを作る
	/// </summary>
	/// <param name="parent_map_id">親マップのID</param>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateParentMap(int parent_map_id, Transform parent)
	{
		return SystemUtility.CreateGameObject(Define.Map.GetPrarentResourcePath(parent_map_id), parent);
	}

	/// <summary>
	/// マップを作る
	/// </summary>
	/// <param name="map_id">マップID</param>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateMap(int map_id, Transform parent)
	{
		// キャッシュから探す
		var map = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap(map_id);
		// IsPermanent decides which dictionary is searched, and map_id is the key in both cases.
		var cacheCollection = map.IsPermanent ? mPermanentMapCaches : mSeasonalMapCaches;
		GameObject go = null;
		Object cache = SystemUtility.GetValue(cacheCollection, map_id, null);
		if (cache != null)
		{
			// The prefab is instantiated without a parent and then attached with SetParent, which
			// keeps its world position by default.
			go = SystemUtility.InstantiateGameObject(cache, null);
			go.transform.SetParent(parent);
			return go;
		}

		// リソースパスを作る
		string resourcePath = Define.Map.GetResourcePath(map_id, map.IsPermanent);
		// On a cache miss, the prefab is loaded synchronously using the permanent or seasonal path
		// form. The loaded prefab is not added to the cache.
		cache = AssetBundleManager.Instance.LoadAsset<Object>(resourcePath, Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
		if (cache != null)
		{
			go = SystemUtility.InstantiateGameObject(cache, null);
			go.transform.SetParent(parent);
			return go;
		}
		// Returns null when neither the cache nor the asset bundle supplies the prefab.
		return null;
	}

	/// <summary>
	/// 掘るを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public DigController CreateDig(Transform parent)
	{
		GameObject obj = SystemUtility.CreateGameObject(Define.Dig.CONTROLLER_RESOURCE_PATH, parent);
		// Returns null if creation fails or the prefab has no DigController.
		return obj != null ? obj.GetComponent<DigController>() : null;
	}

	/// <summary>
	/// 全てのキャッシュを削除する
	/// </summary>
	public void ClearAllCache()
	{
		// Resetting the season forces the next TryAddLoadRequest to queue loads, even for the same
		// season.
		mCacheSeason = Define.Time.SeasonEnum.None;
		mSeasonalMapCaches.Clear();
		mPermanentMapCaches.Clear();
	}

	/// <summary>
	/// 常設マップでないキャッシュを削除する
	/// </summary>
	private void ClearCache()
	{
		// Only the seasonal cache and the season are reset; permanent maps stay cached.
		mCacheSeason = Define.Time.SeasonEnum.None;
		mSeasonalMapCaches.Clear();
	}

	#region ISceneEventReceiver実装

	/// <summary>
	/// シーンが切り替わる直前に呼ばれる
	/// </summary>
	public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
	}

	/// <summary>
	/// シーンが切り替わる直後に呼ばれる
	/// </summary>
	public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
		// マップのアンロード（永久保存でキャッシュするとメモリを食うため）
		var maps = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.SeasonalMapIds;
		// Only the first seasonal map's resources are unloaded, for loop values 0 through 3 cast
		// to SeasonEnum, so SeasonalMapIds must not be empty. mSeasonalMapCaches and mCacheSeason
		// are left unchanged.
		var map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(maps[0]);
		for (int i = 0; i < 4; ++i)
		{
			var id = map.GetResourceId((Define.Time.SeasonEnum)i, true);
			AssetBundleManager.Instance.Unload(Define.Map.GetResourcePath(id, false), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, false);
		}
	}

	#endregion
}

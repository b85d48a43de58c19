/*
 * Supplies ground objects for maps, the range-mark and rope objects, and plain ground-type
 * instances from a persistent singleton. AddLoadRequest queues a one-time preload of the ground
 * prefab for each master map that has ground, keyed by map id in mGroundCaches, plus the range
 * mark and rope prefabs. The create methods instantiate from these cached prefabs when present and
 * otherwise build from the resource path. GetGroundAreaCreators reads only the cache. Create turns
 * a ground type into a new IGround through its interface type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地面を作るクラス
/// </summary>
public class GroundFactory : SingletonMonoBehaviour<GroundFactory>, IDontDestroy
{
	/// <summary>
	/// 地面の範囲指定マークのキャッシュ
	/// </summary>
	private Object mRangeMark = null;

	/// <summary>
	/// ロープのキャッシュ
	/// </summary>
	private Object mRopet = null;

	/// <summary>
	/// 先行読み込みを行ったならtrue
	/// </summary>
	private bool mIsLoadedInAdvance = false;

	/// <summary>
	/// 地面のキャッシュ
	/// </summary>
	private Dictionary<int, Object> mGroundCaches = new Dictionary<int, Object>();

	/// <summary>
	/// リソースの先行読み込みをリクエストする
	/// </summary>
	/// <param name="load_helper">リソース読み込みを補助するインターフェース</param>
	public void AddLoadRequest(IMultipleLoadHelper load_helper)
	{
		// Requests are queued at most once per instance.
		if (mIsLoadedInAdvance) return;

		var maps = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.MapIds;
		for (int i = 0; i < maps.Length; ++i)
		{
			// Here the map comes from the master data, not from the user's farm as in
			// FurnitureFactory.
			var map = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap(maps[i]);
			if (!map.HasGround) continue;
			if (mGroundCaches.ContainsKey(map.Id)) continue;
			// Each callback captures the map from its own iteration. Dictionary.Add throws if the
			// id is already present when the load completes.
			load_helper.AddRequest(Define.Ground.GetResourcePath(map.Id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mGroundCaches.Add(map.Id, obj); });
		}

		load_helper.AddRequest(Define.Ground.RANGE_MARK_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mRangeMark = obj; });
		load_helper.AddRequest(Define.Ground.ROPE_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mRopet = obj; });

		// The flag marks that requests were queued; the caches are still filled asynchronously
		// after this.
		mIsLoadedInAdvance = true;
	}

	/// <summary>
	/// Returns the cached prefab itself, not an instance. Without a cache entry, it loads the
	/// prefab by its ground resource path.
	/// </summary>
	public GameObject GetLoadedGround(int map_id)
	{
		// null is passed as the fallback value for a map id that is not in the cache.
		var cache = SystemUtility.GetValue(mGroundCaches, map_id, null);
		if (cache != null) return cache as GameObject;
		string resourcePath = Define.Ground.GetResourcePath(map_id);
		return SystemUtility.LoadGameObject(resourcePath);
	}

	/// <summary>
	/// 地面を作る
	/// </summary>
	/// <param name="map_id">マップID</param>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateGround(int map_id, Transform parent)
	{
		Object cache = SystemUtility.GetValue(mGroundCaches, map_id, null);
		// A cached prefab is instantiated under parent. Before the preload finishes, the resource
		// path below is used instead.
		if (cache != null) return SystemUtility.InstantiateGameObject(cache, parent);

		// リソースパスを作る
		string resource_path = Define.Ground.GetResourcePath(map_id);
		return SystemUtility.CreateGameObject(resource_path, parent);
	}

	/// <summary>
	/// 地面を作る土地クリエイター配列を取得する
	/// </summary>
	/// <param name="map_id">マップID</param>
	/// <returns>土地クリエイター配列</returns>
	public GroundAreaCreator[] GetGroundAreaCreators(int map_id)
	{
		// Only the cached prefab is searched, without instantiating it, so callers get components
		// on the prefab asset. GetComponentsInChildren without arguments skips inactive children.
		Object cache = SystemUtility.GetValue(mGroundCaches, map_id, null);
		if (cache != null)
		{
			var go = cache as GameObject;
			return go.GetComponentsInChildren<GroundAreaCreator>();
		}
		// Returns null, not an empty array, when the map's ground is not cached yet.
		return null;
	}

	/// <summary>
	/// 地面の範囲指定マークを作る
	/// </summary>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateGroundRangeMark()
	{
		// The range mark is created with no parent, at the scene root.
		if (mRangeMark != null) return SystemUtility.InstantiateGameObject(mRangeMark, null);
		return SystemUtility.CreateGameObject(Define.Ground.RANGE_MARK_RESOURCE_PATH, null);
	}

	/// <summary>
	/// ロープを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateRope(Transform parent)
	{
		if (mRopet != null) return SystemUtility.InstantiateGameObject(mRopet, parent);
		return SystemUtility.CreateGameObject(Define.Ground.ROPE_RESOURCE_PATH, parent);
	}

	/// <summary>
	/// 地面を作る
	/// </summary>
	/// <param name="type">地面の種類</param>
	/// <returns>地面</returns>
	public IGround Create(Define.Ground.TypeEnum type)
	{
		// Dispatch uses the interface type returned by TypeToInterfaceType, not type itself.
		switch(Define.Ground.TypeToInterfaceType(type))
		{
			case Define.Ground.InterfaceTypeEnum.Flat:		return new FlatGround();
			case Define.Ground.InterfaceTypeEnum.Cultivated:return new CultivatedGround();
			case Define.Ground.InterfaceTypeEnum.Weedy:		return new WeedyGround();
			case Define.Ground.InterfaceTypeEnum.Obstacle:	return new ObstacleGround();
			case Define.Ground.InterfaceTypeEnum.Deposit:	return new DepositGround();
		}
		// An interface type with no case yields null.
		return null;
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

	}

	#endregion
}

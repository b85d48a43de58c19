/*
 * Caches building prefabs in two dictionaries, one for permanent buildings and one for seasonal
 * buildings. Buildings are instantiated from the cache, or else from a synchronous asset bundle
 * load. TryAddLoadRequest queues loads once per season. A repeat call for the cached season
 * returns false. A new season clears only the seasonal cache, and the seasonal IDs are rebuilt by
 * adding the season's enum value to the master ID. CreateBuilding finds master data for such
 * offset IDs by rounding down to a multiple of ten. ClearAllCache also drops the permanent cache,
 * which a season change keeps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Define;

/// <summary>
/// 建物のPrefabを生成するクラス
/// </summary>
public class BuildingFactory : SingletonMonoBehaviour<BuildingFactory>, IDontDestroy
{
    /// <summary>
    /// 季節のキャッシュ
    /// </summary>
    private Define.Time.SeasonEnum mCacheSeason = Define.Time.SeasonEnum.None;

    /// <summary>
    /// 常設建物の建物のキャッシュ
    /// </summary>
    private Dictionary<int, UnityEngine.Object> mPermanentBuildingCaches = new Dictionary<int, UnityEngine.Object>();

    /// <summary>
    /// 季節建物の建物のキャッシュ
    /// </summary>
    private Dictionary<int, UnityEngine.Object> mSeasonalBuildingCaches = new Dictionary<int, UnityEngine.Object>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BuildingFactory() { }

    /// <summary>
    /// タイトルシーンで必須ではないデータをロードするリクエストを登録する
    /// </summary>
    /// <param name="load_helper">複数ローダー</param>
    /// <param name="season">季節</param>
    public bool TryAddLoadRequest(IMultipleLoadHelper load_helper, Define.Time.SeasonEnum season)
    {
        // 季節が違えば、キャッシュをクリアして新しい季節のデータをロードできるようにする
        if (this.mCacheSeason != season)
            ClearCache();
        else
            return false;

        // 季節を保存
        this.mCacheSeason = season;
        //常設
        {
            // ロードをキックするかどうか
            bool is_loading = false;
            // 常設建物を取得
            int[] permanent_building_ids = MasterManager.Instance.BuildingMaster.PermanentBuildingIds;
            // 常設建物の数だけループ
            for (int i = 0; i < permanent_building_ids.Length; i++)
            {
                // The ID is copied into a loop-local variable so that each load callback adds its
                // own ID. Permanent prefabs survive season changes, so those already cached are
                // not requested again.
                int id = permanent_building_ids[i];
                // 読み込み済みか
                if (mPermanentBuildingCaches.ContainsKey(id))
                    continue;
                // Prefabを読み込むリクエストを追加
                load_helper.AddRequest
                (
                    Building.GetResourcePath(id, true),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                    (UnityEngine.Object obj) =>
                    {
                        // 読み込んできた建物をキャッシュ
                        mPermanentBuildingCaches.Add(id, obj);
                    }
                );
                // ロードをキックする
                is_loading = true;
            }

            // ロードをキックしたら
            if (is_loading)
            {
                // 最初の常設建物(最初以外は不要)をアンロードするリクエストを追加
                load_helper.AddUnloadRequest
                (
                    Building.GetResourcePath(permanent_building_ids[0], true),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN
                );
                // フラグを戻す
                is_loading = false;
            }
        }
        //季節
        {
            // ロードをキックするかどうか
            bool is_loading = false;
            // 季節で違う建物を取得
            int[] seasonal_building_ids = MasterManager.Instance.BuildingMaster.SeasonalBuildingIds;
            // 季節建物の数だけループ
            for (int i = 0; i < seasonal_building_ids.Length; i++)
            {
                // The ID starts as the base master ID and may be shifted by the season below.
                // Example: base ID 500 with a season whose value is 2 is requested and cached as
                // 502.
                int id = seasonal_building_ids[i];
                // Master data is read with the base ID before the offset is added. Only entries
                // flagged HasSeason get the season offset; the others are cached under their base
                // ID.
                BuildingMasterModel data = MasterManager.Instance.BuildingMaster.GetBuildingData(id);
                // 季節による違いがあれば
                if (data.HasSeason)
                    id += (int)season; // 差分
                // 読み込み済みか
                if (mSeasonalBuildingCaches.ContainsKey(id))
                    continue;
                // Prefabを読み込むリクエストを追加
                load_helper.AddRequest
                (
                    Building.GetResourcePath(id, false),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                    (UnityEngine.Object obj) =>
                    {
                        // 読み込んできた建物をキャッシュ
                        mSeasonalBuildingCaches.Add(id, obj);
                    }
                );
                // ロードをキックする
                is_loading = true;
            }

            // ロードをキックしたら
            if (is_loading)
            {
                // 最初の季節建物(最初以外は不要)をアンロードするリクエストを追加
                int seasonal_building_id = seasonal_building_ids[0] + (int)season;
                // The unload path adds the season value to the first seasonal ID, just as the loop
                // does for entries with seasonal variants. It is queued after every load request
                // in this block.
                load_helper.AddUnloadRequest
                (
                    Building.GetResourcePath(seasonal_building_id, false),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN
                );
                // フラグを戻す
                is_loading = false;
            }
        }

        // Returns true whenever the season changed, even if every prefab was already cached and
        // nothing new was queued.
        return true;
    }

    /// <summary>
    /// 親となる建物を生成する
    /// </summary>
    /// <param name="parent_id">親建物ID</param>
    /// <param name="parent">親とするTransform</param>
    /// <returns></returns>
    public GameObject CreateParentBuilding(int parent_id, Transform parent)
    {
        // Parent buildings are not cached; each call creates the object from its own resource
        // path.
        return SystemUtility.CreateGameObject(Building.GetParentResourcePath(parent_id), parent);
    }

    /// <summary>
    /// 建物を生成する
    /// </summary>
    /// <param name="id">建物ID</param>
    /// <param name="parent">親とするTransform</param>
    /// <returns>生成した建物</returns>
    public GameObject CreateBuilding(int id, Transform parent)
    {
        // 建物データを取得し、なければ季節差分を除いたIDで取得
        BuildingMasterModel building_data = MasterManager.Instance.BuildingMaster.GetBuildingData(id);
        // Falls back to the ID rounded down to a multiple of ten. Example: 1203 looks up 1200. The
        // cache lookup and resource path below still use the original id, which matches the offset
        // IDs used as keys in the seasonal cache.
        if (building_data == null)
            building_data = MasterManager.Instance.BuildingMaster.GetBuildingData(id / 10 * 10);

        // 建物を格納する辞書(常設か季節なら)
        Dictionary<int, UnityEngine.Object> caches = building_data.IsPermanent ? mPermanentBuildingCaches : mSeasonalBuildingCaches;
        // 建物の取得を試みる
        UnityEngine.Object instance = SystemUtility.GetValue(caches, id, null);
        // 建物キャッシュされていれば
        if (instance != null)
            return SystemUtility.InstantiateGameObject(instance, parent); // キャッシュされている建物を生成して返す

        // リソースパスを生成
        string path = Define.Building.GetResourcePath(id, building_data.IsPermanent);
        // ロードを試す
        instance = AssetBundleManager.Instance.LoadAsset<UnityEngine.Object>
        (
            path, Define.System.Extension.PREFAB, Define.System.Language.JAPAN
         );
        // ロードできれば
        if (instance != null)
            return SystemUtility.InstantiateGameObject(instance, parent); // 生成して返す
        // ロードできずキャッシュされていないならナルを返す
        return null;
    }

    /// <summary>
    /// すべての建物キャッシュをクリアする
    /// </summary>
    public void ClearAllCache()
    {
        // 季節
        this.mCacheSeason = Define.Time.SeasonEnum.None;
        // 季節による建物
        mSeasonalBuildingCaches.Clear();
        // 常設建物
        mPermanentBuildingCaches.Clear();
    }

    /// <summary>
    /// 季節建物のキャッシュをクリアする
    /// </summary>
    private void ClearCache()
    {
        // 季節
        this.mCacheSeason = Define.Time.SeasonEnum.None;
        // 季節による建物
        mSeasonalBuildingCaches.Clear();
    }

    /// <summary>
    /// Nothing is rebuilt on scene creation; the caches are filled only through TryAddLoadRequest.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }

    /// <summary>
    /// Unloads the first seasonal building at offsets 0 to 3 from its base ID, without reading
    /// mCacheSeason. The cached prefab objects in the dictionaries are left as they are.
    /// </summary>
    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
        // 季節建物のID
        int[] seasonal_building_ids = MasterManager.Instance.BuildingMaster.SeasonalBuildingIds;
        // 最初の季節建物の四季分をアンロードする
        for (int i = 0; i < 4; i++)
            AssetBundleManager.Instance.Unload
            (
                Building.GetResourcePath(seasonal_building_ids[0] + i, false),  // 最初の季節建物
                Define.System.Extension.PREFAB, Define.System.Language.JAPAN, false
            );
    }
}

/*
 * Preloads the SpriteStudio view prefab and every crop prefab listed in the farm master, then
 * builds crop displays by placing a crop instance under a view instance. AddLoadRequest queues its
 * requests only once. mIsLoadedInAdvance is set as soon as the requests are queued, not when they
 * finish, so a later call skips even if loads are still pending. CreateCropSpriteStudio uses a
 * cached object when there is one, and otherwise loads by resource path, so it also works before
 * the preload has completed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 作物のPrefabを生成するクラス
/// </summary>
public class CropFactory : SingletonMonoBehaviour<CropFactory>, IDontDestroy
{
    /// <summary>
    /// SpriteStudioのビュー
    /// </summary>
    private UnityEngine.Object mViewObject;

    /// <summary>
    /// 作物のキャッシュ
    /// </summary>
    private Dictionary<int/*id*/, UnityEngine.Object> mCropCaches = new Dictionary<int, UnityEngine.Object>();

    /// <summary>
    /// 事前にロードしているかどうか
    /// </summary>
    private bool mIsLoadedInAdvance = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CropFactory() { }

    /// <summary>
    /// 作物のワールドをロードするリクエストを登録する
    /// </summary>
    /// <param name="load_helper">複数ローダー</param>
    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        // 既に事前にロードしていれば、もう必要ない
        if (this.mIsLoadedInAdvance == true)
            return;

        // ロードをキックするかどうか
        bool is_loading = false;

        //SpriteStudio
        {
            // SpriteStudioのビュー
            load_helper.AddRequest
            (
                Define.Crop.SPRITE_STUDIO_VIEW_RESOURCE_PATH,
                Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                (UnityEngine.Object obj) =>
                {
                    // Stores the loaded prefab itself, not an instance; CreateCropSpriteStudio
                    // makes a fresh copy of it each time.
                    this.mViewObject = obj;
                }
            );
        }

        //作物
        {

            // 全ての作物IDに対して
            int[] crop_ids = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.CropIds;
            // Crop IDs come from the farm master. IDs already in mCropCaches are skipped, so only
            // missing prefabs are requested.
            for (int i = 0; i < crop_ids.Length; i++)
            {
                // A loop-local copy, so each callback stores its prefab under its own crop ID.
                int id = crop_ids[i];
                // 読み込み済みか
                if (mCropCaches.ContainsKey(id))
                    continue;
                // Prefabを読み込むリクエストを追加
                load_helper.AddRequest
                (
                    Define.Item.GetCropResourcePath(id),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                    (UnityEngine.Object obj) =>
                    {
                        // 読み込んできた作物をキャッシュ
                        mCropCaches.Add(id, obj);
                    }
                );
                // ロードをキックする
                is_loading = true;
            }

            // ロードをキックしたら
            if (is_loading)
            {
                // 最初の作物(最初以外は不要)をアンロードするリクエストを追加
                load_helper.AddUnloadRequest
                (
                    Define.Item.GetCropResourcePath(crop_ids[0]),
                    Define.System.Extension.PREFAB, Define.System.Language.JAPAN
                );
                // フラグを戻す
                is_loading = false;
            }
        }
        // ロード済みないしロード中！
        this.mIsLoadedInAdvance = true;
    }

    /// <summary>
    /// SpriteStudioのオブジェクトを生成する
    /// </summary>
    /// <param name="crop_id">作物ID</param>
    /// <param name="controller">生成した作物オブジェクトのCropSpriteStudioController</param>
    /// <returns>生成した作物オブジェクト</returns>
    public GameObject CreateCropSpriteStudio(int crop_id, out CropSpriteStudioController controller)
    {
        // SpriteStudioビューを生成
        GameObject view = null;

        // mViewObject stays null until the preload callback has run, so early calls take the
        // path-based branch.
        if (this.mViewObject != null)
        {
            view = SystemUtility.InstantiateGameObject(this.mViewObject);
        }
        else
        {
            // Fallback when the view prefab has not been cached: it is created directly from the
            // same resource path.
            view = SystemUtility.CreateGameObject(Define.Crop.SPRITE_STUDIO_VIEW_RESOURCE_PATH);
        }



        // 作物を生成
        GameObject crop = null;

        // Parent
        Transform parent = view?.transform;

        // 指定した作物が事前にロードしているキャッシュに含まれていれば
        Object instance = SystemUtility.GetValue(mCropCaches, crop_id, null);
        // 作物がキャッシュされていれば
        if (instance != null)
            crop = SystemUtility.InstantiateGameObject(instance, parent); // キャッシュから生成する
        else
        {
            // Crops missing from the cache are created from their resource path each time and are
            // not added to mCropCaches.
            string path = Define.Item.GetCropResourcePath(crop_id);
            crop = SystemUtility.CreateGameObject(path, parent);
        }

        // CropSpriteStudioControllerを追加
        controller = crop.AddComponent<CropSpriteStudioController>();

        // 遅延して非アクティブ化するコンポーネントを付ける
        view.AddComponent<DelayDeactivater>();

        // SpriteStudioビューを返す
        return view;
    }

    /// <summary>
    /// The scene hooks are empty, so the view and crop caches, and the once-only preload flag,
    /// persist across scenes.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }
}

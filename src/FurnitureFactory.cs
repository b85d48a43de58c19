/*
 * Creates furniture, floor and floor-panel objects, and loads furniture textures and the placement
 * animation clip, from a persistent singleton. AddLoadRequest queues a one-time preload through a
 * caller-supplied multi-load helper: one floor prefab for each map whose user farm entry has a
 * layout floor, stored in mFloorCaches by map id, plus the default furniture prefab. Start
 * attaches the GameObjectLoadHelper that CreateFurniture loads through, so CreateFurniture must
 * not run before Start. Floors and floor panels are built straight from their resource paths, and
 * textures come from AssetBundleManager either asynchronously or synchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 家具を作るクラス
/// </summary>
public class FurnitureFactory : SingletonMonoBehaviour<FurnitureFactory>, IDontDestroy
{
	/// <summary>
	/// リソース読み込みを補助するインターフェース
	/// </summary>
	private GameObjectLoadHelper mLoadHelper = null;

	/// <summary>
	/// 先行読み込みを行ったならtrue
	/// </summary>
	private bool mIsLoadedInAdvance = false;

	/// <summary>
	/// 床をキャッシュしておく
	/// </summary>
	private Dictionary<int, UnityEngine.Object> mFloorCaches = new Dictionary<int, UnityEngine.Object>();

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		// Until Start has run, mLoadHelper is null and CreateFurniture cannot load anything.
		mLoadHelper = SystemUtility.AddComponentWithoutOverlap<GameObjectLoadHelper>(this.gameObject);
	}

	/// <summary>
	/// リソースの先行読み込みをリクエストする
	/// </summary>
	/// <param name="load_helper">リソース読み込みを補助するインターフェース</param>
	public void AddLoadRequest(IMultipleLoadHelper load_helper)
	{
		// Preloading is requested at most once per instance, and later calls return without
		// queuing anything.
		if (mIsLoadedInAdvance) return;

		// The ids come from the master map list, but each map is then read from the user's farm
		// data.
		var maps = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.MapIds;
		for (int i = 0; i < maps.Length; ++i)
		{
			var map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(maps[i]);
			// Only maps with a layout floor get a floor prefab, and ids that are already cached
			// are skipped.
			if (!map.IsLayoutFloor) continue;
			if (mFloorCaches.ContainsKey(map.Id)) continue;
			// map is declared inside the loop, so each callback captures its own map and id.
			// Dictionary.Add throws if that id is already present when the load completes.
			load_helper.AddRequest(Define.Floor.GetResourcePath(map.Id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mFloorCaches.Add(map.Id, obj); });
		}

		// デフォルト家具は別途読み込む
		load_helper.AddRequest(Define.Furniture.GetResourcePath(Define.Furniture.DEFAULT_FURNITURE_ID_01), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, null);

		// The flag is set once the requests are queued, not once the loads have finished.
		mIsLoadedInAdvance = true;
	}

	/// <summary>
	/// 床を作る
	/// </summary>
	/// <param name="map_id">マップのID</param>
	/// <param name="parent">親オブジェクト</param>
	/// <returns>生成したゲームオブジェクト</returns>
	public GameObject CreateFloorObject(int map_id, Transform parent)
	{
		// Integer division truncates the id to a multiple of ten, so map ids 31 through 39 all use
		// the floor of map 30.
		map_id = (map_id / 10) * 10;

		// リソースパスを作る
		string resource_path = Define.Floor.GetResourcePath(map_id);
		// If no path is produced for the id, null is returned and nothing is instantiated.
		if (string.IsNullOrEmpty(resource_path)) return null;

		return SystemUtility.CreateGameObject(resource_path, parent);
	}

	/// <summary>
	/// 家具を作る
	/// </summary>
	/// <param name="furntiure_id">家具のID</param>
	/// <param name="chip_size">チップのサイズ</param>
	/// <param name="box_collider_rate">ボックスコライダーのサイズを何倍にするか</param>
	/// <param name="furniture_root">家具のルート親オブジェクト</param>
	/// <param name="created_callback">家具を作り終わったら呼ばれるコールバック</param>
	public void CreateFurniture(int furntiure_id, float chip_size, float box_collider_rate, Transform furniture_root, Action<FurnitureController> created_callback)
	{
		// The load is asynchronous and its result arrives in this callback. The
		// FurnitureController is added to furniture_root, not to the loaded object.
		mLoadHelper.Load(Define.Furniture.GetResourcePath(furntiure_id), furniture_root, obj =>
		{
			FurnitureController room_furniture = null;
			// furniture_root may have been destroyed before the load finishes. In that case the
			// loaded object is destroyed and the callback receives null.
			if (furniture_root == null)
			{
				GameObject.Destroy(obj);
			}
			else if (obj != null)
			{
				room_furniture = furniture_root.gameObject.AddComponent<FurnitureController>();
				room_furniture.Initialize(furntiure_id, chip_size, box_collider_rate);
			}

			// The callback runs in every case. It receives null when the root was gone or nothing
			// was loaded.
			if (created_callback != null) created_callback(room_furniture);
		});
	}

	/// <summary>
	/// 家具のテクスチャをロードする
	/// </summary>
	/// <param name="furntiure_id">家具のID</param>
	/// <param name="loaded_callback">ロード完了のコールバック</param>
	public void LoadFurnitureTexture(int furntiure_id, Action<Texture> loaded_callback)
	{
		string resource_path = Define.Furniture.GetTexturePath(furntiure_id);
		// The load runs as a coroutine on this object, so it stops if this object is disabled or
		// destroyed. loaded_callback must not be null, and it receives null when the asset is not
		// a Texture.
		StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetAsync(resource_path, Define.System.Extension.TEXTURE, Define.System.Language.JAPAN, obj =>
		{
			loaded_callback(obj as Texture);
		}));
	}

	/// <summary>
	/// 家具のテクスチャをロードする
	/// </summary>
	/// <param name="furntiure_id">家具のID</param>
	public Texture LoadFurnitureTexture(int furntiure_id)
	{
		string resource_path = Define.Furniture.GetTexturePath(furntiure_id);
		// This synchronous overload uses the same texture path and returns the asset directly
		// instead of through a callback.
		return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Texture>(resource_path, Define.System.Extension.TEXTURE, Define.System.Language.JAPAN);
	}

	/// <summary>
	/// 家具の設置アニメーションクリップをロードする
	/// </summary>
	public AnimationClip LoadFurniturePutAnimClip()
	{
		string resource_path = Define.Furniture.GetPutAnimClipPath();
		// The clip path takes no id, so every caller gets the same placement clip.
		return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<AnimationClip>(resource_path, Define.System.Extension.ANIM, Define.System.Language.JAPAN);
	}

	/// <summary>
	/// 床パネルを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="pos">位置</param>
	/// <param name="scale">スケール</param>
	/// <returns>生成したゲームオブジェクト</returns>
	public GameObject CreateFloorPanel(Transform parent, Vector3 pos, Vector3 scale)
	{
		GameObject panel = SystemUtility.CreateGameObject(Define.Floor.PANEL_RESOURCE_PATH, parent);
		// Position and scale are set in local space, relative to parent.
		panel.transform.localPosition = pos;
		panel.transform.localScale = scale;
		return panel;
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

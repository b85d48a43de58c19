/*
 * Loads and builds the farm scene. Initialize attaches a single MultipleLoadHelper. LoadData
 * queues requests from the scene and each factory on that helper and runs them; when all finish,
 * LoadedCallback fills in missing ground area data and then calls the stored end callback.
 * CreateScene stops the contents controller's updates and FixedCreate resumes them, so contents
 * updates wait for the fixed-rate creation step.
 */
using System;
using UnityEngine;

/// <summary>
/// シーンコントローラクラス[畑]
/// </summary>
public class FarmSceneController : SceneController
{
	/// <summary>
	/// ロードヘルパー
	/// </summary>
	MultipleLoadHelper mLoadHelper;

	/// <summary>
	/// 読込み完了コールバック
	/// </summary>
	Action mLoadedCallback;

	/// <summary>
	/// コンテンツコントローラ[畑]
	/// </summary>
	FarmContentsController mFarmContentsController;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// ロードヘルパーを取得する
		mLoadHelper = SystemUtility.AddComponentWithoutOverlap<MultipleLoadHelper>(this.gameObject);
	}

	/// <summary>
	/// 読込 - コールバック
	/// </summary>
	/// <param name="end_callback">読込完了時に呼ばれる戻り関数</param>
	public override IMultipleLoadHelper LoadData(Action end_callback)
	{
		// ロード完了コールバックを受け取る
		mLoadedCallback = end_callback;

		// 読込みリクエストを設定する

		AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<AtlasFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<UIFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<UnitFactory>.Instance.AddLoadRequest(mLoadHelper);
		// Map and building requests depend on the user's current season and go through
		// TryAddLoadRequest.
		SingletonMonoBehaviour<MapFactory>.Instance.TryAddLoadRequest(mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		SingletonMonoBehaviour<BuildingFactory>.Instance.TryAddLoadRequest(mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		SingletonMonoBehaviour<GroundFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<CropFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<FurnitureFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<ObstacleFactory>.Instance.AddLoadRequest(mLoadHelper);
		SingletonMonoBehaviour<GatheringFactory>.Instance.AddLoadRequest(mLoadHelper);

		// LoadData must follow Initialize, which creates the helper it fills; the same helper is
		// returned to the caller.
		mLoadHelper.ExecuteRequests(LoadedCallback);

		return mLoadHelper;
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="end_callback">作成完了時に呼ばれる戻り関数</param>
	public override void CreateScene(Action end_callback)
	{
		// 親クラスを生成する
		base.CreateScene(end_callback);

		// コンテンツコントローラを取得する
		mFarmContentsController = Contents.GetComponent<FarmContentsController>();

		// コンテンツ側の更新を止める
		if (mFarmContentsController != null) mFarmContentsController.DisableUpdate();
	}

	/// <summary>
	/// 固定フレームレート - 生成
	/// </summary>
	public override void FixedCreate()
	{
		// 親クラスを生成する
		base.FixedCreate();

		// コンテンツ側の更新を再開する
		if (mFarmContentsController != null) mFarmContentsController.EnableUpdate();
	}

	/// <summary>
	/// 読込完了
	/// </summary>
	void LoadedCallback()
	{
		// 生成されていない地域のマスキングデータを生成する
		InitializeGroundAreas();

		// コールバック
		mLoadedCallback();
	}

	/// <summary>
	/// 生成されていない地域のマスキングデータを生成する
	/// </summary>
	void InitializeGroundAreas()
	{
		MapModel[] maps = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Maps;
		for (int i = 0; i < maps.Length; i++)
		{
			// 地面を持っていないマップはスルー
			if (maps[i].Master.HasGround == false)
			{
				// Maps without ground and maps that already hold ground areas are skipped, so only
				// grounded maps with null or empty area data are generated.
				continue;
			}

			// データが存在するマップは処理をスルー
			if (maps[i].GroundAreas != null && maps[i].GroundAreas.Length > 0)
			{
				continue;
			}

			// 地域のマスキングデータを生成して対象のマップに登録する
			GroundAreaCreator[] ground_creators = SingletonMonoBehaviour<GroundFactory>.Instance.GetGroundAreaCreators(maps[i].Id);

			// The areas are built from the map's ground area creators and its upper map, looked up
			// through the master's UpperMapId.
			GroundUtility.InitializeGroundAreas(maps[i], SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(maps[i].Master.UpperMapId), ground_creators);
		}
	}
}

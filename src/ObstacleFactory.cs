/*
 * Creates obstacle controllers, obstacle objects and obstacle behaviour instances from a
 * persistent singleton. AddLoadRequest queues a one-time preload of the controller prefab and of
 * every seasonal variant that the farm master lists for each obstacle, cached under the obstacle
 * id plus the season value. CreateObstacleObject computes the same key for the requested season
 * and uses the cached prefab, falling back to the resource path when the key is missing. Create
 * turns an obstacle type into a new IObstacle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 障害オブジェクトを作るクラス
/// </summary>
public class ObstacleFactory : SingletonMonoBehaviour<ObstacleFactory>, IDontDestroy
{
	/// <summary>
	/// 障害コントローラーのキャッシュ
	/// </summary>
	private Object mObstacleController = null;

	/// <summary>
	/// 障害オブジェクトのキャッシュ
	/// </summary>
	private Dictionary<int, Object> mObstacleCaches = new Dictionary<int, Object>();

	/// <summary>
	/// 先行読み込みを行ったならtrue
	/// </summary>
	private bool mIsLoadedInAdvance = false;

	/// <summary>
	/// リソースの先行読み込みをリクエストする
	/// </summary>
	/// <param name="load_helper">リソース読み込みを補助するインターフェース</param>
	public void AddLoadRequest(IMultipleLoadHelper load_helper)
	{
		// Requests are queued at most once per instance.
		if (mIsLoadedInAdvance) return;

		// 先行読み込みを再リクエストする
		load_helper.AddRequest(Define.Obstacle.CONTROLLER_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mObstacleController = obj; });
		bool isRequried = false;
		var obstacles = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.ObstacleIds;
		for (int j = 0; j < obstacles.Length; ++j)
		{
			for (int i = 0; i < 4; ++i)
			{
				// Seasons 0 through 3 are tried by casting the loop index to SeasonEnum.
				var master = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetObstacle(obstacles[j]);
				if (master.HasSeasonResource((Define.Time.SeasonEnum)i))
				{
					// The key is the obstacle id plus the season value, so obstacle 1000 in season
					// 2 gives 1002. Obstacles with seasonal resources must have ids at least four
					// apart, or their keys would overlap.
					var id = obstacles[j] + i;
					// This continue moves on to the next season, not the next obstacle.
					if (mObstacleCaches.ContainsKey(id)) continue;
					load_helper.AddRequest(Define.Obstacle.GetResourcePath(id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj =>
					{
						// Dictionary.Add throws if the key is already present when the load
						// completes.
						mObstacleCaches.Add(id, obj);
					});
					isRequried = true;
				}
			}
		}
		// 先行アンロードをリクエストする
		if (isRequried)
		{
			// isRequried implies at least one obstacle, so obstacles[0] exists. The unload path
			// uses the bare id without a season offset.
			load_helper.AddUnloadRequest(Define.Obstacle.GetResourcePath(obstacles[0]), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
			isRequried = false;
		}
		mIsLoadedInAdvance = true;
	}

	/// <summary>
	/// 障害を作る
	/// </summary>
	/// <param name="parent">親</param>
	public ObstacleController CreateObstacle(Transform parent)
	{
		if (mObstacleController != null)
		{
			return SystemUtility.CreateController<ObstacleController>(mObstacleController as GameObject, parent);
		}

		GameObject obj = SystemUtility.CreateGameObject(Define.Obstacle.CONTROLLER_RESOURCE_PATH, parent);
		return obj != null ? obj.GetComponent<ObstacleController>() : null;
	}

	/// <summary>
	/// 障害オブジェクトを作る
	/// </summary>
	/// <param name="obstacle_id">障害ID</param>
	/// <param name="parent">親</param>
	/// <param name="season">シーズン</param>
	public GameObject CreateObstacleObject(int obstacle_id, Transform parent, Define.Time.SeasonEnum season)
	{
		ObstacleMasterModel model = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetObstacle(obstacle_id);
		// The season offset is added only when the master exists and lists a resource for that
		// season. An obstacle with no seasonal resource was never preloaded, so it is built from
		// its path below.
		if (model != null && model.HasSeasonResource(season)) obstacle_id += (int)season;

		// キャッシュ情報を取得する
		Object obj = SystemUtility.GetValue(mObstacleCaches, obstacle_id, null);
		// A cached prefab is instantiated under parent.
		if (obj != null) return SystemUtility.InstantiateGameObject(obj, parent);

		// リソース名を作って直接生成する
		string resource_path = Define.Obstacle.GetResourcePath(obstacle_id);
		return SystemUtility.CreateGameObject(resource_path, parent);
	}

	/// <summary>
	/// 障害オブジェクト種類を作る
	/// </summary>
	/// <param name="type">障害の種類</param>
	/// <returns>障害</returns>
	public IObstacle Create(Define.Obstacle.TypeEnum type)
	{
		// An obstacle type with no case yields null.
		switch (type)
		{
			case Define.Obstacle.TypeEnum.Tree: return new TreeObstacle();
			case Define.Obstacle.TypeEnum.FruitTree: return new FruitTreeObstacle();
			case Define.Obstacle.TypeEnum.Rock: return new RockObstacle();
			case Define.Obstacle.TypeEnum.Stump: return new StumpObstacle();
			case Define.Obstacle.TypeEnum.Branch: return new BranchObstacle();
		}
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

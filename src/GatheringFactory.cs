/*
 * Creates gathering point controllers and their sprite controllers from a persistent singleton.
 * AddLoadRequest queues a one-time preload of both prefabs through the caller's helper, and the
 * load callbacks store the results in two fields. Each create method instantiates from its cached
 * prefab when that field is set. Otherwise it builds the prefab from its resource path and takes
 * the component from the new object.
 */
using UnityEngine;

/// <summary>
/// 採取ポイントを作るクラス
/// </summary>
public class GatheringFactory : SingletonMonoBehaviour<GatheringFactory>, IDontDestroy
{
	/// <summary>
	/// 採取ポイントコントローラーのキャッシュ
	/// </summary>
	private Object mGatheringController = null;

	/// <summary>
	/// 採取ポイントスプライトコントローラーのキャッシュ
	/// </summary>
	private Object mGatheringSprite = null;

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
		// Only the first call queues requests. The flag is set right after queuing, before the
		// loads finish.
		if (mIsLoadedInAdvance) return;

		// The fields stay null until each load completes, so a create call made earlier falls back
		// to the resource path.
		load_helper.AddRequest(Define.Gathering.CONTROLLER_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mGatheringController = obj; });
		load_helper.AddRequest(Define.Gathering.SPRITE_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN, obj => { mGatheringSprite = obj; });

		mIsLoadedInAdvance = true;
	}

	/// <summary>
	/// 採取ポイントを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GatheringController CreateGathering(Transform parent)
	{
		if (mGatheringController != null)
		{
			// The cached prefab is cast with as, so a non-GameObject asset is passed on as null.
			return SystemUtility.CreateController<GatheringController>(mGatheringController as GameObject, parent);
		}

		GameObject obj = SystemUtility.CreateGameObject(Define.Gathering.CONTROLLER_RESOURCE_PATH, parent);
		// Returns null when the object could not be created, and GetComponent also gives null if
		// the prefab has no GatheringController.
		return obj != null ? obj.GetComponent<GatheringController>() : null;
	}

	/// <summary>
	/// 採取ポイントスプライトを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GatheringSpriteController CreateGatheringSprite(Transform parent)
	{
		if (mGatheringSprite != null)
		{
			// This takes the same cached-or-path route as CreateGathering, but for the sprite
			// prefab.
			return SystemUtility.CreateController<GatheringSpriteController>(mGatheringSprite as GameObject, parent);
		}

		GameObject obj = SystemUtility.CreateGameObject(Define.Gathering.SPRITE_RESOURCE_PATH, parent);
		// Returns null if creation fails or the prefab has no GatheringSpriteController.
		return obj != null ? obj.GetComponent<GatheringSpriteController>() : null;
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

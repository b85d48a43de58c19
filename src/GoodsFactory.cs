using UnityEngine;

/// <summary>
/// グッズを作るクラス
/// </summary>
public class GoodsFactory : SingletonMonoBehaviour<GoodsFactory>, IDontDestroy
{
	/// <summary>
	/// グッズを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public GameObject CreateGoods(int id, Transform parent)
	{
		// リソースパスを作る
		string resource_path = Define.Goods.GetResourcePath(id);
		// An empty path means no resource for this id, so nothing is created.
		if (string.IsNullOrEmpty(resource_path)) return null;

		return SystemUtility.CreateGameObject(resource_path, parent);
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

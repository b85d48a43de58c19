using UnityEngine;

/// <summary>
/// 宝探しミニゲームのシーンの準備を行うクラス
/// </summary>
public class TreasureSceneController : SceneController
{
	#region 関数

	/// <summary>
	/// シーンごとのデータ読み込み、生成
	/// </summary>
	/// <returns>実行バックグラウンド処理</returns>
	public override IMultipleLoadHelper LoadData(System.Action end_callback)
	{
		// The callback is invoked synchronously and null is returned, because this scene needs no
		// background loading.
		end_callback.Invoke();
		return null;
	}
	#endregion 関数
}

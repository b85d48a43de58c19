/*
 * Spawns the background prefab under this object when it wakes. In tutorial mode it also hides a
 * fixed set of line planes so the course looks simpler.
 */
using UnityEngine;

public class BugRaceBGController : MonoBehaviour {
	// 横線の平面を無効にするためのレイヤ
	private static readonly string BG_PATH = "Prefabs/Mgbg/pre_mgbg_100";
	private static readonly string LINE_PATH = "pre_mgbg_100/mgbg_100/line/";
	private static readonly string[] DISABLE_LINE_NAMES = {"pPlane35", "pPlane34", "pPlane33", "pPlane32", "pPlane31" };

	void Awake()
	{
		SystemUtility.CreateGameObject(BG_PATH, transform);
	}
	// チュートリアルに合わせてBGの見た目を変更する
	public void Initialize(bool is_tutorial)
	{
		// チュートリアルは見やすくするために色々消す
		if (is_tutorial == false)
		{
			return;
		}
		for (int i = 0; i < DISABLE_LINE_NAMES.Length; ++i)
		{
			// The path is relative to this transform, so the lookup only succeeds once the prefab
			// from Awake exists. A plane that is not found is skipped.
			Transform target = transform.Find(LINE_PATH + DISABLE_LINE_NAMES[i]);
			if (target != null)
			{
				SystemUtility.Deactivate(target.gameObject);
			}
		}
	}
}

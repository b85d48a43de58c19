/*
 * Creates the watermelon background prefab under this object when the object awakes.
 */
using UnityEngine;

/// <summary>
/// Watermelonの背景
/// </summary>
public class WatermelonBGController : MonoBehaviour
{
	void Awake()
	{
		SystemUtility.CreateGameObject(BG_PATH, this.transform);
	}

	static readonly string BG_PATH = "Prefabs/Mgbg/pre_mgbg_200";
}

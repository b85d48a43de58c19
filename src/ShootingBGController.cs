/*
 * Loads the background prefab as a child of this object on Awake.
 */
using UnityEngine;

public class ShootingBGController : MonoBehaviour {

    private static readonly string PATH = "Prefabs/Mgbg/pre_mgbg_300";

	private void Awake() {
        SystemUtility.CreateGameObject(PATH, transform);
	}
}

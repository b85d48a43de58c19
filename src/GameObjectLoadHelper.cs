/*
 * Loads a prefab asynchronously through the AssetBundleManager with the Japanese language setting.
 * It instantiates the prefab under the given parent and passes the instance to the callback. The
 * coroutine runs on this component.
 */
using System;
using UnityEngine;

public class GameObjectLoadHelper : MonoBehaviour
{
	public void Load(string path, Transform parent, Action<GameObject> loaded_callback)
	{
		StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetAsync(path, Define.System.Extension.PREFAB,
			Define.System.Language.JAPAN, (obj) => loaded_callback(SystemUtility.InstantiateGameObject(obj, parent))));
	}
}

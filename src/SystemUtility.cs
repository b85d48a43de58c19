/*
 * Shared static helpers and extension methods: show and hide that tolerate null, component attach
 * without duplicates, dictionary lookup and copying, recursive layer and tag changes, weighted
 * random picks, prefab loading and instantiation, formatting, and coroutines for unloading assets
 * and applying graphics options. The string and Transform overloads of the layer and tag setters
 * all funnel into the GameObject versions. ApplyGraphicOptions must run as a coroutine, because
 * its window modes wait one frame between resizing and restyling the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SystemUtility
{
	/// <summary>
	/// This is the frame time at 60 fps. GetUVScrollCorrectValue divides by it, so a delta of 1/30
	/// s gives 2 and a 60 fps frame gives 1.
	/// </summary>
	public const float UPDATE_CORRECT_TIME = 1f / 60f;	// UV・AnimationTextureのスクロールを適切な速度に調整するのに必要。

	// ゲームオブジェクトの表示.
	public static void Activate (this GameObject obj)
	{
		if (obj == null)
			return;

		// Checking activeSelf first skips the SetActive call when the state already matches.
		if (obj.activeSelf == false)
			obj.SetActive (true);
	}

	// ゲームオブジェクトの非表示.
	public static void Deactivate (this GameObject obj)
	{
		if (obj == null)
			return;

		if (obj.activeSelf == true)
			obj.SetActive (false);
	}
	// コンポーネントを重複しないようにアタッチする
	public static T AddComponentWithoutOverlap<T> (this GameObject obj) where T : MonoBehaviour
	{
		if (obj == null)
			return null;

		// An existing T is returned when found, so repeated calls do not add a second copy.
		var component = obj.GetComponent<T> ();
		if (component != null) {
			return component;
		}

		return obj.AddComponent<T>();
	}

	// コンポーネントの表示.
	public static void Activate (this MonoBehaviour obj)
	{
		if (obj == null)
			return;

		Activate(obj.gameObject);
	}

	// コンポーネントの非表示.
	public static void Deactivate (this MonoBehaviour obj)
	{
		if (obj == null)
			return;

		Deactivate(obj.gameObject);
	}

	public static V GetValue<K, V>(this IDictionary<K, V> dic, K key, V default_value = default(V))
	{
		V result;
		// TryGetValue avoids the exception a missing key would raise; default_value, which
		// defaults to default(V), is returned instead.
		if (dic.TryGetValue(key, out result)) {
			return result;
		}

		return default_value;
	}

	public static K[] KeyToArray<K, V>(this IDictionary<K, V> dic)
	{
		if (dic == null) {
			return null;
		}

		// The keys are copied into a new array that is separate from the dictionary. A null
		// dictionary gives null, and an empty one gives an empty array.
		var keys = new List<K>(dic.Keys);

		return keys.ToArray();
	}

	public static V[] ValueToArray<K, V>(this IDictionary<K, V> dic)
	{
		if (dic == null) {
			return null;
		}

		var values = new List<V>(dic.Values);

		return values.ToArray();
	}

	// TransformからGameObjectのレイヤーを変更する.
	public static void SetLayersRecursively (Transform trans, string layer_name)
	{
		// レイヤー属性が存在しない場合.
		if (string.IsNullOrEmpty (layer_name) == true)
			return;

		// NameToLayer returns -1 for an unknown layer name, which the int overload rejects, so
		// nothing changes.
		SetLayersRecursively (trans.gameObject, LayerMask.NameToLayer (layer_name));
	}

	// GameObjectのレイヤーを変更する.
	public static void SetLayersRecursively (GameObject obj, string layer_name)
	{
		// レイヤー属性が存在しない場合.
		if (string.IsNullOrEmpty (layer_name) == true)
			return;

		SetLayersRecursively (obj, LayerMask.NameToLayer (layer_name));
	}

	// TransformからGameObjectのレイヤーを変更する.
	public static void SetLayersRecursively (Transform trans, int layer)
	{
		SetLayersRecursively (trans.gameObject, layer);
	}

	// GameObjectのレイヤーを変更する.
	public static void SetLayersRecursively (GameObject obj, int layer)
	{
		if ((obj == null) || (layer < 0))
			return;

		// Passing true includes inactive children, and the array also holds obj's own Transform,
		// so the root is changed too.
		Transform[] trans = obj.GetComponentsInChildren<Transform> (true);

		if (trans == null)
			return;

		for (int i = 0; i < trans.Length; i++) {
			trans [i].gameObject.layer = layer;
		}
	}

	// TransformからGameObjectのタグを変更する.
	public static void SetTagsRecursively (Transform trans, string tag)
	{
		SetTagsRecursively (trans.gameObject, tag);
	}

	// GameObjectのタグを変更する.
	public static void SetTagsRecursively (GameObject obj, string tag)
	{
		if ((obj == null) || string.IsNullOrEmpty(tag))
			return;

		Transform[] trans = obj.GetComponentsInChildren<Transform> (true);

		if (trans == null)
			return;

		for (int i = 0; i < trans.Length; i++) {
			trans [i].gameObject.tag = tag;
		}
	}

	/// <summary>
	/// Rolls 0 to 99 and walks running totals of array_prob, so the weights act as percentages.
	/// With weights {50, 30, 20}, a roll of 65 passes 50, falls under 80 and returns array[1]. A
	/// roll at or above the sum of the weights, or a length mismatch, returns array[0].
	/// </summary>
	public static T GetByProbability<T> (this T[] array, int[] array_prob)
	{
		if (array.Length != array_prob.Length) {
			return array [0];
		}

		int total = 0;
		int val = UnityEngine.Random.Range (0, 100);

		for (int i = 0; i < array_prob.Length; i++) {
			total += array_prob [i];
			if (val < total) {
				return array [i];
			}
		}

		return array [0];
	}

	public static T GetByRandom<T>(this List<T> list)
	{
		// The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	// 指定されたゲームオブジェクトからコントローラを作成する.
	public static T CreateController<T>( GameObject source, Transform parent ) where T: MonoBehaviour
	{
		if (source == null)
			return null;

		T controller = null;

		// 生成する.
		GameObject temp = MonoBehaviour.Instantiate( source );

		// SetParent with false keeps the prefab's local layout under the new parent. The result is
		// null when the copy has no T component.
		if (temp != null) {
			// UIを配置する.
			if (parent != null)
				temp.transform.SetParent( parent, false );

			// コントローラを登録する.
			controller = temp.GetComponent<T>();
		}

		return controller;
	}

	// 指定したパスからゲームオブジェクトを作成する.
	public static GameObject LoadGameObject( string path)
	{  
		// Only loads the prefab asset without instantiating it; an asset that is not a GameObject
		// comes back as null through the as cast.
		UnityEngine.Object prefab = AssetBundleManager.Instance.LoadAsset<UnityEngine.Object>(path, Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
		if (prefab == null)
			return null;

		return prefab as GameObject;
	}

	// 指定したパスからゲームオブジェクトを作成する.
	public static GameObject CreateGameObject( string path, Transform parent = null )
	{
		// 指定したパスからオブジェクトを取得する.
        UnityEngine.Object prefab = AssetBundleManager.Instance.LoadAsset<UnityEngine.Object>(path, Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
		if (prefab == null)
			return null;

		// オブジェクトを作成する.
		GameObject temp = UnityEngine.Object.Instantiate (prefab, parent, false) as GameObject;
		// After a successful Instantiate, the name is reset to the prefab's name, which drops the
		// "(Clone)" suffix Unity adds. A MaterialDestroyer is then attached to the new object.
		if (temp == null)
			return null;

		// 名前を修正する.
		temp.name = prefab.name;

		// マテリアル削除スクリプトを追加する.
		temp.AddComponent<MaterialDestroyer>();

		return temp;
	}

	// 指定したゲームオブジェクトからオブジェクトを作成する.
	public static GameObject InstantiateGameObject( UnityEngine.Object source, Transform parent = null )
	{
		// オブジェクトを作成する.
		if (source == null)
			return null;
        
		GameObject temp = UnityEngine.Object.Instantiate (source, parent, false) as GameObject;

		// 名前を修正する.
		temp.name = source.name;

		// マテリアル削除スクリプトを追加する.
		temp.AddComponent<MaterialDestroyer>();

		return temp;
	}

	// オブジェクトの絶対パスを取得する
	public static string GetObjectPath (Transform tran, Transform root = null) {
		// Joins the names from tran up through its parents with "/", and stops at the first
		// ancestor whose name matches root's name, which leaves that ancestor out. The match is by
		// name, not by reference. For example, C under B under A gives "B/C" with root A, and
		// "A/B/C" without a root.
		string path = tran.name;
		if (tran.parent != null) {
			if( root == null || tran.parent.name != root.name ) {
				path = GetObjectPath (tran.parent, root) + "/" + path;
			}
		}
		return path;
	}

	public static int GetLotteryIndex(int[] rates)
	{
		if(rates == null)	{ return -1; }

		// Rolls 1 to total inclusive and subtracts each rate until the roll reaches zero, so each
		// index is picked in proportion to its rate. For {3, 1}, rolls 1 to 3 give 0 and a roll of
		// 4 gives 1. If no rate brings the roll to zero, the last index is returned.
		int total = 0;
		for(int i = 0; i < rates.Length; ++i)	{ total += rates[i]; }

		int n = UnityEngine.Random.Range(1, total + 1);
		for(int i = 0; i < rates.Length; ++i)
		{
			n -= rates[i];
			if(n <= 0)	{ return i; }
		}

		return (rates.Length - 1);
	}

	public static string GetMoneyString(int money)
	{
		// N0 groups thousands using the current culture, and commas are then swapped for spaces.
		// For example, 1234567 becomes "1 234 567" under a culture that groups with commas.
		return money.ToString("N0").Replace(",", " ");
	}

	public static float GetUVScrollCorrectValue(float delta_time)
	{
		return delta_time / UPDATE_CORRECT_TIME;
	}

	public static IEnumerator UnloadUnusedAssets(Action callback)
	{
		var async = Resources.UnloadUnusedAssets();
		// Waits one frame at a time until the unload finishes, then invokes the callback if one
		// was given.
		while(!async.isDone) { yield return 0; }

		if(callback != null)	{ callback(); }
	}

	public static IEnumerator InvertVerticalRenderCoroutine(TopPostEffectController top_post_effect)
	{
		// UIレイヤーが一つ前のカメラのレンダリング結果に重なるため、レンダリングが全て終わるまで待機する
		yield return new WaitForEndOfFrame();

		top_post_effect.InvertVertical();
	}

	public static void CursorConfined()
	{
		// Setting None first makes the assignment of Confined always a change of state.
		Cursor.lockState = CursorLockMode.None;
		Cursor.lockState = CursorLockMode.Confined;
	}

	public static IEnumerator ApplyGraphicOptions()
	{
		// Applies the saved options in this order: draw distance (only when a FarmManager exists),
		// then the quality settings, then resolution and window mode, and finally cursor
		// confinement.
		var option = UserManager.Instance.Option;

		// 描画距離
		if( FarmManager.Instance != null ) {
			FarmManager.Instance.FarmCameraObserver.ApplySettings(option);
		}

		// アンチエイリアス
		QualitySettings.antiAliasing = (option.IsEnabledAntiAliasing) ? 2 : 0;
		// 垂直同期
		QualitySettings.vSyncCount = (option.IsEnabledVSync) ? 1 : 0;
		// テクスチャのクオリティ
		QualitySettings.masterTextureLimit = option.GetTextureLimit();
		// FPS
		Application.targetFrameRate = option.GetFPS();

		// 解像度
		Vector2 resolution = option.GetResolution();

		// 現在のモニター解像度以上が選択されていたら、モニター解像度に戻す
		var monitor_resolution = Window.GetCurrentMonitorResolution();
		// A resolution larger than the monitor in either dimension is replaced with the index
		// GetMaxResolutionIndex returns for the monitor size, and this overwrites the stored
		// ResolutionIndex.
		if( ((resolution.x/*Width*/ > monitor_resolution.x ) || (resolution.y/*Height*/ > monitor_resolution.y)) ) {

			option.ResolutionIndex = Define.Option.GetMaxResolutionIndex( (int)monitor_resolution.x, (int)monitor_resolution.y );
			resolution = option.GetResolution();
		}

		// 画面表示.
		switch (option.WindowMode) {
		case Define.Option.WindowModeEnum.FullScreen:
			Screen.SetResolution( (int)resolution.x, (int)resolution.y, true );
			break;

		case Define.Option.WindowModeEnum.Window:
			yield return SetWindowMode((int)resolution.x, (int)resolution.y);
			break;

		case Define.Option.WindowModeEnum.BorderLess:
			// Borderless mode ignores the chosen resolution and uses the monitor's current one.
			// The one-frame wait lets the resize apply before the frame is removed and the window
			// is moved to the origin.
			Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, false);
			yield return null;
			Window.SetFramelessWindow();
			Window.MoveWindow(Vector2Int.zero, Screen.currentResolution.width, Screen.currentResolution.height);
			break;

		default:
			break;
		}

		// カーソルをモニターの範囲内に留める.
		CursorConfined();
	}

	private static IEnumerator SetWindowMode(int width, int height)
	{
		// Uses the same resize, wait and restyle order as borderless mode, but with a framed
		// window at the chosen size, moved to the origin using the resulting Screen size.
		Screen.SetResolution(width, height, false);
		yield return null;
		Window.SetFramedWindow();
		Window.MoveWindowPos(Vector2Int.zero, Screen.width, Screen.height);
	}
}

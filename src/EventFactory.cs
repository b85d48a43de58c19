/*
 * Spawns the character, animal and bug controllers used in events from fixed resource paths, and
 * loads event images by ID, either through a coroutine on this object or synchronously. Each
 * create method returns null when the prefab could not be created. All three return an
 * EventCharacterController, whichever prefab they use.
 */
using UnityEngine;
using Define;

/// <summary>
/// イベントの各クラスを生成するクラス
/// </summary>
public class EventFactory : SingletonMonoBehaviour<EventFactory> 
{

    //キャラクター

    /// <summary>
    /// ゲーム中に表示される人間コントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した人間</returns>
    public EventCharacterController CreateCharacter(Transform parent)
    {
        // The path is a fixed literal, and a new object is created on every call.
        GameObject obj = SystemUtility.CreateGameObject("Prefabs/Event/EventCharacterController", parent);
        // Null when creation failed. GetComponent can also give null if the prefab has no
        // EventCharacterController.
        return (obj != null) ? obj.GetComponent<EventCharacterController>() : null;
    }

    /// <summary>
    /// ゲーム中に表示される動物コントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した動物</returns>
    public EventCharacterController CreateAnimal(Transform parent)
    {
        // The animal prefab is read through the same EventCharacterController type as the human
        // one.
        GameObject obj = SystemUtility.CreateGameObject("Prefabs/Event/EventAnimalController", parent);
        return (obj != null) ? obj.GetComponent<EventCharacterController>() : null;
    }

    /// <summary>
    /// ゲーム中に表示される虫コントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した虫</returns>
    public EventCharacterController CreateBug(Transform parent)
    {
        // Bugs also use the EventCharacterController type.
        GameObject obj = SystemUtility.CreateGameObject("Prefabs/Event/EventBugController", parent);
        return (obj != null) ? obj.GetComponent<EventCharacterController>() : null;
    }

    /// <summary>
    /// リソースパスからイベント画像を非同期読み込みする
    /// </summary>
    /// <param name="id">イベント画像ID</param>
    /// <param name="loaded_callback">読み込み後に呼ぶコールバック</param>
    public void LoadEventImage(int id, System.Action<Texture2D> loaded_callback)
    {
        // The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
        // destroyed before the load finishes.
        StartCoroutine(
            AssetBundleManager.Instance.LoadAssetAsync(
                Define.Event.GetEventImageResourcePath(id),
                Define.System.Extension.TEXTURE, Define.System.Language.JAPAN,
                (UnityEngine.Object obj) =>
                {
                    // The as-cast gives null when the asset is missing or is not a Texture2D.
                    Texture2D texture = obj as Texture2D;
                    if (texture == null)
                    {
                        // On failure the callback still runs, with null, so callers must handle a
                        // missing image.
                        if (loaded_callback != null)
                            loaded_callback(null);
                        return;
                    }
                    if (loaded_callback != null)
                        loaded_callback(texture);
                })
            );
    }

    /// <summary>
    /// リソースパスからイベント画像をロードする
    /// </summary>
    /// <param name="id">イベント画像ID</param>
    public Texture2D LoadEventImageSync(int id)
    {
        // Blocks until the asset bundle load returns, with no null check, so the result may be
        // null.
        Texture2D image = AssetBundleManager.Instance.LoadAsset<Texture2D>(
                Define.Event.GetEventImageResourcePath(id),
                Define.System.Extension.TEXTURE, Define.System.Language.JAPAN);
        return image;
    }
}

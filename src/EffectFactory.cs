/*
 * Creates effect objects and recycles them through a stack of EffectController for each effect ID.
 * Create pops a cached controller when there is one, reactivates it and resets its transform.
 * Otherwise it loads the prefab through the GameObjectLoadHelper added in Start, attaches a new
 * EffectController and hands it CacheEffect. CacheEffect is what puts a controller back on its
 * ID's stack, under mRoot and deactivated. Because the load path needs mLoadHelper, Create can
 * only load after Start has run. Leaving a scene destroys every cached effect and every child of
 * mRoot.
 */
using System.Collections.Generic;
using UnityEngine;
using Define;

/// <summary>
/// エフェクトを生成するクラス
/// </summary>
public class EffectFactory : SingletonMonoBehaviour<EffectFactory>, IDontDestroy
{
    /// <summary>
    /// 親
    /// </summary>
    [SerializeField]
    private Transform mRoot = null;

    /// <summary>
    /// 複数ロードヘルパー
    /// </summary>
    private GameObjectLoadHelper mLoadHelper;

    /// <summary>
    /// キャッシュ
    /// </summary>
    private Dictionary<int, Stack<EffectController>> mCaches
        = new Dictionary<int, Stack<EffectController>>();

    /// <summary>
    /// 事前にロードしているかどうか
    /// </summary>
    private bool mIsLoadedInAdvance = false;

    /// <summary>
    /// 事前にロードするリクエストを登録する
    /// </summary>
    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        // Queues the preload once. The flag is set when the request is queued, before the load
        // completes.
        if (mIsLoadedInAdvance == true)
            return;

        // 事前に読み込む必要があればここに追加
        load_helper.AddRequest(Effect.GetResourcePath((int)Define.Effect.Id.HarvestCrop, false), Define.System.Extension.PREFAB, Define.System.Language.JAPAN, null);
        // ロードしてある
        mIsLoadedInAdvance = true;
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="id">エフェクトID</param>
    /// <param name="created_callback">生成完了時に呼ばれるコールバック</param>
    /// <param name="is_title">タイトルシーンかどうか</param>
    public void Create(int id, System.Action<EffectController> created_callback, bool is_title = false)
    {
        // Declared outside the callback so the load result can be assigned to it. It stays null if
        // the load fails, and the callback then receives null.
        EffectController effect = null;

        // キャッシュの取得を試みる
        Stack<EffectController> cache = SystemUtility.GetValue(mCaches, id, null);
        // キャッシュされていれば
        if (cache != null && cache.Count > 0)
        {
            // 取り出す
            effect = cache.Pop();
            // 生成していれば
            if (effect != null)
            {
                // 初期化
                SystemUtility.Activate(effect);
                // A reused effect keeps its last local transform, so it is reset to the origin
                // before being handed out.
                effect.SetPosition(Vector3.zero);
                // Rotation is reset to identity for the same reason.
                effect.SetRotation(Quaternion.identity);
                // コールバック呼び出し
                created_callback?.Invoke(effect);
                // A popped entry that is null, including one whose object Unity has destroyed, is
                // dropped, and a fresh effect is loaded below instead.
                return;
            }
        }

        // ロードして生成する
        mLoadHelper.Load(Define.Effect.GetResourcePath(id, is_title), mRoot,
            (GameObject obj) =>
            {
                // 生成していれば
                if (obj != null)
                {
                    // 初期化
                    effect = obj.AddComponent<EffectController>();
                    // Gives the new controller its ID and CacheEffect. CacheEffect reads effect.Id
                    // to choose the stack, creating the stack the first time an ID is cached.
                    effect.Initialize(id, CacheEffect);
                }
                // コールバック呼び出し
                created_callback?.Invoke(effect);
            }
        );
    }

    /// <summary>
    /// 起動時に呼ばれるメソッド
    /// </summary>
    private void Start()
    {
        // コンポーネントを追加
        mLoadHelper = SystemUtility.AddComponentWithoutOverlap<GameObjectLoadHelper>(gameObject);
    }

    /// <summary>
    /// エフェクトをキャッシュする
    /// </summary>
    /// <param name="effect">キャッシュするエフェクト</param>
    private void CacheEffect(EffectController effect)
    {
        // エフェクトIDに対するキャッシュをの取得を試みる
        Stack<EffectController> cache = SystemUtility.GetValue(mCaches, effect.Id, null);

        // キャッシュの取得に失敗していれば
        if (cache == null)
        {
            // 作成
            cache = new Stack<EffectController>();
            // 追加
            mCaches.Add(effect.Id, cache);
        }

        // 親子付けをし、非アクティブ化する
        effect.transform.SetParent(mRoot, false);
        // Deactivated before being pushed, so pooled effects stay hidden under mRoot until Create
        // pops them again.
        SystemUtility.Deactivate(effect);
        // キャッシュ
        cache.Push(effect);
    }

    /// <summary>
    /// キャッシュを破棄する
    /// </summary>
    private void DestroyCache()
    {
        // エフェクトIDに対する全てのキャッシュ配列を取得
        Stack<EffectController>[] caches = SystemUtility.ValueToArray(mCaches);
        // キャッシュの配列の要素数だけループ
        for (int i = 0; i < caches.Length; i++)
            // キャッシュの要素数だけ
            while (caches[i].Count > 0)
            {
                // 取り出す
                EffectController controller = caches[i].Pop();
                // 取り出していれば
                if (controller != null)
                    // ゲームオブジェクトを破棄する
                    Destroy(controller.gameObject);
            }
        // The stacks are empty by now; clearing the dictionary makes the next CacheEffect create
        // new stacks.
        mCaches.Clear();
    }

    /// <summary>
    /// 強制的にエフェクトを破棄する
    /// </summary>
    private void DestroyEffectsForcibly()
    {
        // 子オブジェクトをすべて破棄する
        for (int i = 0; i < mRoot.childCount; i++)
            Destroy(mRoot.GetChild(i).gameObject);
    }

    /// <summary>
    /// シーンの作成中に呼ばれるメソッド
    /// </summary>
    /// <param name="from">特定のシーン</param>
    /// <param name="to">次に作成予定のシーン</param>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }

    /// <summary>
    /// シーンの破棄中に呼ばれるメソッド
    /// </summary>
    /// <param name="from">特定のシーン</param>
    /// <param name="to">次に作成予定のシーン</param>
    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
        // Destroys the pooled effects first and empties mCaches, so no stack still holds a
        // destroyed controller.
        DestroyCache();
        // Then removes any effects still active under mRoot. Destroy is deferred to the end of the
        // frame, so childCount does not shrink during the loop.
        DestroyEffectsForcibly();
    }
}

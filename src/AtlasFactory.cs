/*
 * Loads sprite atlases from asset bundles and keeps their sprites in memory, keyed by a number
 * parsed from each sprite's name. Atlases are either queued on an IMultipleLoadHelper during
 * loading screens or loaded on demand by LoadSprite through a coroutine. Both routes pass the
 * loaded object to TryCacheAtlas, which records the atlas ID in mAtlases and copies the sprites
 * into mSprites. Once an atlas ID is recorded, sprite requests for it are answered from mSprites
 * with no load. Every atlas shares one sprite dictionary, so the first sprite cached for an ID
 * wins. The UI atlas queued for the title screen has no callback, so it is loaded but not cached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// SpriteAtlasを生成するクラス
/// </summary>
public class AtlasFactory : SingletonMonoBehaviour<AtlasFactory>, IDontDestroy
{
    /// <summary>
    /// アトラスのキャッシュ
    /// </summary>
    private HashSet<int> mAtlases = new HashSet<int>();

    /// <summary>
    /// スプライトのキャッシュ
    /// </summary>
    private Dictionary<int, Sprite> mSprites = new Dictionary<int, Sprite>();

    /// <summary>
    /// 文字列の生成用
    /// </summary>
    private StringBuilder mStringBuilder = new StringBuilder();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AtlasFactory() { }

    /// <summary>
    /// タイトルシーンで必須のデータをロードするリクエストを登録する
    /// </summary>
    /// <param name="load_helper">複数ローダー</param>
    public void AddLoadRequestForTitle(IMultipleLoadHelper load_helper)
    {
        // ロードリクエストに登録
        load_helper.AddRequest
        (
            BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, Define.Sprite.UI_ATLAS_ID),
            Define.System.Extension.ATLAS, Define.System.Language.JAPAN, null
        );

        // 共通アトラスが既にキャッシュされていれば
        if (mAtlases.Contains(Define.Sprite.COMMON_ATLAS_ID))
            return;

        // ロードリクエストに登録
        load_helper.AddRequest
        (
            BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, Define.Sprite.COMMON_ATLAS_ID),
            Define.System.Extension.ATLAS, Define.System.Language.JAPAN,
            (UnityEngine.Object obj) =>
            {
                // キャッシュに失敗したら何もしない
                if (!TryCacheAtlas(Define.Sprite.COMMON_ATLAS_ID, obj))
                    return;
                // 共通アトラスは、ロードで使った分以外に不要
                AssetBundleManager.Instance.Unload
                (
                    BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, Define.Sprite.COMMON_ATLAS_ID),
                    Define.System.Extension.ATLAS, Define.System.Language.JAPAN, false
                );
            }
        );
    }
    /// <summary>
    /// 全シーン共通のデータをロードするリクエストを登録する
    /// </summary>
    /// <param name="load_helper">複数ローダー</param>
    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        // Atlas IDs already in mAtlases are skipped, so a second call queues only the atlases that
        // are still missing.
        for (int i = 0; i < Define.Sprite.ATLAS_IDS.Length; i++)
        {
            // ID
            int atlas_id = Define.Sprite.ATLAS_IDS[i];

            // 既に読み込み済みであれば
            if (mAtlases.Contains(atlas_id))
                continue;

            // path and atlas_id are declared inside the loop body, so each callback captures its
            // own values. The same string is reused to unload the bundle once the sprites are
            // copied.
            string path = BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, atlas_id);

            // ロードリクエストに登録
            load_helper.AddRequest
            (
                path,
                Define.System.Extension.ATLAS, Define.System.Language.JAPAN,
                (UnityEngine.Object obj) =>
                {
                    // キャッシュに失敗したら何もしない
                    if (!TryCacheAtlas(atlas_id, obj))
                        return;
                    // アトラスは、ロードで使った分以外に不要
                    AssetBundleManager.Instance.Unload
                    (
                        path,
                        Define.System.Extension.ATLAS, Define.System.Language.JAPAN, false
                    );
                }
            );
        }
    }

    /// <summary>
    /// すべてのアトラスをアンロードする
    /// </summary>
    public void UnloadAtlas()
    {
        // IDの数だけループ
        for (int i = 0; i < Define.Sprite.ATLAS_IDS.Length; i++)
        {
            // アセットバンドルをアンロードする
            AssetBundleManager.Instance.Unload
            (
                BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, Define.Sprite.ATLAS_IDS[i]),
                Define.System.Extension.ATLAS, Define.System.Language.JAPAN, false
            );
        }
    }

    /// <summary>
    /// アトラスからスプライトを取得して返す
    /// </summary>
    /// <param name="atlas_id">アトラスID</param>
    /// <param name="sprite_id">スプライトID</param>
    /// <param name="loaded_callback">ロード完了時に呼ばれるコールバック</param>
    public void LoadSprite(int atlas_id, int sprite_id, System.Action<Sprite> loaded_callback)
    {
        // Forwards unchanged. The caller gets the sprite through loaded_callback, either right
        // away from the cache or after an asynchronous load.
        LoadSprites(atlas_id, sprite_id, loaded_callback);
    }

    /// <summary>
    /// アトラスをロードしてスプライトを取得して返す
    /// </summary>
    /// <param name="atlas_id">アトラスID</param>
    /// <param name="sprite_id">スプライトID</param>
    /// <param name="loaded_callback">ロード完了時に呼ばれるコールバック</param>
    private void LoadSprites(int atlas_id, int sprite_id, System.Action<Sprite> loaded_callback)
    {
        // 指定したアトラスがキャッシュされているなら
        if (mAtlases.Contains(atlas_id))
        {
            // Here the callback runs synchronously, before LoadSprite returns. If no sprite in any
            // cached atlas parsed to sprite_id, it receives the null fallback.
            if (loaded_callback != null)
                loaded_callback(SystemUtility.GetValue(mSprites, sprite_id, null));
            return;
        }

        // アトラスのIDからリソースパスを生成し、読み込みを開始する
        StartCoroutine
        (
            AssetBundleManager.Instance.LoadAssetAsync
            (
                BuildString(Define.Sprite.ATLAS_RESOURCE_PATH, atlas_id),
                Define.System.Extension.ATLAS, Define.System.Language.JAPAN,
                (UnityEngine.Object obj) =>
                {
                    // キャッシュに失敗したら何もしないで終了
                    if (!TryCacheAtlas(atlas_id, obj))
                    {
                        // The loaded object was not a SpriteAtlas. The callback still fires, with
                        // null, so the caller hears back on failure as well as on success.
                        if (loaded_callback != null)
                            loaded_callback(null);
                        return;
                    }

                    // キャッシュしたスプライトを渡す
                    if (loaded_callback != null)
                        loaded_callback(SystemUtility.GetValue(mSprites, sprite_id, null));
                }
            )
        );
    }

    /// <summary>
    /// Accepts obj only when it casts to SpriteAtlas; a null obj also fails. On failure neither
    /// cache changes. On success atlas_id is recorded before the sprites are parsed. Caching the
    /// same atlas twice adds nothing new, because HashSet.Add ignores repeats and CacheSprites
    /// skips IDs that are already present.
    /// </summary>
    private bool TryCacheAtlas(int atlas_id, UnityEngine.Object obj)
    {
        // アトラスの型にキャストして格納
        SpriteAtlas atlas = obj as SpriteAtlas;

        // アトラスの型じゃなかったら
        if (atlas == null)
            return false;

        // アトラスからスプライトを取り出す配列
        Sprite[] sprites = new Sprite[atlas.spriteCount];

        // スプライトを取り出す
        atlas.GetSprites(sprites);

        // アトラスIDをキャッシュしておく
        mAtlases.Add(atlas_id);

        //  スプライトをキャッシュ
        CacheSprites(sprites);

        // Success does not depend on how many sprite names parsed. An atlas whose sprites yield no
        // IDs is still marked as cached, and later requests to it return null sprites.
        return true;
    }

    /// <summary>
    /// 配列のスプライトをキャッシュする
    /// </summary>
    /// <param name="sprites">キャッシュするスプライトの配列</param>
    private void CacheSprites(Sprite[] sprites)
    {
        // スプライトの数だけループ
        for (int i = 0; i < sprites.Length; i++)
        {
            // スプライトがnullであれば
            if (sprites[i] == null)
                continue;

            // スプライトID
            int sprite_id = 0;

            // スプライト名から最初の"_"までを取り除き、"(Clone)"を取り除く
            mStringBuilder.Length = 0;
            // Example: a sprite named "icon_1001(Clone)" has its first '_' at index 4, so
            // Remove(0, 5) leaves "1001(Clone)". Replace strips the suffix and TryParse yields
            // 1001. A name with no '_' gives IndexOf -1, so Remove(0, 0) drops nothing and the
            // whole name must parse. A name like "icon_a_1" leaves "a_1" and is skipped.
            mStringBuilder.Append(sprites[i].name).Remove(0, sprites[i].name.IndexOf('_') + 1).Replace("(Clone)", string.Empty);

            // スプライトIDに変換できなかったら
            if (!int.TryParse(mStringBuilder.ToString(), out sprite_id))
                continue;

            // スプライトIDで既に存在しているかを調べ、存在していれば
            if (mSprites.ContainsKey(sprite_id))
                continue;

            // スプライトIDに対するスプライトの複製を追加
            mSprites.Add(sprite_id, Instantiate(sprites[i]));
        }
    }

    /// <summary>
    /// 文字列の生成
    /// </summary>
    /// <param name="format"> フォーマット文字列</param>
    /// <param name="args">置き換えられる対象</param>
    /// <returns>フォーマットに値を当てはめて結合した文字列</returns>
    private string BuildString(string format, params object[] args)
    {
        // The builder is shared with CacheSprites, so it is emptied before each use. The two are
        // never called one inside the other.
        mStringBuilder.Length = 0;
        // Example: a format such as "x/{0}" with atlas ID 3 produces "x/3".
        mStringBuilder.AppendFormat(format, args);
        // ToString copies the text out, so reusing the builder later does not change a path that
        // was already returned.
        return mStringBuilder.ToString();
    }

    /// <summary>
    /// キャッシュをクリアする
    /// </summary>
    private void ClearCache()
    {
        // アトラスのキャッシュをクリア
        mAtlases.Clear();

        // スプライトのキャッシュをクリア
        mSprites.Clear();
    }

    /// <summary>
    /// Both scene hooks are empty, so the atlas and sprite caches persist across scene changes.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) { }
}

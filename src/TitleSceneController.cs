/*
 * Loads and starts the title scene in two load passes. LoadData picks a title prefab path from the
 * saved title data and the existing save slots, then queues sound, atlas and effect loads. When
 * those finish, it queues the prefab plus any fade prefabs not yet built, and runs a second pass
 * that ends in end_callback. Unless the scene was entered from Farm or Event, a splash screen is
 * opened, and its callbacks later call FinishSplash and CloseSplash; from Farm or Event,
 * CreateScene calls both itself. FinishSplash needs mPrefab, which is only set in the second pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイトルシーンコントローラ
/// </summary>
public class TitleSceneController : SceneController
{
    //========================================
    // 定数 (private static readonly)
    //========================================
    /// <summary>
    /// ボイスを抽選する値のMAX
    /// </summary>
    private static readonly int RANDOM_RANGE_MAX = 5;
    /// <summary>
    /// ボイスを抽選する値のMIN
    /// </summary>
    private static readonly int RANDOM_RANGE_MIN = 0;
    /// <summary>
    /// sendnameのID生成用サブID
    /// </summary>
    private static readonly int SUB_ID = 1000000;
    /// <summary>
    /// sendnameのID生成用基礎ID
    /// </summary>
    private static readonly int BASE_ID = 100000000;

    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// リソースパス
    /// </summary>
    private string mResourcePath;
    /// <summary>
    /// プレハブ
    /// </summary>
    private UnityEngine.Object mPrefab;
    /// <summary>
    /// ロードヘルパ
    /// </summary>
    private MultipleLoadHelper mLoadHelper;
    /// <summary>
    /// スプラッシュ画面UIコントローラ
    /// </summary>
    private SplashUIController mSplashUIController;
    /// <summary>
    /// タイトルUIコントローラ
    /// </summary>
    private TitleTopUIController mTitleUIController;

    //========================================
    // メソッド (public)
    //========================================
    /// <summary>
    /// 初期化を行う
    /// </summary>
    public override void Initialize()
    {
        // The load helper is attached to this GameObject and reused for both load passes, so
        // Initialize must run before LoadData.
        this.mLoadHelper = SystemUtility.AddComponentWithoutOverlap<MultipleLoadHelper>(gameObject);
    }

    /// <summary>
    /// データのロードを行う
    /// </summary>
    /// <param name="end_callback">ロード処理終了時のコールバック</param>
    /// <returns>ロードヘルパーのインターフェース</returns>
    public override IMultipleLoadHelper LoadData(Action end_callback)
    {
        // リソースパスの選出処理
        if (SingletonMonoBehaviour<UserManager>.Instance.SaveTitle == null)
        {
            // タイトルデータがなければ、ムービーを再生するため、リソースパスをムービー再生前に設定する
            this.mResourcePath = "Prefabs/Title/Title_before";
        }
        else
        {
            // 1件でもセーブデータが存在するか
            bool _isExist = false;
            // Slots are scanned from 0 up to SlotEnum.Size, excluding Size, stopping at the first
            // slot whose save file exists.
            for (int _i = 0; _i < (int)Define.System.Save.SlotEnum.Size; _i++)
            {
                if (SingletonMonoBehaviour<SaveDataManager>.Instance.IsExist(Define.System.Save.SlotToFileName((Define.System.Save.SlotEnum)_i)))
                {
                    _isExist = true;
                    break;
                }
            }

            // Title data can exist with no slot files left. That case is treated like having no
            // title data and uses the same before path.
            if (!_isExist)
            {
                // セーブデータがなければ、ムービーを再生するため、リソースパスをムービー再生前に設定する
                this.mResourcePath = "Prefabs/Title/Title_before";
            }
            else if (SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.IsAfterGameCleared)
            {
                // 全季節クリアしているゲームを再度起動しているので、ムービーを再生させない
                this.mResourcePath = "Prefabs/Title/Title_after";
            }
            else
            {
                // 最後にプレイした季節に基づいて、リソースパスを決める
                this.mResourcePath = Define.Title.GetResourcePath((Define.Time.SeasonEnum)SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.LatestDataSeason);
            }
        }

        // 各工場に、ロードリクエストを発行する
        SingletonMonoBehaviour<SoundFactory>.Instance.AddLoadRequest(this.mLoadHelper);
        SingletonMonoBehaviour<AtlasFactory>.Instance.AddLoadRequestForTitle(this.mLoadHelper);
        SingletonMonoBehaviour<EffectFactory>.Instance.AddLoadRequest(this.mLoadHelper);

        // The prefab and fade requests are queued only after the first batch completes, so they
        // run as a second batch on the same helper.
        this.mLoadHelper.ExecuteRequests(() =>
            {
                // シーン遷移時のスプラッシュを表示する
                if (SingletonMonoBehaviour<SceneManager>.Instance.FromScene != Define.Scene.NameEnum.Farm
                    && SingletonMonoBehaviour<SceneManager>.Instance.FromScene != Define.Scene.NameEnum.Event)
                {
                    // These callbacks run later from the splash UI. FinishSplash instantiates
                    // mPrefab, which the second batch sets.
                    SplashUIController.Argument _argument = new SplashUIController.Argument(
                        () => { this.FinishSplash(); },
                        () => { this.CloseSplash(); });
                    // mSplashUIController stays null when coming from Farm or Event, which
                    // CreateScene and FinishSplash both check.
                    this.mSplashUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.SplashScreen, _argument) as SplashUIController;
                }

                // リソースパスからプレハブをロードし、シーン内のオブジェクト生成に利用する
                this.mLoadHelper.AddRequest(this.mResourcePath, Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                    (UnityEngine.Object obj_prefab) =>
                    {
                        // The loaded prefab is only stored here; it is instantiated under Contents
                        // in FinishSplash.
                        this.mPrefab = obj_prefab;
                    });

                // FadeManager初期化がされていなければ、プレハブをロードし、生成する
                if (!SingletonMonoBehaviour<FadeManager>.Instance.IsTransitionUIInitialized)
                {
                    // Each fade prefab is loaded only if FadeManager has not built that UI yet, so
                    // returning to the title does not create it again.
                    this.mLoadHelper.AddRequest(FadeManager.TRANSITION_PREFAB_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                       (UnityEngine.Object obj_prefab) =>
                       {
                           SingletonMonoBehaviour<FadeManager>.Instance.CreateTransition(obj_prefab);
                       });
                }
                if (!SingletonMonoBehaviour<FadeManager>.Instance.IsLoadingUIInitialized)
                {
                    this.mLoadHelper.AddRequest(FadeManager.LOADING_PREFAB_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                       (UnityEngine.Object obj_prefab) =>
                       {
                           SingletonMonoBehaviour<FadeManager>.Instance.CreateLoading(obj_prefab);
                       });
                }
                if (!SingletonMonoBehaviour<FadeManager>.Instance.IsNextSeasonUIInitialized)
                {
                    this.mLoadHelper.AddRequest(FadeManager.LOADING_NEXT_SEASON_PREFAB_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                       (UnityEngine.Object obj_prefab) =>
                       {
                           SingletonMonoBehaviour<FadeManager>.Instance.CreateLoadingNextSeason(obj_prefab);
                       });
                }
                // end_callback is handed to the second batch, so it runs only after the prefab and
                // fade loads.
                this.mLoadHelper.ExecuteRequests(end_callback);
            });
        return this.mLoadHelper;
    }

    /// <summary>
    /// ロードしたシーンを生成する
    /// </summary>
    /// <param name="end_callback">生成処理終了時のコールバック</param>
    public override void CreateScene(Action end_callback)
    {
        base.CreateScene(end_callback);

        // 農場→タイトルのシーン遷移であれば、スプラッシュ画面を使用しないため、
        // スプラッシュ演出終了処理・スプラッシュ演出画面クローズ処理を呼ぶ
        if (SingletonMonoBehaviour<SceneManager>.Instance.FromScene == Define.Scene.NameEnum.Farm
            || SingletonMonoBehaviour<SceneManager>.Instance.FromScene == Define.Scene.NameEnum.Event)
        {
            // From Farm or Event no splash was opened, so both splash steps run right away here
            // instead of from splash callbacks.
            this.FinishSplash();
            this.CloseSplash();
        }
        else if (this.mSplashUIController != null)
        {
            // スプラッシュUIのロード完了フラグをたてる
            this.mSplashUIController.mIsLoadEnd = true;
        }
    }

    /// <summary>
    /// スプラッシュ演出終了
    /// </summary>
    private void FinishSplash()
    {
        // The title prefab is instantiated under Contents, whose TitleContentsController is then
        // told the splash has ended.
        SystemUtility.InstantiateGameObject(this.mPrefab, this.Contents.transform);
        this.Contents.GetComponent<TitleContentsController>().SetSplashEnd();
        this.mTitleUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TitleTop, null) as TitleTopUIController;

        // スプラッシュUIが指定されている場合は、Transformの順番を同じにする
        if (this.mSplashUIController != null)
        {
            // Giving TitleTop the splash's sibling index places it at the splash's position in the
            // hierarchy order.
            this.mTitleUIController.transform.SetSiblingIndex(this.mSplashUIController.transform.GetSiblingIndex());
        }
    }

    /// <summary>
    /// スプラッシュ演出画面クローズ
    /// </summary>
    private void CloseSplash()
    {
        // スプラッシュ画面を閉じる
        SingletonMonoBehaviour<UIManager>.Instance.Close(Define.UI.TypeEnum.SplashScreen, null);

        // BGMを再生する
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(1000000, null);

        // ボイスを再生する
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        // The generator was just reseeded from the current millisecond (0 to 999), which resets
        // the shared UnityEngine.Random state. Random.Range(0, 5) on ints excludes 5, so the
        // factor is 0 to 4. Multiplied by SUB_ID and added to BASE_ID, this gives ids 100000000,
        // 101000000 and so on up to 104000000.
        int _random = UnityEngine.Random.Range(RANDOM_RANGE_MIN, RANDOM_RANGE_MAX) * SUB_ID;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(BASE_ID + _random, null);
    }
}

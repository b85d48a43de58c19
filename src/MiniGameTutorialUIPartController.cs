/*
 * Shows a paged tutorial for one mini-game. Initialize keeps the tutorial master rows of that
 * mini-game type, sets up a table view whose created cell becomes the panel, and points the
 * indicator at page 0. Submit and right input advance the page index, and cancel and left input
 * step it back; each change refills that same panel through SetupPanel with the page's title,
 * text, image, button hints and, for the bug race type, an extra button display. Advancing past
 * the last page closes the tutorial UI. The bug race button controller must be registered after
 * the panel exists, since it is parented under that panel.
 */
using UnityEngine;

/// <summary>
/// ミニゲーム前チュートリアルUIマネージャー
/// </summary>
public class MiniGameTutorialUIPartController : UIPartController
{
    [SerializeField]
    private UITableViewController mUITableViewController;

    /// <summary>
    /// インジケーター
    /// </summary>
    [SerializeField]
    private IndicatorController mIndicatorController;

    /// <summary>
    /// 開くアニメーションのハッシュ
    /// </summary>
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Tutorial_01_01");

    /// <summary>
    /// キャロットジャンプのチュートリアルかどうか
    /// </summary>
    private bool mIsBugRaceTutorial = false;

    /// <summary>
    /// ミニゲームの種類
    /// </summary>
    private Define.Carnival.TypeEnum mCarnivalTypeId;

    /// <summary>
    /// チュートリアルのマスターデータ
    /// </summary>
    private System.Collections.Generic.List<MiniGameTutorialMasterModel> mTutorialList = new System.Collections.Generic.List<MiniGameTutorialMasterModel>();

    /// <summary>
    /// チュートリアルの枚数
    /// </summary>
    private int mTutorialCountMax = 0;

    /// <summary>
    /// チュートリアル番号
    /// </summary>
    private int mTutorialCount = 0;

    /// <summary>
    /// パネルのコントローラー
    /// </summary>
    private MiniGameTutorialPanelUIPartController mPanelController = null;

    /// <summary>
    /// ボタン情報表示コントローラー
    /// </summary>
    private ButtonInfoUIPartController[] mButtonInfos = null;

    /// <summary>
    /// キャロットジャンプ用ボタン表示コントローラー
    /// </summary>
    private BugRaceButtonUIPartController mBugRaceButtonUIPartController = null;

    /// <summary>
    /// チュートリアルの初期化
    /// </summary>
    public void Initialize(Define.Carnival.TypeEnum carnival_type_id)
    {
        SetOpenAnimationHash(ENTER_ANIMATION_HASH);

        // Only BugRaceGame turns on the extra button display that SetupPanel shows on pages 2, 3
        // and 5.
        mIsBugRaceTutorial = (carnival_type_id == Define.Carnival.TypeEnum.BugRaceGame) ? true : false;

        mCarnivalTypeId = carnival_type_id;

        // Clearing first stops pages from a previous Initialize from piling up. Rows whose TypeId
        // equals the enum's int value are kept in master order, and that order is the page order.
        mTutorialList.Clear();
        MiniGameTutorialMasterModel[] an_master_model = SingletonMonoBehaviour<MasterManager>.Instance.MiniGameTutorialMaster.GetAllMiniGameTutorialData();
        foreach (MiniGameTutorialMasterModel model in an_master_model)
        {
            if (model.TypeId == (int)mCarnivalTypeId)
            {
                mTutorialList.Add(model);
            }
        }

        // The page count comes from the filtered rows. SetupPanel reads
        // mTutorialList[mTutorialCount], so it relies on at least one row existing for this type.
        mTutorialCountMax = mTutorialList.Count;
        mTutorialCount = 0;

        // :==============================================================================

        mUITableViewController.Initialize();
        mUITableViewController.Setup(
            CreateCellCallback,
            UpdateCellCallback
        );

        // Every page is drawn into the single panel captured by CreateCellCallback, so the table
        // gets its data once here and is not updated per page.
        mUITableViewController.SetData(1, 0);

        // The indicator is sized to the page count and starts on page 0, matching mTutorialCount.
        mIndicatorController.Initialize(mTutorialCountMax);
        mIndicatorController.SetIndex(mTutorialCount);
    }

    /// <summary>
    /// パネル作成コールバック
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    private void CreateCellCallback(int index, GameObject obj)
    {
        // SetupPanel and SetBugRaceButtonUIControler both work on the panel captured here, so this
        // callback must have run before either of them.
        mPanelController = obj.GetComponent<MiniGameTutorialPanelUIPartController>();

        SetupPanel();
    }

    /// <summary>
    /// パネル更新コールバック
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    private void UpdateCellCallback(int index, GameObject obj)
    {
        // 更新しないのでなにもいれない
    }

    /// <summary>
    /// 左キー入力:前のチュートリアルへ
    /// </summary>
    public override void MoveLeftAction()
    {
        // Left input shares the cancel path, so it steps back a page and is clamped at page 0.
        CancelAction();
    }

    /// <summary>
    /// 右キー入力:次のチュートリアルへ
    /// </summary>
    public override void MoveRightAction()
    {
        // Right input shares the submit path, so on the last page it also closes the tutorial.
        SubmitAction();
    }

    /// <summary>
    /// 決定キー入力:次のチュートリアルへ
    /// </summary>
    public override void SubmitAction()
    {
        mTutorialCount++;

        // With 4 pages, submit on page 3 makes the count 4. That equals the maximum, so the UI
        // closes instead of drawing a page 4 that has no row.
        if (mTutorialCount == mTutorialCountMax)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Close(Define.UI.TypeEnum.MiniGameTutorial, null);
        }
        else
        {
            mIndicatorController.SetIndex(mTutorialCount);
            SetupPanel();
        }
    }

    /// <summary>
    /// キャンセルキー入力:前のチュートリアルへ
    /// </summary>
    public override void CancelAction()
    {
        // Stepping back from page 0 gives -1, which is clamped to 0, and the page is redrawn
        // unchanged. IsCancelSeOff, a flag from the base class, is set true only in that clamped
        // case.
        mTutorialCount--;

        if (mTutorialCount < 0)
        {
            mTutorialCount = 0;
            IsCancelSeOff = true;
        }
        else
        {
            IsCancelSeOff = false;
        }

        mIndicatorController.SetIndex(mTutorialCount);
        SetupPanel();
    }

    /// <summary>
    /// ボタンの説明を表示するUIコントローラーのリストを登録
    /// </summary>
    /// <param name="button_infos"></param>
    public void SetButtonInfoUIControllers(ButtonInfoUIPartController[] button_infos)
    {
        // These controllers are shared across pages, and SetupPanel reparents and fills them on
        // each redraw. When this stays null, the button hints are skipped.
        mButtonInfos = button_infos;
    }

    /// <summary>
    /// キャロットジャンプ用ボタン表示UIコントローラーを登録
    /// </summary>
    /// <param name="controller"></param>
    public void SetBugRaceButtonUIControler(BugRaceButtonUIPartController controller)
    {
        mBugRaceButtonUIPartController = controller;
        // Parenting needs mPanelController, so this call must come after CreateCellCallback. The
        // false argument keeps local position, rotation and scale instead of world ones. The
        // controller starts hidden, and SetupPanel shows it only on its own pages.
        mBugRaceButtonUIPartController.transform.SetParent(mPanelController.BugRaceButtonRoot, false);
        SystemUtility.Deactivate(mBugRaceButtonUIPartController);
    }

    /// <summary>
    /// パネルの再構築
    /// </summary>
    private void SetupPanel()
    {
        // :========================================================================
        //　文言と画像の設定を行うよ
        {
            MiniGameTutorialPanelUIPartController controller = mPanelController;
            // The current page's master row supplies the text ids for title and info and the image
            // id for the picture.
            MiniGameTutorialMasterModel master = mTutorialList[mTutorialCount];

            string title_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(master.NameId);
            controller.SetTitleText(title_text);

            string info_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(master.InfoId);
            controller.SetInfoText(info_text);

            // The image path is built from the row's ImageId and is always loaded with the
            // Japanese language setting.
            Texture texture = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Texture>(
                                  Define.MiniGameCommon.GetTutorialImageResourcePath(master.ImageId),
                                  Define.System.Extension.TEXTURE,
                                  Define.System.Language.JAPAN
                              );
            controller.SetImange(texture);
        }

        string[] button_infos = null;
        int[] button_ids = null;

        // :========================================================================
        if (mButtonInfos != null)
        {
            // :========================================================================
            // 場所ごとにボタンの説明を表示する文言と、ボタンIDを設定を行うよ
            if (mTutorialCount == 0)
            {
                // 次へ: 決定
                button_infos = new string[] {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048)
                };
                // Page 0 has no previous page, so it shows only one hint, bound to submit.
                button_ids = new int[] { Define.Input.Button.SUBMIT };
            }
            else if (mTutorialCount == mTutorialCountMax - 1)
            {
                // 前へ: キャンセル
                // 次へ: 決定
                button_infos = new string[] {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047),
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
                };
                // The last page uses a different submit text id from the middle pages. With a
                // single page in total, page 0 still takes the first branch because that branch is
                // tested first.
                button_ids = new int[] { Define.Input.Button.CANCEL, Define.Input.Button.SUBMIT };
            }
            else
            {
                // 前へ: キャンセル
                // 次へ: 決定
                button_infos = new string[] {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047),
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048)
                };
                button_ids = new int[] { Define.Input.Button.CANCEL, Define.Input.Button.SUBMIT };
            }

            // Hints are matched by position. With three controllers and two hints, controllers 0
            // and 1 get text and a button id and are shown, and controller 2 is hidden. All of
            // them are moved under the panel's ButtonInfoRoot on each redraw.
            for (int i = 0; i < mButtonInfos.Length; i++)
            {
                mButtonInfos[i].transform.SetParent(mPanelController.ButtonInfoRoot, false);

                if (i < button_infos.Length)
                {
                    mButtonInfos[i].SetInfo(button_infos[i], button_ids[i]);
                    SystemUtility.Activate(mButtonInfos[i]);
                }
                else
                {
                    SystemUtility.Deactivate(mButtonInfos[i]);
                }
            }
        }

        // :========================================================================
        // キャロットジャンプの場合、ボタンのコントローラーをセットします。
        if (mIsBugRaceTutorial)
        {
            // The cases are page indexes, not master ids. Pages 2, 3 and 5 show the big button
            // layout, page 3 with commands 0 and 1 hidden and page 5 with all commands hidden.
            // Every other page hides the controller, which must have been registered through
            // SetBugRaceButtonUIControler.
            switch (mTutorialCount)
            {
                // ジャンプ開始
                case 2:
                    mBugRaceButtonUIPartController.ButtonSetup((int)BugRaceButtonUIPartController.ButtonKind.BIG);
                    SystemUtility.Activate(mBugRaceButtonUIPartController);
                    mBugRaceButtonUIPartController.SetEmptyAnimation();
                    break;
                // ジャンプ中
                case 3:
                    mBugRaceButtonUIPartController.ButtonSetup((int)BugRaceButtonUIPartController.ButtonKind.BIG);
                    mBugRaceButtonUIPartController.HideCommand(0);
                    mBugRaceButtonUIPartController.HideCommand(1);
                    SystemUtility.Activate(mBugRaceButtonUIPartController);
                    mBugRaceButtonUIPartController.SetEmptyAnimation();
                    break;
                // クリア
                case 5:
                    mBugRaceButtonUIPartController.ButtonSetup((int)BugRaceButtonUIPartController.ButtonKind.BIG);
                    mBugRaceButtonUIPartController.AllHideCommand();
                    SystemUtility.Activate(mBugRaceButtonUIPartController);
                    mBugRaceButtonUIPartController.SetEmptyAnimation();
                    break;
                default:
                    SystemUtility.Deactivate(mBugRaceButtonUIPartController);
                    break;
            }
        }
    }
}

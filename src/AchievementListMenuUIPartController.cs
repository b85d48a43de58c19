/*
 * Menu page that lists every achievement from the achievement master in a scrolling table view.
 * The table reuses panel objects: CreatePanelCallback initializes a new panel and
 * UpdatePanelCallback rebinds one to another index. Both callbacks keep a reference in
 * mListPanelUIPartController so the window callbacks can reach the panels. While the window opens,
 * cleared stamps are hidden. When opening completes, their animation starts, and entering the page
 * redraws each panel from its stored model. Up and down input scroll the table by one index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニュー画面の実績リスト
/// </summary>
public class AchievementListMenuUIPartController : MenuContentUIPartController
{
    /*** Field ***/
    
    /// <summary> テーブル </summary>
    [SerializeField] 
	private UITableViewController mUITableViewController;
    
    /// <summary> 現在のインデックス </summary>
    private int mCurrentIndex;
    
    /// <summary> 現在のパネルコントローラー </summary>
	private AchievementListPanelUIPartController mCurrentPanelController;
    
    /// <summary> リストパネルUIパーツコントローラー </summary>
	private List<AchievementListPanelUIPartController> mListPanelUIPartController = new List<AchievementListPanelUIPartController>();

    /*** Method ***/
    
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        // The guard keeps a second call from setting up the table again.
        if (IsInitialized)
        {
            return;
        }

        mCurrentIndex = 0;

        AchievementMasterModel[] models = SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementDatas();

        mUITableViewController.Initialize();
        mUITableViewController.Setup(CreatePanelCallback, UpdatePanelCallback);
        // The row count comes from the master data, and the table starts at index 0.
        mUITableViewController.SetData(models.Length, mCurrentIndex);
        // Scrolling plays the up-cursor SE through the table itself, so the base class up-cursor
        // SE is muted to avoid a second sound.
        mUITableViewController.ScrollSE = (int)mCursorUpSE;
        mIsCursorUpSeOff = true;
        
        base.Initialize();
    }
    
    /// <summary>
    /// コンテンツに入った時の処理
    /// </summary>
    public override void EntryContents()
    {
        // 入るたびに更新
		for (int i=0; i<mListPanelUIPartController.Count; i++)
		{
			// Passing -1 keeps each panel's current model and only redraws it, so clear state
			// changed since the last visit shows up.
			mListPanelUIPartController[i].SetUp(-1);
		}
    }
    
    /// <summary>
    /// コンテンツを抜けた時の処理
    /// </summary>
    public override void ExitContents()
    {
		for (int i=0; i<mListPanelUIPartController.Count; i++)
		{
			// Each panel marks the stamp animation of cleared achievements as played when the page
			// is left.
			mListPanelUIPartController[i].ExitContents();
		}
    }

    /// <summary>
    /// 上移動アクション
    /// </summary>
    public override void MoveUpAction()
    {
        ScrollBack();
    }

    /// <summary>
    /// 下移動アクション
    /// </summary>
    public override void MoveDownAction()
    {
        ScrollFront();
    }

    /// <summary>
    /// ウインドウオープン中コールバック
    /// </summary>
    public override void OpeningCallback()
    {
		// ウインドウが開く前を隠す
		for (int i=0; i<mListPanelUIPartController.Count; i++)
		{
            // Only cleared stamps still due their animation are hidden, so they are not seen
            // before the window finishes opening.
            mListPanelUIPartController[i].HideStamp();
		}
    }
	
    /// <summary>
    /// ウインドウオープン完了時のコールバック
    /// </summary>
    public override void OpenedCallback()
    {
		// ウインドウが開き終わってから検知されるように
		for (int i=0; i<mListPanelUIPartController.Count; i++)
		{
            // Stamps appear only after opening completes, so the stamp animation is not lost
            // behind the window animation.
            mListPanelUIPartController[i].StartAnimation();
		}
    }

    /// <summary>
    /// リストパネル生成コールバック
    /// </summary>
    private void CreatePanelCallback(int index, GameObject obj)
    {
        AchievementListPanelUIPartController panelController = obj.GetComponent<AchievementListPanelUIPartController>();
        if (panelController != null)
        {
            // A new panel gets its id reset before SetUp binds it to the index the table asked
            // for.
            panelController.Initialize();
            panelController.SetUp(index);
            mListPanelUIPartController.Add(panelController);
        }
    }
    
    /// <summary>
    /// リストパネル更新時コールバック
    /// </summary>
    private void UpdatePanelCallback(int index, GameObject obj)
    {
        AchievementListPanelUIPartController panelController = obj.GetComponent<AchievementListPanelUIPartController>();
        if (panelController != null)
        {
            panelController.SetUp(index);
            mListPanelUIPartController.Add(panelController);
        }
    }

    /// <summary>
    /// 前へスクロール
    /// </summary>
    private void ScrollBack()
    {
        // 移動途中であれば処理しない
        if (mUITableViewController.IsMoving())
        {
            return;
        }

        // The index is moved before the call and passed by ref, so the table view can change it.
        mCurrentIndex--;

        mUITableViewController.ScrollBack(ref mCurrentIndex, true);
    }
    
    /// <summary>
    /// 後ろへスクロール
    /// </summary>
    private void ScrollFront()
    {
        // 移動途中であれば処理しない
        if (mUITableViewController.IsMoving())
        {
            return;
        }

        mCurrentIndex++;

        mUITableViewController.ScrollFront(ref mCurrentIndex, false);
    }
}

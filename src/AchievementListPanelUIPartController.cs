/*
 * One row of the achievement list, shown either as a header for a parent achievement or as a sub
 * item for a child. SetUp picks the layout by ParentId, reads texts from the master data and the
 * user's progress, and draws the clear state. The stored model lets later calls with -1 redraw
 * without a new lookup. The list calls HideStamp, StartAnimation and ExitContents around window
 * opening and leaving, and these mark the model's stamp animation as played through
 * SetPlayStampAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 実績リストのパネルUIパーツコントローラー
/// </summary>
public class AchievementListPanelUIPartController : MonoBehaviour
{
	/*** Field ***/
	
	[SerializeField]
	private GameObject mHeader; 
	
	[SerializeField]
	private Text mHeaderTitle;
	
	[SerializeField]
	private GameObject mHeaderCrownIcon;

	[SerializeField]
    private Text mHeaderNumText;
	
	[SerializeField]
	private Text mHeaderRewardText;
	
	[SerializeField]
	private GameObject mSubItem;
	
	[SerializeField]
	private Text mSubItemName;

	[SerializeField]
    private Image mSubItemStamp;
	
    [SerializeField]
    private Animator mStampAnimator;
	
	[SerializeField]
	private Image mSubItemBase;
	
	private AchievementModel mCurrentModel;

	private int mCurrentId;

	/*** Method ***/
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		mCurrentId = 0;
	}
	
	/// <summary>
	/// 設定
	/// </summary>
	public void SetUp(int id)
	{
		// -1 means redraw with the stored model; any other id selects the user's achievement at
		// that index.
		if (id != -1)
		{
		    mCurrentId = id;
			mCurrentModel = SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels[mCurrentId];
		}
	    	    
		// This return covers a -1 call made before any id has been set.
		if (mCurrentModel == null)
		{
			return;
		}
		
		// A ParentId of -1 marks a top-level achievement, which is drawn as a header.
		if (mCurrentModel.ParentId == -1)
		{
			SystemUtility.Activate(mHeader);
			SystemUtility.Deactivate(mSubItem);

			mHeaderTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mCurrentModel.NameId);
            
			// クリア条件は子要素の数からのため、ユーザーから取得(実績マスターだと配列で特殊)
			int clear_value = SingletonMonoBehaviour<UserManager>.Instance.User.GetClearSubItem(mCurrentModel.Id);
			int all_value = SingletonMonoBehaviour<UserManager>.Instance.User.GetSubItemModels(mCurrentModel.Id).Length;
			// E.g. 3 of 5 children cleared shows 3/5; the crown shows only when the counts are
			// equal, which also holds for 0/0.
			mHeaderNumText.text = clear_value + "/" + all_value;
			if (clear_value == all_value)
			{
				SystemUtility.Activate(mHeaderCrownIcon);
			}
			else
			{
				SystemUtility.Deactivate(mHeaderCrownIcon);
			}
            
			ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(mCurrentModel.RewardItemId);
			string rewardName = string.Empty;
			// With no reward item the name stays empty, so only the label text is shown.
			if (item != null)
			{
            	rewardName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId);
			}
			mHeaderRewardText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0111) + rewardName;
		}
		else
		{
			SystemUtility.Deactivate(mHeader);
			SystemUtility.Activate(mSubItem);
			// For the id from GetNpcAchievementId(107), the name is a format string: until the
			// event Define.Event.VENA_DEBUT_EVENT_ID is finished its placeholder gets a common
			// text, and after that it gets the name of GetNpc(107).
			if (mCurrentModel.Id == Define.Achievement.GetNpcAchievementId(107))
			{
				if (!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.VENA_DEBUT_EVENT_ID))
				{
					mSubItemName.text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mCurrentModel.NameId), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032));
				}
				else
				{
					mSubItemName.text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mCurrentModel.NameId), SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(107).Name);
				}
			}
			else
			{
				mSubItemName.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mCurrentModel.NameId);
			}

			
			// クリアしていなかったら暗い
			if (mCurrentModel.IsClear)
            {
				// Cleared rows get the clear color and a visible stamp, and a stamp animation
				// still due is marked as played here as well.
				mSubItemBase.color = Define.UI.AchievementList.CLEAR_SUB_ITEM_COLOR;
			    SystemUtility.Deactivate(mSubItemStamp);
				
				// スタンプを捺す演出
				if (mCurrentModel.CanStampAnimation)
				{
					SystemUtility.Activate(mSubItemStamp);
					mCurrentModel.SetPlayStampAnimation();
				}
				else
				{
					// 無い場合はクリアだけ捺しておく
					SystemUtility.Activate(mSubItemStamp);
				}
			}
			else
			{
				// Rows not yet cleared get the dark color and no stamp.
				mSubItemBase.color = Define.UI.AchievementList.NOT_CLEAR_SUB_ITEM_COLOR;
				SystemUtility.Deactivate(mSubItemStamp);
			}
		}
	}

	/// <summary>
	/// コンテンツを抜けた時の処理
	/// </summary>
	public void ExitContents()
	{
		// Leaving the page marks the stamp animation of every cleared row as played.
		if (mCurrentModel.IsClear)
		{
			mCurrentModel.SetPlayStampAnimation();
		}
    }
	
	/// <summary>
	/// 実績開く前に隠しておく
	/// </summary>
	public void HideStamp()
	{
		// Only cleared rows whose animation is still due are hidden; other rows keep their stamp
		// state.
		if (mCurrentModel.CanStampAnimation && mCurrentModel.IsClear)
		{
			SystemUtility.Deactivate(mSubItemStamp);
		}
	}
	
	/// <summary>
	/// 実績開いた後アニメーション開始
	/// </summary>
	public void StartAnimation()
	{
		// Cleared rows show the stamp in both branches, and only a row still due its animation is
		// also marked as played; rows not cleared are left as they are.
		if (mCurrentModel.CanStampAnimation && mCurrentModel.IsClear)
		{
			SystemUtility.Activate(mSubItemStamp);
			mCurrentModel.SetPlayStampAnimation();
		}
		else if (!mCurrentModel.CanStampAnimation && mCurrentModel.IsClear)
		{
			SystemUtility.Activate(mSubItemStamp);
		}
	}
	
    /// <summary>
    /// アニメーション
    /// </summary>
    private IEnumerator StampAnimation()
    {
		yield return null;
        mCurrentModel.SetPlayStampAnimation();
    }
}

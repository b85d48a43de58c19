/*
 * Manages a column of time-result panels. Initialize hides panels at or beyond panel_count and
 * sets the title. Setup then fills the first name.Length panels, with the panel index as
 * zero-based rank and current_rank marked as the player's row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultTypeAUIPartController : UIPartController
{
    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField]
    ResultTypeAPanelUIPartController[] mPanelControllers;

    [SerializeField]
    Text mTitleText;

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    // 初期化処理.
    public void Initialize(int panel_count)
    {
        for (int i = 0; i < mPanelControllers.Length; ++i)
        {
            if (i >= panel_count)
            {
                // Only hides panels; panels below the count are not reactivated here.
                SystemUtility.Deactivate(mPanelControllers[i]);
            }
        }

        mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0015);
    }

    // セットアップ処理.
    public void Setup(string[] name, float[] time_second, int current_rank)
    {
        for (int i = 0; i < name.Length; ++i)
        {
            // time_second must be at least as long as name, and name no longer than
            // mPanelControllers.
            mPanelControllers[i].Initialize(i, i == current_rank, name[i], time_second[i]);
        }
    }

    public Transform GetNewRecordTransform(int rank)
    {
        // rank is used directly as a panel index, from 0 for first place.
        return mPanelControllers[rank].NewRecordParent;
    }
}

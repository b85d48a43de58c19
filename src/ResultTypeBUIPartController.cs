/*
 * Shows a score ranking made of panels. Slots 0 up to RANKING_LENGTH - 1 hold the ranked records,
 * and slot 3 holds an extra record given separately. Initialize picks the first panel's marker
 * parent and sets the headings; Setup then fills or hides each slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultTypeBUIPartController : UIPartController
{
    //---------------------------------------------
    // Defines.
    //---------------------------------------------
    // 除外ランク.
    private static readonly int OTHER_RANK_PANEL = 3;

    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField]
    ResultTypeBPanelUIPartController[] mPanelControllers;

    [SerializeField]
    Image mImage;

    [SerializeField]
    Text mTitle;

    [SerializeField]
    Text m1stText;

    [SerializeField]
    Text m2ndText;

    [SerializeField]
    Text m3rdText;
    //---------------------------------------------
    // Variables.
    //---------------------------------------------
    Transform mNewRecordTransform;
    /// <summary>
    /// Set to the first panel's NewRecordParent in Initialize and null before it.
    /// </summary>
    public Transform NewRecordTransform { get { return mNewRecordTransform; } }

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    // 初期化処理.
    public void Initialize()
    {
        // 1個目登録.
        mNewRecordTransform = mPanelControllers[0].NewRecordParent;

        // テキスト.
        mTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0009);
        m1stText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0010);
        m2ndText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0011);
        m3rdText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0012);
    }

    // セットアップ処理.
    public void Setup(int[] records, int[] years, int current_rank, int other_records = -1, int other_year = -1)
    {
        // pos0-2 ランキングパネル
        for (int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i)
        {
            // パネルデータが無い場合はスキップ.
            if (mPanelControllers[i] == null)
            {
                // Empty slots in the inspector array are skipped.
                continue;
            }

            // 点数が0以下の場合.
            if (records[i] <= 0 && years[i] <= 0)
            {
                // 無効化.
                SystemUtility.Deactivate(mPanelControllers[i]);
            }
            else if (i == current_rank)
            {
                // current_rankに与えられているランクのプレイヤーリザルト
                mPanelControllers[i].Initialize(true, years[i], records[i]);
            }
            else
            {
                // Reached when a slot has data and is not current_rank. A slot is hidden only when
                // its record and year are both 0 or less, so record 0 with year 2 still reaches
                // here.
                mPanelControllers[i].Initialize(false, years[i], records[i]);
            }
        }

        // pos3 other_records, other_year != -1 をロードする。
        if (other_records != -1 && other_year != -1)
        {
            // The extra slot is always styled as the current result; both values must differ from
            // -1, or the slot is hidden.
            mPanelControllers[OTHER_RANK_PANEL].Initialize(true, other_year, other_records);
        }
        else
        {
            // The hiding also covers mImage along with the extra panel.
            SystemUtility.Deactivate(mImage);
            SystemUtility.Deactivate(mPanelControllers[OTHER_RANK_PANEL]);
        }
    }
}

/*
 * Fills one row of a ranked time result: a rank label, a name, and a time shown as
 * minutes'seconds"hundredths. The player's own row gets an orange base and outlines and starts its
 * animator; other rows are black. NewRecordParent exposes where a new-record marker can be
 * attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultTypeAPanelUIPartController : MonoBehaviour
{
    //---------------------------------------------
    // Defines.
    //---------------------------------------------
    private static readonly int ANIMATION_HASH = Animator.StringToHash("UI_Menu_Close_A_02_01");

    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField] private Image mBaseImage;
    [SerializeField] private Text mRankText;
    [SerializeField] private Text mNameText;
    [SerializeField] private Text mTimeText;
    [SerializeField] private Transform mNewRecordParent;
    [SerializeField] private Animator mAnimator;
    [SerializeField] private UICustomOutline[] mCustomOutlines;
    //---------------------------------------------
    // Variables.
    //---------------------------------------------
    public Transform NewRecordParent { get { return mNewRecordParent; } }

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    public void Initialize(int rank, bool is_player_result, string name, float time_second)
    {
        // ランク.
        mRankText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0010 + rank);
        // 名前.
        mNameText.text = name;
        // 4位のパネル.
        if (rank == 3)
        {
            // Rank is zero-based, so 0 uses ID_1405_0010. Rank 3 replaces the label computed above
            // with ID_1405_0014.
            mRankText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0014);
        }

        // 時間.
        if (time_second > -1.0f)
        {
            // For example, 125.5 seconds gives min 2, sec 5 and msec 50, shown as 02'05"50.
            int min = (int)time_second / 60;
            int sec = (int)time_second % 60;
            int msec = (int)(time_second * 100) % 100;
            mTimeText.text = string.Format("{0:00}'{1:00}\"{2:00}", min, sec, msec);
        }
        else
        {
            // Any time of -1.0 or less shows this placeholder instead of a number.
            mTimeText.text = "--'--\"--";
        }

        // プレイヤー記録.
        if (is_player_result)
        {
            mBaseImage.color = Define.UI.MiniGameResult.RESULT_BASE_ORANGE;
            for (int i = 0; i < mCustomOutlines.Length; ++i)
            {
                mCustomOutlines[i].effectColor = Define.UI.MiniGameResult.RESULT_RANK_ORANGE;
            }

            // The animator's object is activated before Play, since an Animator on an inactive
            // object does not play; other rows leave that object as it is.
            SystemUtility.Activate(mAnimator.gameObject);
            mAnimator.Play(ANIMATION_HASH);
        }
        else
        {
            mBaseImage.color = Define.UI.MiniGameResult.RESULT_BASE_BLACK;
            for (int i = 0; i < mCustomOutlines.Length; ++i)
            {
                mCustomOutlines[i].effectColor = Define.UI.MiniGameResult.RESULT_RANK_BLACK;
            }
        }
    }
}

/*
 * Fills one row of a score ranking: a year label, a season name and the score. The current result
 * gets an orange base and outlines, and its sprite frame is activated and animated; other rows are
 * black.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultTypeBPanelUIPartController : MonoBehaviour
{
    //---------------------------------------------
    // Defines.
    //---------------------------------------------
    // アニメーション
    private static readonly int ANIMATION_HASH = Animator.StringToHash("UI_Menu_Close_B_02_01");

    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField] private Image mBaseImage;
    [SerializeField] private Text mYearText;
    [SerializeField] private Text mScoreText;
    [SerializeField] private Transform mNewRecordParent;
    [SerializeField] private GameObject mSpriteFrame;
    [SerializeField] private UICustomOutline[] mCustomOutlines;
    //---------------------------------------------
    // Variables.
    //---------------------------------------------
    public Transform NewRecordParent { get { return mNewRecordParent; } }

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    public void Initialize(bool is_current_result, int year, int score)
    {
        // The year is formatted into the text-master string, and then the season text is appended.
        // The season comes from the user's OriginalSeason rather than a parameter, so every panel
        // shows the same season whatever year it is given.
        mYearText.text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0000), year) + TextUtility.SeasonToText(SingletonMonoBehaviour<UserManager>.Instance.User.Time.OriginalSeason);
        mScoreText.text = score.ToString();

        if (is_current_result)
        {            
            mBaseImage.color = Define.UI.MiniGameResult.RESULT_BASE_ORANGE;
            for (int i = 0; i < mCustomOutlines.Length; ++i)
            {
                mCustomOutlines[i].effectColor = Define.UI.MiniGameResult.RESULT_RANK_ORANGE;
            }

            // The frame is activated before its Animator plays, since an Animator on an inactive
            // object does not play.
            SystemUtility.Activate(mSpriteFrame);
            mSpriteFrame.GetComponent<Animator>().Play(ANIMATION_HASH);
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

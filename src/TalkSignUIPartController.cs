/*
 * Plays talk-window sign animations by state name, built from a format string and mNumber written
 * as two digits (3 becomes "03"). Enter plays only when mIsEnterAnimation is set, and ToLeft and
 * ToRight play only when mIsSwitchPosition is set; otherwise these calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会話窓サインUIのUIパーツクラス
/// </summary>
public class TalkSignUIPartController : UIPartController
{
    // 定数
    private const string ENTER_ANIMATION_NAME_FORMAT = "UI_TalkSign_{0}_01_01"; // 登場アニメの名前フォーマット
    private const string LEFT_ANIMATION_NAME_FORMAT = "UI_TalkSign_{0}_01_01"; // 左アニメの名前フォーマット
    private const string RIGHT_ANIMATION_NAME_FORMAT = "UI_TalkSign_{0}_01_02";// 右アニメの名前フォーマット

    // シリアライズ変数
    [SerializeField]
    private int mNumber;
    [SerializeField]
    private bool mIsEnterAnimation;
    [SerializeField]
    private bool mIsSwitchPosition;
    [SerializeField]
    private Animator mAnimator;

    /// <summary>
    /// 会話窓サイン登場アニメ再生
    /// </summary>
    public void Enter()
    {
        if (mIsEnterAnimation)
        {
            mAnimator.Play(string.Format(ENTER_ANIMATION_NAME_FORMAT, mNumber.ToString("D2")));
        }
    }

    /// <summary>
    /// 左アニメ再生
    /// </summary>
    public void ToLeft()
    {
        if (mIsSwitchPosition)
        {
            mAnimator.Play(string.Format(ENTER_ANIMATION_NAME_FORMAT, mNumber.ToString("D2")));
        }
    }

    /// <summary>
    /// 右アニメ再生
    /// </summary>
    public void ToRight()
    {
        if (mIsSwitchPosition)
        {
            mAnimator.Play(string.Format(RIGHT_ANIMATION_NAME_FORMAT, mNumber.ToString("D2")));
        }
    }
}

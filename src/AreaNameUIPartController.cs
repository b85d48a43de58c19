/*
 * Shows the area name banner. The text is set from the current map or from a map text ID, and then
 * the entry animation plays. While mIsOpen is true, Update counts seconds and plays the exit
 * animation once mOpenTime is reached. Every entry and exit method reads or writes mIsOpen and
 * mOpenTimeCount. Initialize must run before UpdateText, because the StringBuilder is only created
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// エリア名に関するクラス
/// </summary>
public class AreaNameUIPartController : UIPartController {

    private const string ENTRY_ANIMATION_NAME = "UI_AreaName_01_01";
    /// <summary>
    /// The hashes are used by Play and CrossFade, and the names are kept for the IsName checks on
    /// the current state.
    /// </summary>
    private static readonly int ENTRY_ANIMATION_HASH = Animator.StringToHash( ENTRY_ANIMATION_NAME);
    private const string EXIT_ANIMATION_NAME = "UI_AreaName_01_02";
    private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash( EXIT_ANIMATION_NAME);

    [SerializeField]
    [Tooltip( "アニメーション再生開始からの表示時間(秒)")]
    private float mOpenTime = 5f;
    [SerializeField]
    private Text mText = null;
    [SerializeField]
    private Animator mAnimator = null;

    /// <summary>
    /// Only the exit methods set this back to zero, so an entry alone does not restart the count.
    /// </summary>
    private float mOpenTimeCount;
    private bool mIsOpen;
    private StringBuilder mStringBuilder = null;

    public void Initialize()
    {
        mStringBuilder = new StringBuilder();
        mStringBuilder.Length = 0;
    }

    /// <summary>
    /// エリア名の文字列を現在のユーザーがいるマップの文字列に変更
    /// </summary>
    public void UpdateText()
    {
		//表示するマップの名前を取り出す
		string mapName = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Name;
        mStringBuilder.Length = 0;
        // The map name is the format string, so a "{0}" in it is replaced by the arrival floor:
        // "Floor {0}" with floor 3 becomes "Floor 3".
        mStringBuilder.AppendFormat(mapName, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.ArrivalMineFloor);

        if (mText != null)
        {
            mText.text = mStringBuilder.ToString();
        }
        AnimationEntry();
    }

    /// <summary>
    /// エリア名の文字列を変更する
    /// </summary>
    public void ShowText(int map_text_id, bool is_open_forever = false)
    {
		//表示するマップの名前を取り出す
		string mapName = TextUtility.GetMapName(map_text_id);
        if(string.IsNullOrEmpty(mapName))
        {
            return;
        }

        if (mText != null)
        {
            mText.text = mapName;
        }
        CrossFadeAnimationEntry();

        // This is set after the cross-fade so that CrossFadeAnimationEntry sees the previous
        // state. With is_open_forever set, the timer stays off and the banner stays up until an
        // exit method is called.
        mIsOpen = !is_open_forever;
    }

    /// <summary>
    /// UI_AreaName_01_01のアニメーションを再生する
    /// </summary>
    public void AnimationEntry()
    {
        if (isActiveAndEnabled)
        {
            mAnimator.Play(ENTRY_ANIMATION_HASH, 0, 0);
        }
        mIsOpen = true;
    }

    /// <summary>
    /// UI_AreaName_01_02のアニメーションを再生する
    /// </summary>
    public void AnimationExit()
    {
        mAnimator.Play(EXIT_ANIMATION_HASH, 0, 0);
        mIsOpen = false;
        mOpenTimeCount = 0;
    }

    /// <summary>
    /// UI_AreaName_01_01のアニメーションへクロスフェードで遷移する
    /// </summary>
    public void CrossFadeAnimationEntry()
    {
        //表示したままでUI_AreaName_01_01を再生中の場合は遷移させない
        if(!mIsOpen && mAnimator.GetCurrentAnimatorStateInfo(0).IsName(ENTRY_ANIMATION_NAME))
        {
            return;
        }

        AnimatorStateInfo animatorStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
        // The value goes to CrossFadeInFixedTime as a fixed time offset in seconds. It is 0 while
        // open or once the current state is past 0.8, and 0.9 otherwise. For example, closed with
        // the exit state at 0.5, entry starts 0.9 s in.
        float normalizedTime = (mIsOpen || animatorStateInfo.normalizedTime > 0.8f) ? 0f : 0.9f;

        mAnimator.CrossFadeInFixedTime(ENTRY_ANIMATION_HASH, 0, 0, normalizedTime, 0);
    }

    /// <summary>
    ///  UI_AreaName_01_01のアニメーションをUI_AreaName_01_02へクロスフェード遷移する
    /// </summary>
    public void CrossFadeAnimationExit()
    {
        //アニメーション再生中の場合は後続の遷移をさせない
        if(mAnimator.GetCurrentAnimatorStateInfo(0).IsName(EXIT_ANIMATION_NAME))
        {
            return;
        }

        mIsOpen = false;
        mOpenTimeCount = 0;
        mAnimator.CrossFadeInFixedTime(EXIT_ANIMATION_HASH, 0, 0, 0, 0);

    }

    /// <summary>
    /// 現在のUI_AreaName_01_01のアニメーションを強制終了させて、
    /// 指定したUI_AreaName_01_02のアニメーションを再生しているかのように見せる
    /// </summary>
    public void AnimationForcedTermination()
    {
        // Normalized time 1 jumps straight to the last frame of the exit state.
        mAnimator.Play(EXIT_ANIMATION_HASH, 0, 1);
        mIsOpen = false;
        mOpenTimeCount = 0;
    }

    private void Update()
    {
        if(mIsOpen)
        {
            mOpenTimeCount += Time.deltaTime;
            if(mOpenTimeCount >= mOpenTime)
            {
                AnimationExit();
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 次の季節に進む演出を管理するコントローラです。
/// </summary>
public class NextSeasonUIPartController : UIPartController
{
    /// <summary>
    /// ステート
    /// </summary>
    private enum State
    {
        /// <summary>
        /// フェードイン
        /// </summary>
        FadeIn,

        /// <summary>
        /// フェードアウト
        /// </summary>
        FadeOut,

        /// <summary>
        /// NONE
        /// </summary>
        None = -1,
    }

    [SerializeField]
    private GameObject[] mSeasonObjects;
    [SerializeField]
    private GameObject mSpriteObject;
    [SerializeField]
    private Text[] mLoadingTexts;

    /// <summary>
    /// 入場アニメーションのハッシュ
    /// </summary>
    private static readonly int OPEN_ANIMATION_HASH = Animator.StringToHash("UI_NextSeason_01_02");
    /// <summary>
    /// 退場アニメーションのハッシュ
    /// </summary>
    private static readonly int CLOSE_ANIMATION_HASH = Animator.StringToHash("UI_NextSeason_01_01");

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator mAnimator;

    // :=============================================================

    /// <summary>
    /// 開き終わったらコールバック
    /// </summary>
    private System.Action mOpenedCallback;

    /// <summary>
    /// 終了コールバック
    /// </summary>
    private System.Action mEndedCallback;

    /// <summary>
    /// ステート
    /// </summary>
    private State mState;

    /// <summary>
    /// 開く
    /// </summary>
    /// <param name="opened_callback">開き終わった時のコールバック</param>
    public void SetOpen(System.Action opened_callback = null)
    {
        // Only the object for the current season, and the shared sprite with it, shows on day 1;
        // the four slots are indexed by the season enum value.
        SystemUtility.Deactivate(mSpriteObject);
        for (int i = 0; i < 4; i++)
        {
            if ( i == ( int )SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Day == 1)
            {
                SystemUtility.Activate(mSeasonObjects[i]);
                SystemUtility.Activate(mSpriteObject);
                mLoadingTexts[i].text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1001_0051);
            }
            else
            {
                SystemUtility.Deactivate(mSeasonObjects[i]);
            }
        }

        // The screen only appears on the first day of a season; on other days the callback runs at
        // once.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Day == 1)
        {
            mOpenedCallback = opened_callback;
            Show();

            if (mAnimator != null)
            {
                mAnimator.Play(OPEN_ANIMATION_HASH);
            }
        }
        else
        {
            if (opened_callback != null)
            {
                opened_callback();
            }
        }

        // The state is set even when nothing is shown, so Update keeps polling the animator.
        mState = State.FadeIn;
    }

    /// <summary>
    /// 閉じます。
    /// </summary>
    /// <param name="closed_callback"></param>
    public void SetClose(System.Action closed_callback)
    {
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Day == 1)
        {
            mEndedCallback = closed_callback;

            if (mAnimator != null)
            {
                mAnimator.Play(CLOSE_ANIMATION_HASH);
            }
        }
        else
        {
            if (closed_callback != null)
            {
                closed_callback();
            }
        }

        mState = State.FadeOut;
    }

    /// <summary>
    /// 起床時にコール。
    /// シーンセットの段階で画面を覆いたいので最初からActiveになっているので
    /// ここで明示的に非表示にしなきゃいけないお。
    /// </summary>
    private void Awake()
    {
        // The object starts active so it can cover the scene while loading, so it has to be hidden
        // here.
        Hide();
    }

    // :============================================================

    void Update()
    {
        if (mState == State.None)
        {
            return;
        }

        AnimatorStateInfo animation = mAnimator.GetCurrentAnimatorStateInfo(0);

        // The state resets once an animation has finished, whether or not a callback was supplied.
        if (animation.normalizedTime >= 1f && animation.shortNameHash == OPEN_ANIMATION_HASH)
        {
            if (mOpenedCallback != null)
            {
                mOpenedCallback();
            }
            mState = State.None;
        }

        if (animation.normalizedTime >= 1f && animation.shortNameHash == CLOSE_ANIMATION_HASH)
        {
            if (mEndedCallback != null)
            {
                mEndedCallback();
            }
            Hide();
            mState = State.None;
        }
    }
}

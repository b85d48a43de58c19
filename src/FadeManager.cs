/*
 * Fades a full-screen Image to black or white by driving its alpha each frame through
 * FadeCalculator, and shows instantiated loading, transition and next-season screens under the
 * same root. Begin activates mRoot; the root is hidden again after a fade-in ends or after a
 * screen closes, when allowed. Each Create method must run before FadeOutUI uses that screen type.
 * The state starts as FadeIn, so a FadeIn or WhiteIn call only runs its callback until a FadeOut
 * or WhiteOut has happened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 어두워지고 밝아지기를 수행하는 매니저
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>, IDontDestroy
{
    public static readonly string LOADING_PREFAB_PATH           = "Prefabs/UI/Farm/UI_Loading";
    public static readonly string TRANSITION_PREFAB_PATH        = "Prefabs/UI/Farm/UI_Transition";
    public static readonly string LOADING_NEXT_SEASON_PREFAB_PATH = "Prefabs/UI/Farm/UI_NextSeason";

    private enum State
    {
        FadeOut,
        FadeIn,
    }

    public enum UI
    {
        Loading,
        Transition,
        NextSeason,
    }

    [SerializeField]
    private GameObject mRoot;

    [SerializeField]
    private Image mImage;

    private TransitionUIPartController mTransitionUIPartController;
    private LoadingWindowUIPartController mLoadingWindowUIPartController;
    private NextSeasonUIPartController mNextSeasonUIPartController;

    private Action mEndedCallback;

    /// <summary>
    /// Starts as FadeIn, meaning the screen counts as open.
    /// </summary>
    private State mState = State.FadeIn;
    private FadeCalculator mFadeCalculator = new FadeCalculator();

    public bool IsTransitionUIInitialized { get { return mTransitionUIPartController != null; } }
    public bool IsLoadingUIInitialized { get { return mLoadingWindowUIPartController != null; } }
    public bool IsNextSeasonUIInitialized { get { return mNextSeasonUIPartController != null; } }

    private bool mIsFading = false;
    /// <summary>
    /// Also true while the root is active, which covers a screen that is up and a finished fade-out
    /// that is still covering the view.
    /// </summary>
    public bool IsFading { get { return mIsFading || mRoot.activeInHierarchy; } }

    /// <summary>
    /// Read by FadeInUI, which leaves the root up while an event has this cleared.
    /// </summary>
    private bool mIsAllowDeactivateRoot = true;

    public void CreateTransition(UnityEngine.Object obj)
    {
        // Parented beside the fade image and kept hidden until FadeOutUI shows it.
        var go = SystemUtility.InstantiateGameObject(obj, mImage.transform.parent);
        SystemUtility.Deactivate(go);
        mTransitionUIPartController = go.GetComponent<TransitionUIPartController>();
    }

    public void CreateLoading(UnityEngine.Object obj)
    {
        var go = SystemUtility.InstantiateGameObject(obj, mImage.transform.parent);
        SystemUtility.Deactivate(go);
        mLoadingWindowUIPartController = go.GetComponent<LoadingWindowUIPartController>();
    }

    public void CreateLoadingNextSeason(UnityEngine.Object obj)
    {
        var go = SystemUtility.InstantiateGameObject(obj, mImage.transform.parent);
        SystemUtility.Deactivate(go);
        mNextSeasonUIPartController = go.GetComponent<NextSeasonUIPartController>();
    }

    /// <summary>
    /// 닫기
    /// </summary>
    public void FadeOut(float fade_time, Action ended_callback = null)
    {
        Begin(State.FadeOut, Color.black, 0f, 1f, fade_time, ended_callback);
    }
    /// <summary>
    /// 열기
    /// </summary>
    public void FadeIn(float fade_time, Action ended_callback = null)
    {
        Begin(State.FadeIn, Color.black, 1f, 0f, fade_time, ended_callback);
    }

    /// <summary>
    /// 하얗게 닫기
    /// </summary>
    public void WhiteOut(float fade_time, Action ended_callback = null)
    {
        Begin(State.FadeOut, Color.white, 0f, 1f, fade_time, ended_callback);
    }

    /// <summary>
    /// 하얗게 열기
    /// </summary>
    public void WhiteIn(float fade_time, Action ended_callback = null)
    {
        Begin(State.FadeIn, Color.white, 1f, 0f, fade_time, ended_callback);
    }

    /// <summary>
    /// UI가 닫히기
    /// </summary>
    public void FadeOutUI(UI ui_type, Action ended_callback = null)
    {
        // The matching Create method must have run, or the controller field is null. The loading
        // gauge is reset to 0/0 each time it opens.
        switch (ui_type)
        {
            case UI.Loading:
                SystemUtility.Activate(mRoot);
                SystemUtility.Activate(mLoadingWindowUIPartController.gameObject);
                mLoadingWindowUIPartController.SetOpen(ended_callback);
                mLoadingWindowUIPartController.SetGaugeValue(0, 0);
                break;
            case UI.Transition:
                SystemUtility.Activate(mRoot);
                SystemUtility.Activate(mTransitionUIPartController.gameObject);
                mTransitionUIPartController.SetOpen(ended_callback);
                break;
            case UI.NextSeason:
                SystemUtility.Activate(mRoot);
                SystemUtility.Activate(mNextSeasonUIPartController.gameObject);
                mNextSeasonUIPartController.SetOpen(ended_callback);
                break;
        }
    }

    /// <summary>
    /// UI가 열리기
    /// Closes the loading, transition or next-season screen that FadeOutUI put up, then hides it.
    /// The callback runs once it has closed, or at once when none is up.
    /// </summary>
    public void FadeInUI(Action ended_callback = null)
    {
        // Only the first active screen, checked in the order loading, transition, next season, is
        // closed.
        if (mLoadingWindowUIPartController != null && mLoadingWindowUIPartController.gameObject.activeSelf)
        {
            mLoadingWindowUIPartController.SetClose(() => { EndFadeInUI(mLoadingWindowUIPartController.gameObject, ended_callback); });
        }
        else if (mTransitionUIPartController != null && mTransitionUIPartController.gameObject.activeSelf)
        {
            mTransitionUIPartController.SetClose(() => { EndFadeInUI(mTransitionUIPartController.gameObject, ended_callback); });
        }
        else if (mNextSeasonUIPartController != null && mNextSeasonUIPartController.gameObject.activeSelf)
        {
            mNextSeasonUIPartController.SetClose(() => { EndFadeInUI(mNextSeasonUIPartController.gameObject, ended_callback); });
        }
        else if (ended_callback != null)
        {
            ended_callback();
        }
    }

    /// <summary>
    /// The root is hidden as well, unless an event keeps it (SetAllowDeactivateRoot) or the screen
    /// is faded out, which the root has to keep covering.
    /// </summary>
    private void EndFadeInUI(GameObject ui, Action ended_callback)
    {
        SystemUtility.Deactivate(ui);
        // The root stays up while an event forbids hiding it, while a colour fade runs, or after a
        // fade-out, because the image has to keep covering the view.
        if (mIsAllowDeactivateRoot && !mIsFading && mState == State.FadeIn)
        {
            SystemUtility.Deactivate(mRoot);
        }
        if (ended_callback != null)
        {
            ended_callback();
        }
    }

    /// <summary>
    /// 루트 비활성 허용여부 지정
    /// </summary>
    public void SetAllowDeactivateRoot(bool is_allow)
    {
        mIsAllowDeactivateRoot = is_allow;
    }

    /// <summary>
    /// Loading UI의 게이지 상태 지정
    /// </summary>
    public void SetGaugeValue(int current, int max)
    {
        // Safe to call before CreateLoading: without the loading screen it does nothing.
        if (mLoadingWindowUIPartController == null)
        {
            return;
        }
        mLoadingWindowUIPartController.SetGaugeValue(current, max);
    }

    private void HideLoadingUI()
    {
        SystemUtility.Deactivate(mLoadingWindowUIPartController.gameObject);
        SystemUtility.Deactivate(mRoot);
    }

    protected override void Awake()
    {
        base.Awake();
        // The root starts hidden, so nothing covers the view before the first fade.
        SystemUtility.Deactivate(mRoot);
    }

    private void Update()
    {
        if (mIsFading == false)
        {
            return;
        }

        // Advances the alpha by the frame's deltaTime, and calls End once the calculator reports
        // that it is done.
        SetAlpha(mFadeCalculator.CalculateValue(Time.deltaTime));
        if (mFadeCalculator.IsEnd() == true)
        {
            End();
        }
    }
    private void SetColor(Color color)
    {
        if (mImage != null)
        {
            mImage.color = color;
        }
    }

    private void SetAlpha(float alpha)
    {
        if (mImage != null)
        {
            // Keeps the colour set by SetColor and replaces only the alpha.
            mImage.color = new Color(mImage.color.r,
                                     mImage.color.g,
                                     mImage.color.b,
                                     alpha);
        }
    }

    private void Begin(State state, Color color, float start_alpha, float target_alpha, float fade_time, Action ended_callback)
    {
        // 이미 실행중이거나, 지정된 상태와 동일하면
        if (mIsFading == true || mState == state)
        {
            // A request made during a fade, or one for the state already reached, runs its
            // callback at once. For example, a FadeOut during a running FadeOut calls back before
            // the screen is fully dark.
            if (ended_callback != null)
            {
                ended_callback();
            }
            return;
        }

        // The colour is set first so the start alpha applies to the new colour.
        SetColor(color);
        SetAlpha(start_alpha);
        SystemUtility.Activate(mRoot);
        mFadeCalculator.Setup(start_alpha, target_alpha, fade_time);

        // mState records the direction being faded toward, not completion; mIsFading marks whether
        // the fade is still running.
        mState = state;
        mEndedCallback = ended_callback;
        mIsFading = true;
    }

    private void End()
    {
        mIsFading = false;

        // After a fade-out the root stays active so the opaque image keeps covering the view; only
        // a finished fade-in hides it.
        if (mState == State.FadeIn)
        {
            SystemUtility.Deactivate(mRoot);
        }
        if (mEndedCallback != null)
        {
            mEndedCallback();
        }
    }

    #region SceneMethod
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }
    #endregion
}

using UnityEngine;

/// <summary>
/// スプラッシュUIコントローラ.
/// </summary>
public class SplashUIController : UIController
{

	//=================================================================================
	// 引数クラス.
	//=================================================================================
	public class Argument : UIArgument
	{
        public System.Action FinishAction { get; private set; }
        public System.Action CloseAction { get; private set; }

        public Argument(System.Action finish_action, System.Action close_action)
        {
            this.FinishAction = finish_action;
            this.CloseAction = close_action;
        }
	}

    private SplashUIPartController mSplash;
    private System.Action mFinishAction;
    private System.Action mCloseAction;
    public bool mIsLoadEnd;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="arg"></param>
    public override void Initialize(UIArgument arg)
    {
        mSplash =
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.SplashScreen, this.transform) as SplashUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mSplash);

		// コールバック処理
        RegisterActionTargetUIPart(mSplash);

        // A null or wrong-typed argument throws here.
        mFinishAction = (arg as Argument).FinishAction;
        mCloseAction = (arg as Argument).CloseAction;

        mSplash.FinishAction = mFinishAction;
        mSplash.CloseAction = mCloseAction;

		mIsLoadEnd = false;
    }

    /// <summary>
    /// 入力コールバック.
    /// </summary>
	/// <param name="buttons"></param>
	public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        AnimatorStateInfo state = mSplash.Animator.GetCurrentAnimatorStateInfo(0);

        if (buttons.Has(UIController.SUBMIT_BUTTON) || buttons.Has(UIController.CANCEL_BUTTON))
        {
            // In these states input is ignored; in the others it jumps ahead one stage.
            if (state.IsName("UI_Splash_01_01a") || state.IsName("UI_Splash_01_01b") || state.IsName("UI_Splash_01_01c") || state.IsName("UI_Splash_01_05c"))
            {
                // 何もしない
            }
            else if (state.IsName("UI_Splash_01_02a"))
            {
                mSplash.Animator.Play("UI_Splash_01_02b");
            }
            else if (state.IsName("UI_Splash_01_02b") || state.IsName("UI_Splash_01_02c"))
            {
                mSplash.Animator.Play("UI_Splash_01_03b");
            }
            else if (state.IsName("UI_Splash_01_03a") || state.IsName("UI_Splash_01_03b") || state.IsName("UI_Splash_01_03c"))
            {
                mSplash.Animator.Play("UI_Splash_01_04b");
            }
            else if (state.IsName("UI_Splash_01_04a") || state.IsName("UI_Splash_01_04b") || state.IsName("UI_Splash_01_04c"))
            {
                mSplash.Animator.Play("UI_Splash_01_05c");
				// Finish runs once; clearing the part's action stops it from running again when
				// the animation ends.
				mFinishAction();
				mSplash.FinishAction = null;
			}
        }
    }
}

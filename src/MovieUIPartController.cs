/*
 * Keeps a completion callback and hooks the UI camera's pre-render event. PlayMovie invokes the
 * completion callback straight away without using movie_id, and completion also clears the
 * camera's callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動画UIコントローラー
/// </summary>
public class MovieUIPartController : UIPartController
{
    //*****************************************
    // インスペクタ設定
    //*****************************************
    [SerializeField]
    private Image mImage;

    // :=============================================================
    /// <summary>
    /// 修了時のコールバック
    /// </summary>
    private System.Action mCompleteCallback;

    /// <summary>
    /// UIカメラ用のコントローラ
    /// </summary>
    private UICameraController mUICameraController;

    /// <summary>
    /// Must run before PlayMovie, since this is the only place the completion callback is stored.
    /// </summary>
    public void Initialize(System.Action complete_callback)
    {
        mCompleteCallback = complete_callback;

        mUICameraController = SingletonMonoBehaviour<UIManager>.Instance.GetUICamera().GetComponent<UICameraController>();
        if (mUICameraController != null)
        {
            mUICameraController.PreRenderCallback += this.PreRenderCallback;
            // This is combined after the caller's callback, so on completion the caller runs first
            // and the camera callbacks are cleared after it. Without a UICameraController, only
            // the caller's callback is kept.
            mCompleteCallback += () => { mUICameraController.ClearCallback(); };
        }
    }

    /// <summary>
    /// 開き終わった時のコールバック
    /// </summary>
    public override void OpenedCallback()
    {
    }

    /// <summary>
    /// 閉まる時のコールバック
    /// </summary>
    public override void ClosingCallback()
    {
    }

    /// <summary>
    /// 動画を再生
    /// </summary>
    /// <param name="movie_id">動画ID</param>
    public void PlayMovie(int movie_id)
    {
        // This is null when Initialize was never called, or when it got a null callback and found
        // no camera controller.
        if (mCompleteCallback != null)
        {
            mCompleteCallback();
        }
    }

    /// <summary>
    /// 動画の再生停止
    /// </summary>
    public void TerminateMovie()
    {
    }

    /// <summary>
    /// 動画制御用イベントコールバック
    /// </summary>
    /// <param name="fmv_event"></param>
    private void OnMovieEvent(int fmv_event)
    {
    }

    /// <summary>
    /// 描画直前の処理
    /// </summary>
    private void PreRenderCallback()
    {
    }
}

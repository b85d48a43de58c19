/*
 * Shows a movie. Initialize creates the movie part, makes it the action target and passes it the
 * completion callback from the argument, or null when none is given. PlayMovie and TerminateMovie
 * forward to the part and do nothing if it was not created.
 */
using System;
using UnityEngine;

/// <summary>
/// ムービーUIコントローラー
/// </summary>
public class MovieUIController : UIController {

    #region パブリック

    #region クラス

    /// <summary>
    /// 引数
    /// </summary>
    public class Argument : UIArgument {
        /// <summary>
        /// ムービー再生が完了する際のコールバック
        /// </summary>
        public Action CompleteCallback {
            get;
            private set;
        }

        /// <summary>
        /// 完了コールバックを指定して初期化する
        /// </summary>
        public Argument(Action complete_callback) {
            this.CompleteCallback = complete_callback;
        }
    }

    #endregion

    #endregion

    #region プライベート

    /// <summary>
    /// Null when the factory could not create a movie part; each public method checks it before
    /// use.
    /// </summary>
    private MovieUIPartController mMovieUIPartController = null;

    #endregion

    #region パブリック

    /// <summary>
    /// Update呼び出し前の初期化
    /// </summary>
    /// <param name="arg">引数</param>
    public override void Initialize(UIArgument arg) {
        // 各パーツを生成・初期化
        mMovieUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Movie, transform) as MovieUIPartController;
        AttachUIParts(mMovieUIPartController);
        RegisterActionTargetUIPart(mMovieUIPartController);    // UIパーツを、アクションを許可されるように選択状態にしておく

        // 引数情報の確認（引数がない場合はnullを代入）
        System.Action end_callback = null;
        Argument args = arg as Argument;
        // An argument that is not an Argument, including null, leaves the callback null, but the
        // part is still initialized.
        if (args != null) {
            end_callback = args.CompleteCallback;
        }
        if (mMovieUIPartController != null) {
            mMovieUIPartController.Initialize(end_callback);
        }
    }

    /// <summary>
    /// ムービーの再生を開始する
    /// </summary>
    /// <param name="movie_id">ムービーID</param>
    public void PlayMovie(int movie_id) {
        if (mMovieUIPartController != null) {
            mMovieUIPartController.PlayMovie(movie_id);
        }
    }

    /// <summary>
    /// ムービーの再生を停止する
    /// </summary>
    ///<remarks>
    /// PlayMovie()で再生を開始して
    /// Update()が呼ばれた後でこのメソッドを呼ぶと
    /// 完全に再生を停止できる
    ///</remarks>
    public void TerminateMovie() {
        if (mMovieUIPartController != null) {
            mMovieUIPartController.TerminateMovie();
        }
    }

    #endregion
}

/*
 * Closes the play phase. On entry it ends the game UI, plays a sound and lowers the gun, with a
 * happy or negative follow-up chosen by comparing the score with GoodScore. After END_STAY_TIME a
 * normal game requests ResultUI. A tutorial game instead clears the practice-mode flag and loads
 * the shooting scene, and it does this only once.
 */
using UnityEngine;

/// <summary>
/// 射的リザルトステート
/// </summary>
public class ShootingResultState : IMiniGameState
{
    #region Private
    /// <summary>
    /// ステートチェンジコールバック
    /// </summary>
    private System.Action<Define.Shooting.StateEnum> mChangeStateCallback;
    /// <summary>
    /// 射的UI管理クラス
    /// </summary>
    private ShootingUIController mShootingUIController;
    /// <summary>
    /// プレイヤー管理クラス
    /// </summary>
    private ShootingPlayerController mPlayerController;
    /// <summary>
    /// 経過時間
    /// </summary>
    private float mDeltaTime;
    /// <summary>
    /// フェードスタート
    /// </summary>
    private bool mIsFadeStart;
    /// <summary>
    /// 評価基準スコア
    /// </summary>
    private int mGoodScore;
    /// <summary>
    /// チュートリアルフラグ
    /// </summary>
    private bool mIsTutorial;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="callback">ステート遷移コールバック</param>
    /// <param name="ui_controller">UIコントローラ</param>
    /// <param name="player_controller">プレイヤーコントローラ</param>
    public ShootingResultState(System.Action<Define.Shooting.StateEnum> callback, ShootingUIController ui_controller, ShootingPlayerController player_controller, bool is_tutorial)
    {
        mChangeStateCallback = callback;
        mShootingUIController = ui_controller;
        mPlayerController = player_controller;
        mIsTutorial = is_tutorial;
    }

    /// <summary>
    /// 評価基準スコア
    /// </summary>
    public int GoodScore
    {
        // GoodScore must be set before BeginCallback. Its default is 0, which makes any score of 0
        // or more count as good.
        get { return mGoodScore; }
        set { mGoodScore = value; }
    }

    /// <summary>
    /// ステート開始
    /// </summary>
    public void BeginCallback()
    {
        mDeltaTime = 0f;
        mIsFadeStart = false;
        mShootingUIController.EndMiniGame();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000200);
        //良い成績の場合は喜ぶ
        if (mShootingUIController.GetScore() >= mGoodScore)
        {
            // ShootEnd plays first and removes the gun, and its completion then starts the
            // reaction animation.
            mPlayerController.UpdateAnimation(Define.Action.Id.ShootEnd, Define.Action.Id.Happy);

        }
        //悪い成績の場合は悔しがる
        else
        {
            mPlayerController.UpdateAnimation(Define.Action.Id.ShootEnd, Define.Action.Id.Negative);
        }
        
    }

    /// <summary>
    /// 継続処理
    /// </summary>
    public void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && !mIsTutorial)
        {
            // No flag guards this branch, so the request repeats every frame after the wait until
            // the owner switches state.
            mChangeStateCallback(Define.Shooting.StateEnum.ResultUI);
        }
        else if(mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && mIsTutorial && !mIsFadeStart)
        {
            // The flag ensures the scene load is requested only once, even though Update keeps
            // running after the threshold.
            mIsFadeStart = true;
            SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode = false;
            SingletonMonoBehaviour<SceneManager>.Instance.GoToShooting();
        }
    }

    /// <summary>
    /// ステート終了
    /// </summary>
    public void EndCallback()
    {
    }

    /// <summary>
    /// 入力イベント取得(ButtonDown)
    /// </summary>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力イベント取得(ButtonUp)
    /// </summary>
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }
    /// <summary>
    /// 入力イベント取得(アナログスティックTrigger)
    /// </summary>
    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    /// <summary>
    ///入力イベント取得 
    /// </summary>
    public void InputAnalogStickLReleaseCallback()
    {
    }
}

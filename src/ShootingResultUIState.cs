/*
 * Shows the final result and hands control back to the wider game. On entry it submits the score
 * to the record model, sets up the result panel, disables input and plays a sound. After
 * END_STAY_TIME, Update enables input and opens the button grid. One press of button 8 then fades
 * out all playing music, registers the score with an ongoing carnival if there is one, and loads
 * either the queued event scene or the farm.
 */
using UnityEngine;

/// <summary>
/// 射的リザルトUIステート
/// </summary>
public class ShootingResultUIState : IMiniGameState
{
    #region Private
    /// <summary>
    /// 射的UI管理クラス
    /// </summary>
    private ShootingUIController mUIController;
    /// <summary>
    /// フェードスタート
    /// </summary>
    private bool mIsFadeStart;
    /// <summary>
    /// 経過時間
    /// </summary>
    private float mDeltaTime;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ui_controller">UIコントローラー</param>
    public ShootingResultUIState(ShootingUIController ui_controller)
    {
        mUIController = ui_controller;
    }

    /// <summary>
    /// ステート開始
    /// </summary>
    public void BeginCallback()
    {
        mIsFadeStart = false;
        mDeltaTime = 0f;
        int record_ranking = SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TryShootingRecord(mUIController.GetScore());
        // A result other than -1 passes the ranking to the panel together with -1 for the other
        // two values and allows the stored scores to be sorted. Otherwise the panel receives -1,
        // the score and the user's current in-game year.
        if (record_ranking != -1)
        {
            mUIController.SetupResult(record_ranking, -1, -1);
            SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.CanSortShootingScore();
        }
        else
        {
            mUIController.SetupResult(record_ranking, mUIController.GetScore(), SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year);
        }
        // Input stays off while the result appears, so the button press cannot be taken before
        // Update turns it back on.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000900);
    }

    /// <summary>
    /// 継続処理
    /// </summary>
    public void Update()
    {
        mDeltaTime += UnityEngine.Time.deltaTime;
        if(mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME)
        {
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
            // After the wait, both calls repeat every frame.
            mUIController.OpenButtonGrid();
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
        if(buttons.Has(8) && !mIsFadeStart)
        {
            // Setting the flag first makes any later presses do nothing while the fade and the
            // scene load are running.
            mIsFadeStart = true;
            int[] playing_bgm_keys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
            for(int i = 0; i < playing_bgm_keys.Length; i++)
            {
                // Each playing music key fades over the same END_STAY_TIME.
                SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(playing_bgm_keys[i],Define.MiniGameCommon.END_STAY_TIME,true);
            }
            // This runs only when carnival data exists and its end event id is not -1. The score
            // is registered and that event is forced into the queue, so the check below then picks
            // the event scene.
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId != -1)
            {
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit(-1, mUIController.GetScore(), null);
                SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId);
            }
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
            }
            else
            {
                // Before the farm scene loads, the player's position there is reset.
                SingletonMonoBehaviour<UserManager>.Instance.User.ResetPlayerInitialPosition();
                SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm();
            }
        }
        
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

/*
 * Play phase of the watermelon minigame. It counts down the play time, keeps score and combo,
 * forwards input to the player controller and requests the Result state when time runs out.
 * BeginCallback hooks the break and combo-stop callbacks into the group controller and resets the
 * counters, so it must run before Update. Each break adds score scaled by the combo multiplier.
 * Every GOLD_WATERMELON_POP combos a gold watermelon is popped; breaking it speeds up the player,
 * while its timeout sets off the bomb. A combo ends when no break comes within the limit or the
 * group controller reports a stop.
 */
using UnityEngine;

///
/// プレイ状態
///
public class WatermelonPlayState : IMiniGameState
{
    /// プレイヤー管理
    private WatermelonPlayerController mWatermelonPlayerController;

    /// スイカ管理
    private WatermelonGroupController mWatermelonGroupController;

    /// UI管理
    private WatermelonUIController mWatermelonUIController;

    /// 爆弾
    private WatermelonTimeBombController mWatermelonTimeBombController;

    /// エフェクト
    private EffectController mEffectController;

    /// 状態終了時に呼ぶコールバック
    private System.Action<Define.Watermelon.StateEnum> mChangeStateCallback;

    /// ゲームの残り制限時間
    private float mDeltaTime;

    /// コンボ用の時間
    private float mComboTime;

    /// スコア
    private int mScore;

    /// 現在のコンボ数
    private int mCombo;

    /// コンボによる倍率
    private int mComboMagnification;

    /// カメラの注視点
    private GameObject mCameraCenter;

    /// チュートリアルかどうか
    private bool mIsTutorial;

    /// 外部から処理を止めるかどうか
    private bool mIsStop;

    /// コンボの制限時間
    private float mComboTimeLimit;

    /// スコア
    public int Score => mScore;

    ///
    /// コンストラクタ
    ///
    public WatermelonPlayState(
        WatermelonPlayerController player_controller,
        WatermelonGroupController group_controller,
        WatermelonUIController ui_controller,
        WatermelonTimeBombController bomb_controller,
        System.Action<Define.Watermelon.StateEnum> callback,
        UnityEngine.GameObject camera_look_at_obj,
        float play_time,
        bool is_tutorial,
        float combo_time_limit)
    {
        mWatermelonPlayerController = player_controller;
        mWatermelonGroupController = group_controller;
        mWatermelonUIController = ui_controller;
        mWatermelonTimeBombController = bomb_controller;
        mChangeStateCallback = callback;
        mCameraCenter = camera_look_at_obj;
        mIsTutorial = is_tutorial;
        mComboTimeLimit = combo_time_limit;

        // In a tutorial the play_time argument is ignored in favour of the fixed tutorial time.
        if(mIsTutorial)
        {
            mDeltaTime = Define.MiniGameCommon.TUTORIAL_PLAY_TIME;
        }
        else
        {
            mDeltaTime = play_time;
        }
    }

    ///
    /// 開始時の処理
    ///
    public void BeginCallback()
    {
        // スイカ管理初期化
        mWatermelonGroupController.AllInitalize(WatermelonBreakCallback,
                                                ComboStopCallback,
                                                mWatermelonPlayerController,
                                                mWatermelonTimeBombController,
                                                mCameraCenter.transform.localPosition,
                                                this);

        // Cleared again in EndCallback.
        mWatermelonGroupController.IsPlayState = true;

        // コンボのタイマー初期化
        mComboTime = 0.0f;

        // スコアを初期化
        mScore = 0;

        // コンボ回数を初期化
        mCombo = 0;

        // コンボの倍率
        mComboMagnification = 1;

        // The player controller is given a reference back to this state.
        mWatermelonPlayerController.PlayState = this;

        mIsStop = false;

        // エフェクト生成
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            (int)Define.Effect.Id.Splash,
            (EffectController effect) =>
            {
                mEffectController = effect;
                if(mEffectController == null)
                {
                    return;
                }
                // The effect is kept stopped until used; if creation yields null,
                // mEffectController stays null.
                mEffectController.Stop(false);
            },
            false);
    }

    ///
    /// 更新時の処理
    ///
    public void Update()
    {
        if(!mIsStop)
        {
            // mIsStop halts only the play-time countdown; combo time keeps growing.
            mDeltaTime -= UnityEngine.Time.deltaTime;
        }
        mComboTime += UnityEngine.Time.deltaTime;

        // 制限時間を過ぎたら終了
        if(mDeltaTime <= 0.0f)
        {
            // Once remaining time is zero or less, the Result state is requested, and the UI still
            // gets this frame's non-positive time.
            mChangeStateCallback(Define.Watermelon.StateEnum.Result);
        }

        // コンボの制限時間を過ぎたらコンボをリセット
        if(mComboTime >= mComboTimeLimit)
        {
            // The mCombo check keeps ResetCombo and HideCombo from running every frame after the
            // limit has passed with no combo.
            if(mCombo != 0)
            {
                ResetCombo();
            }
        }

        mWatermelonUIController.UpdateTimer(mDeltaTime);
    }

    ///
    /// 終了時の処理
    ///
    public void EndCallback()
    {
        mWatermelonGroupController.IsPlayState = false;
    }

    ///
    /// ボタンが押された際のコールバック処理
    ///
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        mWatermelonPlayerController.InputButtonDownCallback(buttons);
    }

    ///
    /// ボタンが離された際のコールバック処理
    ///
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
        mWatermelonPlayerController.InputButtonUpCallback(buttons);
    }

    ///
    /// 左アナログスティックの入力
    ///
    public void InputAnalogStickLCallback(Vector2 state)
    {
        mWatermelonPlayerController.InputAnalogStickLCallback(state);
    }

    ///
    /// 左アナログスティックの入力がなくなった際の処理
    ///
    public void InputAnalogStickLReleaseCallback()
    {
        mWatermelonPlayerController.InputAnalogStickLReleaseCallback();
    }

    ///
    /// コンボのリセット
    ///
    public void ResetCombo()
    {
        mCombo = 0;
        mComboMagnification = 1;
        mComboTime = 0.0f;
        mWatermelonUIController.HideCombo();
    }

    ///
    /// スイカ割成功
    ///
    private void WatermelonBreakCallback()
    {
        mComboTime = 0f;
        ++mCombo;

        // The multiplier grows before scoring, so the break that reaches the threshold already
        // uses the new value. For example, if MAGNIFICATION_UP were 5 and COMBO_EXTEND 2, breaks
        // 1–4 would score at ×1, breaks 5–9 at ×2 and break 10 at ×4.
        if(mCombo % Define.Watermelon.MAGNIFICATION_UP == 0)
        {
            mComboMagnification = Define.Watermelon.COMBO_EXTEND * mComboMagnification;
        }

        mScore += Define.Watermelon.NORMAL_SCORE * mComboMagnification;
        mWatermelonUIController.ScoreUpdate(mScore);

        // The combo is shown only from COMBO_START upward.
        if(mCombo >= Define.Watermelon.COMBO_START)
        {
            mWatermelonUIController.ComboUpdate(mCombo);
        }

        // 一定コンボ毎に金スイカを出す
        if(mCombo % Define.Watermelon.GOLD_WATERMELON_POP == 0)
        {
            // Gold breaks also raise mCombo but skip this check, so reaching a multiple through a
            // gold break pops no further gold watermelon.
            mWatermelonGroupController.PopGoldWatermelon(GoldWatermelonTimeOutCallback, GoldWatermelonBreakCallback);
        }
    }

    ///
    /// 金スイカ割成功
    ///
    private void GoldWatermelonBreakCallback()
    {
        mComboTime = 0f;
        ++mCombo;

        if(mCombo % Define.Watermelon.MAGNIFICATION_UP == 0)
        {
            mComboMagnification = Define.Watermelon.COMBO_EXTEND * mComboMagnification;
        }

        // Same combo and multiplier steps as a normal break, but with GOLD_SCORE.
        mScore += Define.Watermelon.GOLD_SCORE * mComboMagnification;
        mWatermelonUIController.ScoreUpdate(mScore);

        if(mCombo >= Define.Watermelon.COMBO_START)
        {
            mWatermelonUIController.ComboUpdate(mCombo);
        }

        mWatermelonTimeBombController.BreakWatermelon();

        // The speed level raised here is cleared in ComboStopCallback.
        mWatermelonPlayerController.AddSpeedLevel();
    }

    ///
    /// 金スイカ時間切れ
    ///
    private void GoldWatermelonTimeOutCallback()
    {
        // Letting a gold watermelon time out sets off the bomb at once.
        mWatermelonTimeBombController.Explosion();
    }

    ///
    /// コンボ途切れ時のコールバック
    ///
    private void ComboStopCallback()
    {
        ResetCombo();
        // Combo and speed are reset before the action check, so they reset even while a smash is
        // playing.
        mWatermelonPlayerController.ResetSpeedLevel();

        var action_id = mWatermelonPlayerController.UnitController.PlayedActionId;
        if(action_id == Define.Action.Id.SuikaSmash ||
            action_id == Define.Action.Id.SuikaSmashEnd)
        {
            // During either smash action no cough is played and the player's events are left
            // intact.
            return;
        }
        mWatermelonPlayerController.UnitController.ClearEvent();

        // Input is disabled through the second callback and re-enabled in the first, which also
        // returns the player to SuikaIdle.
        mWatermelonPlayerController.PlayAction(Define.Action.Id.Cough, () =>
        {
            mWatermelonPlayerController.PlayAction(Define.Action.Id.SuikaIdle);
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
        }, () =>
        {
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        });
    }
}

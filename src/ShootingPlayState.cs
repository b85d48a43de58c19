/*
 * Runs the timed main phase of the game. The remaining time drops each frame, and Result is
 * requested once it reaches zero. Targets rise in waves: after a random wait, every target
 * controller is popped at once as normal, penalty or bonus, and the wave lasts until all of them
 * report they are no longer popped, which restarts the wait. The stick moves one cursor between a
 * center slot and four direction slots. A button press fires at the cursor's target, whose state
 * object calls back into TargetNormalAction, TargetPenaltyAction or TargetBonusAction to change
 * the score, the time or the bonus progress.
 */
using UnityEngine;

/// <summary>
/// 射的メインステート
/// </summary>
public class ShootingPlayState : IMiniGameState
{
    #region Define
    /// <summary>
    /// 2方向変換の角度
    /// </summary>
    private static readonly float SPLIT_ANGLE = Mathf.Floor(90);
    #endregion
    #region Private
    /// <summary>
    /// ステートチェンジコールバック
    /// </summary>
    private System.Action<Define.Shooting.StateEnum> mChangeStateCallback;
    /// <summary>
    /// 射的ターゲット
    /// </summary>
    private ShootingTargetController[] mShootingTargetControllers;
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
    /// ターゲットが出た回数
    /// </summary>
    private int mPopUpCount;
    /// <summary>
    /// ターゲットが出た回数バッファ
    /// </summary>
    private int mPopUpCountBuffer;
    /// <summary>
    /// リポップまでの時間
    /// </summary>
    private float mRepopDeltaTime;
    /// <summary>
    /// リポップ時間
    /// </summary>
    private float mRepopTime;
    /// <summary>
    /// ターゲットのポップ
    /// </summary>
    private bool mIsPop;
    /// <summary>
    /// ボーナスターゲットの命中数
    /// </summary>
    private int mBonusTargetCount;
    /// <summary>
    /// ターゲットのポップ回数
    /// </summary>
    private int mPopCount;
    /// <summary>
    /// ターゲットの命中回数
    /// </summary>
    private int mTargetShootCount;
    /// <summary>
    /// チュートリアルフラグ
    /// </summary>
    private bool mIsTutorial;
    /// <summary>
    /// 使用するボタン
    /// </summary>
    private int mUseButton;
    /// <summary>
    /// カーソルの場所
    /// </summary>
    private int mCurrentTargetId;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="controllers">ターゲットコントローラ</param>
    /// <param name="ui_controller">UIコントローラ</param>
    /// <param name="player_controller">プレイヤーコントローラ</param>
    /// <param name="callback">ステート遷移コールバック</param>
    public ShootingPlayState(
        ShootingTargetController[] controllers,
        ShootingUIController ui_controller,
        ShootingPlayerController player_controller,
        System.Action<Define.Shooting.StateEnum> callback,
        bool is_tutorial)
    {
        mShootingTargetControllers = controllers;
        mShootingUIController = ui_controller;
        mPlayerController = player_controller;
        mChangeStateCallback = callback;
        mIsTutorial = is_tutorial;
        // The remaining time is set only here, and BeginCallback does not reset it, so the clock
        // carries on if the state is entered again.
        if (mIsTutorial)
        {
            mDeltaTime = Define.MiniGameCommon.TUTORIAL_PLAY_TIME;
        }
        else
        {
            mDeltaTime = Define.Shooting.PLAY_TIME;
        }
        mPopUpCount = 0;
        mPopUpCountBuffer = 0;
        mBonusTargetCount = 0;
        mPopCount = 0;
        mTargetShootCount = 0;
        //ターゲット初期化
        for (int i = 0; i < mShootingTargetControllers.Length; i++)
        {
            // Initialize uses Dictionary.Add, which throws on a duplicate key, so each target
            // controller must be initialized only once.
            mShootingTargetControllers[i].Initialize(this);
        }
        //使用ボタン設定
        mUseButton = 12;

        //ターゲットカーソル初期化
        mShootingTargetControllers[Define.Shooting.CENTER_TARGET_ID].ShowCursor();
        // The center cursor is shown before mCurrentTargetId is set to the center, so
        // UpdateCursor's early return for the same id leaves that cursor visible.
        mCurrentTargetId = Define.Shooting.CENTER_TARGET_ID;
    }

    public void BeginCallback()
    {
        // mPopUpCount is restored from the value EndCallback saved, while the hit streak and the
        // bonus count start again from zero on each entry.
        mPopUpCount = mPopUpCountBuffer;
        mTargetShootCount = 0;
        mBonusTargetCount = 0;
        mRepopDeltaTime = 0f;
        mIsPop = false;
        // The seed is the whole number of seconds since startup, so two entries within the same
        // second get the same random sequence.
        Random.InitState((int)Time.realtimeSinceStartup);
        SetRepopTime();
        mPlayerController.UpdateAnimation(Define.Action.Id.Idle, Define.Action.Id.None);
        UpdateCursor(Define.Shooting.CENTER_TARGET_ID);
    }

    public void Update()
    {
        int deactivate_count = 0;

        mDeltaTime -= Time.deltaTime;
        // mRepopDeltaTime keeps growing during a wave as well, and SetRepopTime clears it when the
        // wave ends.
        mRepopDeltaTime += Time.deltaTime;

        //時間切れでステート遷移
        if (mDeltaTime <= 0f)
        {
            // The callback is invoked, but the rest of this Update still runs, so the targets
            // update and the timer is drawn once more with a value at or below zero.
            mChangeStateCallback(Define.Shooting.StateEnum.Result);
        }
        //ターゲットのアクティブ判定
        if (mIsPop)
        {
            // Each target advances its own pop timer and may lower itself, and the wave ends only
            // when the number of non-popped targets equals the array length.
            for (int i = 0; i < mShootingTargetControllers.Length; i++)
            {
                mShootingTargetControllers[i].UpdateTarget(this);
                if (mShootingTargetControllers[i].IsPop == false)
                {
                    deactivate_count++;
                }
            }
            if (deactivate_count == mShootingTargetControllers.Length)
            {
                mIsPop = false;
                // Ending the wave lowers the gun with ShootEnd, followed by Idle, and draws a new
                // random wait before the next wave.
                mPlayerController.UpdateAnimation(Define.Action.Id.ShootEnd, Define.Action.Id.Idle);
                SetRepopTime();
            }
        }
        //リポップまでの判定
        else if (mRepopDeltaTime >= mRepopTime)
        {
            //ターゲットポップ
            mIsPop = true;
            // A new wave raises the gun: ShootStart is followed by ShootIdle, and the item is
            // shown by the player controller.
            mPlayerController.UpdateAnimation(Define.Action.Id.ShootStart, Define.Action.Id.ShootIdle);
            PlayOneShotSE(9000300);
            //ターゲット振り分け
            int bonus_random_index = -1;
            //目標値に達していたらボーナスが出現するターゲットをランダムで選択
            if (mTargetShootCount >= Define.Shooting.BONUS_SHOOT_MAX)
            {
                // The int overload of Random.Range excludes the maximum. If the chosen index falls
                // outside the array, no target is a bonus in this wave.
                bonus_random_index = Random.Range(Define.Shooting.BONUS_TARGET_RANDOM_RANGE_MIN, Define.Shooting.BONUS_TARGET_RANDOM_RANGE_MAX);
            }

            for (int i = 0; i < mShootingTargetControllers.Length; i++)
            {
                // Below the threshold the index stays at -1, so no loop index matches it and every
                // target goes through the penalty lottery.
                if (i == bonus_random_index && mTargetShootCount >= Define.Shooting.BONUS_SHOOT_MAX)
                {
                    mShootingTargetControllers[i].SetTargetPopUp(Define.Shooting.TargetEnum.Bonus);
                }
                else
                {
                    // A value at or below PENALTY_LOTTERY makes a penalty target. For example,
                    // with a range of 0 to 100 and a threshold of 20, 21 of the 100 possible
                    // values give a penalty.
                    int lottery = Random.Range(Define.Shooting.PROBABILITY_MIN, Define.Shooting.PROBABILITY_MAX);
                    if (lottery <= Define.Shooting.PENALTY_LOTTERY)
                    {
                        mShootingTargetControllers[i].SetTargetPopUp(Define.Shooting.TargetEnum.Penalty);
                    }
                    else
                    {
                        mShootingTargetControllers[i].SetTargetPopUp(Define.Shooting.TargetEnum.Normal);
                    }
                }
            }

            // mPopCount counts waves and is increased only here.
            mPopCount++;
        }

        //ゲーム終了時間更新
        mShootingUIController.UpdateTimer(mDeltaTime);
    }

    /// <summary>
    /// ステート終了
    /// </summary>
    public void EndCallback()
    {
        // The pop count is saved for the next BeginCallback, and every target is lowered so that
        // none stays up into the next state.
        mPopUpCountBuffer = mPopUpCount;
        //ターゲットをダウン
        for (int i = 0; i < mShootingTargetControllers.Length; i++)
        {
            mShootingTargetControllers[i].TargetDown();
        }
    }

    /// <summary>
    /// 入力イベント取得(ButtonDown)
    /// </summary>
    /// <param name="buttons">入力イベントモデル</param>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        //ターゲットがポップしていない場合入力を受け付けない
        if (mIsPop == false)
        {
            return;
        }
        //押したボタンがゲーム中に使用出来るものなのか判定
        if (buttons.Has(mUseButton) == false)
        {
            return;
        }
        //射撃アニメーション中はショットできない
        if (mPlayerController.UnitController.IsPlaying(Define.Action.Id.Shoot))
        {
            // Three gates must pass before a shot: a wave must be up, the press must include
            // mUseButton, and the Shoot action must not already be playing. This limits the rate
            // of fire to one shot per animation.
            return;
        }
        PlayOneShotSE(8010200);
        mPlayerController.UpdateAnimation(Define.Action.Id.Shoot, Define.Action.Id.ShootIdle);
        // Only the target under the cursor receives the press. A hit there runs its state action,
        // lowers it and plays its effect.
        mShootingTargetControllers[mCurrentTargetId].InputButtonDownCallback(buttons);
    }

    /// <summary>
    /// 入力イベント取得(ButtonUp)
    /// </summary>
    /// <param name="buttons">入力イベントモデル</param>
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 通常ターゲット命中時処理
    /// </summary>
    public void TargetNormalAction()
    {
        mShootingUIController.UpdateShootingScore(1);
        PlayOneShotSE(9000400);
        // Each normal hit builds the streak that, once it reaches BONUS_SHOOT_MAX, lets a later
        // wave contain a bonus target.
        mTargetShootCount++;
    }

    /// <summary>
    /// ペナルティ命中時処理
    /// </summary>
    public void TargetPenaltyAction(Vector3 pos)
    {
        // The penalty is taken from the remaining time, so it can push the time to zero or below,
        // and the next Update then requests Result.
        mDeltaTime -= Define.Shooting.PENALTY_TIME_INCREMENT;
        mShootingUIController.CreateDamageUI(pos);
        PlayOneShotSE(9000700);
    }

    /// <summary>
    /// ボーナス命中時処理
    /// </summary>
    public void TargetBonusAction()
    {
        mBonusTargetCount++;
        // Clearing the streak means another BONUS_SHOOT_MAX normal hits are needed before the next
        // bonus can appear.
        mTargetShootCount = 0;
        mShootingUIController.UpdateShootingScore(1);
        mShootingUIController.BonusImageActivate(mBonusTargetCount);
        PlayOneShotSE(9000500);
        // The equality test fires once, at the moment the bonus count reaches exactly
        // TARGET_COUNT_MAX.
        if (mBonusTargetCount == Define.Shooting.TARGET_COUNT_MAX)
        {
            mChangeStateCallback(Define.Shooting.StateEnum.Bonus);
        }
    }

    /// <summary>
    /// ターゲットの命中回数を0に
    /// </summary>
    public void ResetTargetShootCount()
    {
        // A target calls this when its bonus expires without being hit, so the streak starts
        // again.
        mTargetShootCount = 0;
    }

    public void InputAnalogStickLCallback(Vector2 state)
    {
        //-1～1まで正規化
        Vector2 normalize_state = new Vector2(state.x / 1f, state.y / 1f);
        Vector2 ret = Vector2.zero;
        // A zero vector is not snapped, ret stays zero, and the cursor does not move.
        if (normalize_state.magnitude > 0f)
        {
            //スティックの値をstick angle に設定した角度単位にsnap
            ret = SnapAngle(normalize_state, SPLIT_ANGLE * Mathf.Deg2Rad);
        }
        //レンジスティック入力方向によってカーソル切り替え
        if (ret.x > 0)
        {
            // The x component is tested before y. Right maps to RIGHTBACK, left to LEFTFRONT, up
            // to LEFTBACK and down to RIGHTFRONT. A small tilt such as (0.3, 0) rounds to (0, 0)
            // after snapping and leaves the cursor where it is.
            UpdateCursor(Define.Shooting.RIGHTBACK_TARGET_ID);
        }
        else if (ret.x < 0)
        {
            UpdateCursor(Define.Shooting.LEFTFRONT_TARGET_ID);
        }
        else if (ret.y > 0)
        {
            UpdateCursor(Define.Shooting.LEFTBACK_TARGET_ID);
        }
        else if (ret.y < 0)
        {
            UpdateCursor(Define.Shooting.RIGHTFRONT_TARGET_ID);
        }
    }

    /// <summary>
    /// 入力終了コールバック
    /// </summary>
    public void InputAnalogStickLReleaseCallback()
    {
        // Releasing the stick always returns the cursor to the center slot.
        UpdateCursor(Define.Shooting.CENTER_TARGET_ID);
    }

    /// <summary>
    /// リポップ時間設定
    /// </summary>
    private void SetRepopTime()
    {
        mRepopDeltaTime = 0f;
        // The float overload of Random.Range includes both ends, so the wait lies between
        // RANDOM_RANGE_MIN and RANDOM_RANGE_MAX inclusive.
        mRepopTime = Random.Range(Define.Shooting.RANDOM_RANGE_MIN, Define.Shooting.RANDOM_RANGE_MAX);
    }

    /// <summary>
    /// SEの再生
    /// </summary>
    /// <param name="id">サウンドのID</param>
    private void PlayOneShotSE(int id)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(id);
    }

    /// <summary>
    /// 角度を指定した角度ごとにスナップする
    /// </summary>
    /// <param name="vec">指定したベクトル値</param>
    /// <param name="angle_size">スナップする角度</param>
    /// <returns>スナップされた値</returns>
    private Vector2 SnapAngle(Vector2 vec, float angle_size)
    {
        float ang = Mathf.Atan2(vec.y, vec.x);
        // Divides the stick angle by the step size and rounds to the nearest step. Example: (0.6,
        // 0.8) is about 0.927 rad, and 0.927 / 1.571 ≈ 0.59 rounds to 1, so the result is 90°,
        // giving (0, 1). An exact diagonal gives 0.5, which Mathf.RoundToInt rounds to the even
        // value 0.
        int segments = Mathf.RoundToInt(ang / angle_size);
        float angle = segments * angle_size;
        float x = Mathf.Cos(angle) * vec.magnitude;
        float y = Mathf.Sin(angle) * vec.magnitude;
        // Rounding clears the tiny residue of cos(90°) so the callers' > 0 and < 0 tests work, and
        // it also zeroes any snapped length below 0.5.
        return new Vector2(Mathf.Round(x), Mathf.Round(y));
    }

    /// <summary>
    /// カーソルの描画更新
    /// </summary>
    private void UpdateCursor(int target_id)
    {
        //現在と同じカーソルの場合処理終了
        if (mCurrentTargetId == target_id)
        {
            // Returning early for the same id keeps the show and hide calls paired, so the new
            // cursor is shown before the old one is hidden.
            return;
        }
        //指定したカーソル表示
        mShootingTargetControllers[target_id].ShowCursor();
        //現在のターゲットカーソル非表示
        mShootingTargetControllers[mCurrentTargetId].HideCursor();
        //カーソル情報更新
        mCurrentTargetId = target_id;
    }
}

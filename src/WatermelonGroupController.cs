/*
 * Picks each spawn point at random inside a rectangle set by four marker transforms and tests it
 * for distance against popped melons and the player, drawing again until a point passes.
 * AllInitalize fills every slot when a round starts. After that, Update counts down each broken
 * melon and calls AddWatermelon to bring it back. RemoveWatermelon takes each hit: it breaks a
 * popped melon, or breaks the gold melon and pauses its bomb timer, or counts an empty slot as a
 * miss. The bomb's explosion, or a break after it, confuses a player inside EXPLOSION_RADIUS.
 */
using UnityEngine;
using System;

/// <summary>
/// Owns the fixed pool of melons and the single gold melon. It respawns broken melons after
/// REPOP_TIME, away from other melons and the player. It also runs the gold melon's bomb and the
/// confusion timer, each on its own WaitTimer.
/// </summary>
public class WatermelonGroupController : MonoBehaviour {
    /// <summary>
    /// 金の西瓜
    /// </summary>
    [SerializeField]
    GoldWatermelonController mGoldWatermelonController;
    /// <summary>
    /// 出現制限の上限
    /// </summary>
    [SerializeField]
    Transform mTopPopLimit;
    /// <summary>
    /// 出現制限の下限
    /// </summary>
    [SerializeField]
    Transform mBottomPopLimit;
    /// <summary>
    /// 出現制限の原点から見て左
    /// </summary>
    [SerializeField]
    Transform mLeftPopLimit;
    /// <summary>
    /// 出現制限の原点から見て右
    /// </summary>
    [SerializeField]
    Transform mRightPopLimit;
    /// <summary>
    /// プレイ中か？
    /// </summary>
    bool mIsPlayState;
    /// <summary>
    /// 西瓜インスタンス
    /// </summary>
    [SerializeField]
    WatermelonController[] mWatermelonControllers = new WatermelonController[10];
    /// <summary>
    /// プレイヤーのポーズ
    /// </summary>
    WatermelonPlayerController mWatermelonPlayerController;
    /// <summary>
    /// 割った時のコールバック
    /// </summary>
    Action mBreakCallback;
    /// <summary>
    /// 空振りにしたときのコールバック
    /// </summary>
    Action mComboStopCallback;
    /// <summary>
    /// 時限爆弾
    /// </summary>
    WatermelonTimeBombController mWatermelonTimeBombController;
    /// <summary>
    /// 行動に関わるタイマー
    /// </summary>
    WaitTimer mWaitTimer;
    /// <summary>
    /// 混乱のタイマー
    /// </summary>
    WaitTimer mConfusionTimer;
    /// <summary>
    /// 爆発時の水しぶきエフェクト
    /// </summary>
    EffectController mEffectController;
    /// <summary>
    /// カメラの注視点
    /// </summary>
    Vector3 mCameraLookAtPos;
    /// <summary>
    /// プレイ情報
    /// </summary>
    WatermelonPlayState mPlayState;

    /// <summary>
    /// Write-only; while false, Update does nothing and AddWatermelon does not respawn.
    /// </summary>
    public bool IsPlayState{
        set{ mIsPlayState = value; }
    }


    void Start() {
        // The seed is the whole number of seconds since startup, e.g. 3.7 seconds gives seed 3.
        UnityEngine.Random.InitState( ( int )UnityEngine.Time.realtimeSinceStartup );
        mIsPlayState = false;
        // The gold melon stays hidden until PopGoldWatermelon shows it.
        SystemUtility.Deactivate( mGoldWatermelonController );
        mWaitTimer = new WaitTimer();
        mConfusionTimer = new WaitTimer();
        // エフェクト生成
        EffectFactory.Instance.Create( (int)Define.Effect.Id.Splash, ( effect ) => {
            mEffectController = effect;
            mEffectController.Stop( false );
        });
    }

    /// <summary>
    /// The bomb and confusion timers advance only here, so they stop along with respawns while play
    /// is off.
    /// </summary>
    void Update() {
        if( !mIsPlayState ) {
            return;
        }
        if( mWaitTimer != null ) {
            mWaitTimer.Update();
        }
        if( mConfusionTimer != null ) {
            mConfusionTimer.Update();
        }
        for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
            // A broken melon's RepopCount adds each frame's delta time; with a REPOP_TIME of 3 it
            // is back after about three seconds of play, and Initialize resets the count.
            if( !mWatermelonControllers[i].IsPop ) {
                mWatermelonControllers[i].RepopCount = Time.deltaTime;
                if( mWatermelonControllers[i].RepopCount >= Define.Watermelon.REPOP_TIME ) {
                    AddWatermelon(i);
                }
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="break_callback">割った時のコールバック</param>
    /// <param name="combostop_callback">コンボが止まった時のコールバック</param>
    public void AllInitalize( Action break_callback ,Action combostop_callback,WatermelonPlayerController player_controller ,WatermelonTimeBombController bomb_controller, Vector3 camera_pos, WatermelonPlayState play ) {
        // The callbacks and references are stored before the player check, so a call without a
        // player keeps them but places no melons.
        mBreakCallback = break_callback;
        mComboStopCallback = combostop_callback;
        Vector3 create_pos = Vector3.zero;
        mWatermelonPlayerController = player_controller;
        mWatermelonTimeBombController = bomb_controller;
        mCameraLookAtPos = camera_pos;
        mPlayState = play;
        // プレイヤーがいない場合は処理を行わない
        if( mWatermelonPlayerController == null ) {
            return;
        }
        for( int count = 0; count < mWatermelonControllers.Length; count++ ) {
            // 距離が近い場合は再生成
            while( true ) {
                bool is_enable = true;
                // Points fall between the left and right markers on x and the bottom and top
                // markers on z, at y 0.
                float x_pos = UnityEngine.Random.Range( mLeftPopLimit.localPosition.x, mRightPopLimit.localPosition.x );
                float z_pos = UnityEngine.Random.Range( mBottomPopLimit.localPosition.z, mTopPopLimit.localPosition.z );
                create_pos.Set( x_pos, 0f, z_pos );
                // Each draw is checked against the world positions of popped melons and the
                // player; the outer loop draws again until a point passes.
                for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
                    // すでにPopしているもののみチェック
                    if( !mWatermelonControllers[i].IsPop ) {
                        continue;
                    }
                    // 距離が近い場合はtrueに
                    if( Vector3.Distance( create_pos, mWatermelonControllers[i].transform.position ) <= Define.Watermelon.DISTANCE ) {
                        is_enable = false;
                    }
                    if( Vector3.Distance( create_pos, mWatermelonPlayerController.transform.position ) <= Define.Watermelon.DISTANCE ) {
                        is_enable = false;
                    }
                }
                // 近くになかったら終了
                if( is_enable ) {
                    break;
                }
                // trueなら再生成
                else {
                    continue;
                }
            }
            // IsPop is set before the next slot is placed so later points keep clear of this
            // melon; Activate comes first because Initialize starts a coroutine, which Unity
            // cannot run on an inactive object.
            mWatermelonControllers[count].IsPop = true;
            mWatermelonControllers[count].Index = count;
            SystemUtility.Activate( mWatermelonControllers[count] );
            mWatermelonControllers[count].Initialize( create_pos, mBreakCallback );
        }
        // One spawn sound plays for the whole batch.
        SoundManager.Instance.PlayOneShotSE( 2003700 );
    }

    /// <summary>
    /// 全ての西瓜を非表示にする
    /// </summary>
    public void AllRemove() {
        // Null slots are skipped; hiding leaves IsPop and the repop timers as they are.
        for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
            if( mWatermelonControllers[i] == null ) {
                continue;
            }
            SystemUtility.Deactivate( mWatermelonControllers[i] );
        }
    }

    /// <summary>
    /// 西瓜を非表示にする
    /// </summary>
    /// <param name="index">インデックス</param>
    public void RemoveWatermelon( int index ) {
        // 金の西瓜の場合
        if( index == Define.Watermelon.GOLD_WATERMELON_ID ) {
            // Clearing IsPop before the break makes ExplosionCallback return early if the bomb
            // timer still fires.
            if( !mGoldWatermelonController.IsPop ) {
                return;
            }
            mGoldWatermelonController.IsPop = false;
            mGoldWatermelonController.BreakWatermelon();
            mWaitTimer.Pause();
        }
        // 普通の西瓜の場合
        else {
            // 当たった
            if( mWatermelonControllers[index].IsPop ) {
                // A hit on a popped melon breaks it, and the melon's own callback reports the hit;
                // an empty slot counts as a miss.
                mWatermelonControllers[index].IsPop = false;
                mWatermelonControllers[index].BreakWatermelon();
            }
            // 空振り
            else {
                mPlayState.ResetCombo();
                mWatermelonPlayerController.ResetSpeedLevel();
            }
        }
    }

    /// <summary>
    /// ポップしていない西瓜の数
    /// </summary>
    public int GetPopCount() {
        // Counts the melons that are down, e.g. 3 when seven of ten slots are popped.
        int pop_count = 0;
        for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
            if( mWatermelonControllers[i].IsPop ) {
                continue;
            }
            pop_count++;
        }
        return pop_count;
    }

    /// <summary>
    /// 金の西瓜を出現させる
    /// </summary>
    /// <param name="timeout_callback">タイムアウト時のコールバック</param>
    /// <param name="break_callback">破壊時のコールバック</param>
    public void PopGoldWatermelon( Action timeout_callback, Action break_callback ) {
        // Unlike AddWatermelon, this does not test against the gold melon, since this call places
        // it.
        Vector3 create_pos = Vector3.zero;
        // 距離が近い場合は再生成
        while( true ) {
            bool is_enable = true;
            float x_pos = UnityEngine.Random.Range( mLeftPopLimit.localPosition.x, mRightPopLimit.localPosition.x );
            float z_pos = UnityEngine.Random.Range( mBottomPopLimit.localPosition.z, mTopPopLimit.localPosition.z );
            create_pos.Set( x_pos, 0f, z_pos );
            for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
                // すでにPopしているもののみチェック
                if( !mWatermelonControllers[i].IsPop ) {
                    continue;
                }
                // 距離が近い場合はtrueに
                if( Vector3.Distance( create_pos, mWatermelonControllers[i].transform.position ) <= Define.Watermelon.DISTANCE ) {
                    is_enable = false;
                }
                if( Vector3.Distance( create_pos, mWatermelonPlayerController.transform.position ) <= Define.Watermelon.DISTANCE ) {
                    is_enable = false;
                }
            }
            // 近くになかったら終了
            if( is_enable ) {
                break;
            }
            // trueなら再生成
            else {
                continue;
            }
        }
        mGoldWatermelonController.IsPop = true;
        SystemUtility.Activate( mGoldWatermelonController );
        mGoldWatermelonController.Initialize( create_pos, break_callback, timeout_callback );
        // The bomb sits TIME_BOMB_OFFSET away on both x and z, so an offset of 1 puts it at (x+1,
        // 0, z+1); the gold melon gets the caller's break and timeout callbacks.
        SystemUtility.Activate( mWatermelonTimeBombController );
        mWatermelonTimeBombController.Initialize( create_pos + new Vector3( Define.Watermelon.TIME_BOMB_OFFSET, 0f, Define.Watermelon.TIME_BOMB_OFFSET ), BreakAfterExplosionCallback );
        // The bomb timer now counts down to the explosion. Any confusion countdown keeps running
        // on its own timer.
        mWaitTimer.Start( Define.Watermelon.EXPLOSION_TIME, ExplosionCallback );
    }

    /// <summary>
    /// 西瓜を出現させる
    /// </summary>
    void AddWatermelon( int index ) {
        Vector3 create_pos = Vector3.zero;
        // プレイヤーがいない場合は処理を行わない
        if( mWatermelonPlayerController == null ) {
            return;
        }
        // すでにPopしているもしくは、プレイ中でなければリポップしない
        if( mWatermelonControllers[index].IsPop || !mIsPlayState ) {
            // Leaves a melon that is already back where it is, and stops respawns outside play.
            return;
        }
        // 距離が近い場合は再生成
        while( true ) {
            bool is_enable = true;
            float x_pos = UnityEngine.Random.Range( mLeftPopLimit.localPosition.x, mRightPopLimit.localPosition.x );
            float z_pos = UnityEngine.Random.Range( mBottomPopLimit.localPosition.z, mTopPopLimit.localPosition.z );
            create_pos.Set( x_pos, 0f, z_pos );
            for( int i = 0; i < mWatermelonControllers.Length; i++ ) {
                // すでにPopしているもののみチェック
                if( !mWatermelonControllers[i].IsPop ) {
                    continue;
                }
                // 距離が近い場合はtrueに
                if( Vector3.Distance( create_pos, mWatermelonControllers[i].transform.position ) <= Define.Watermelon.DISTANCE ) {
                    is_enable = false;
                }
                if( Vector3.Distance( create_pos, mWatermelonPlayerController.transform.position ) <= Define.Watermelon.DISTANCE ) {
                    is_enable = false;
                }
            }
            // 金の西瓜との距離もチェックする
            if( mGoldWatermelonController.IsPop && Vector3.Distance( create_pos, mGoldWatermelonController.transform.position ) <= Define.Watermelon.DISTANCE ) {
                // Respawned melons also keep clear of a popped gold melon.
                is_enable = false;
            }
            // 近くになかったら終了
            if( is_enable ) {
                break;
            }
            // trueなら再生成
            else {
                continue;
            }
        }
        mWatermelonControllers[index].IsPop = true;
        mWatermelonControllers[index].Index = index;
        // No Activate here: in this class only AllRemove hides melons, so a broken melon is still
        // active.
        mWatermelonControllers[index].Initialize( create_pos, mBreakCallback );
        SoundManager.Instance.PlayOneShotSE( 2003700 );
    }

    /// <summary>
    /// 爆発時の処理
    /// </summary>
    void ExplosionCallback() {
        // Returns early if the gold melon was broken before the timer fired.
        if( !mGoldWatermelonController.IsPop ) {
            return;
        }
        mGoldWatermelonController.IsPop = false;
        mGoldWatermelonController.TimeOutWatermelon();
        SystemUtility.Deactivate( mGoldWatermelonController );
        // The bomb timer is paused before the confusion countdown below may start.
        mWaitTimer.Pause();
        SystemUtility.Deactivate( mWatermelonTimeBombController );
        // 金の西瓜から爆発の半径内にいた場合
        if( Vector3.Distance( mGoldWatermelonController.transform.position, mWatermelonPlayerController.transform.position ) <= Define.Watermelon.EXPLOSION_RADIUS ) {
            // The distance uses the gold melon's last position, which stays readable after
            // Deactivate; with an EXPLOSION_RADIUS of 3, a player 2.5 units away is confused and
            // loses the combo.
            mWatermelonPlayerController.StartConfusion();
            mComboStopCallback();
            // Puts the splash past the camera's look-at point along the view direction: camera at
            // (0,10,-10) looking at the origin gives direction (0,-0.707,0.707), scaled by
            // SPLASH_EFFECT_OFFSET.
            mEffectController.SetLocalPosition( mCameraLookAtPos + ( Vector3.Normalize( mCameraLookAtPos - Camera.main.transform.position ) * Define.Watermelon.SPLASH_EFFECT_OFFSET ) );
            mEffectController.Play( true, 0f );
            // Confusion ends after CONFUSION_TIME on the confusion timer.
            mConfusionTimer.Start( Define.Watermelon.CONFUSION_TIME, () => {
                mWatermelonPlayerController.EndConfusion();
            } );
        }
    }

    /// <summary>
    /// 爆発後に破壊された時の処理
    /// </summary>
    void BreakAfterExplosionCallback() {
        // Given to the bomb in PopGoldWatermelon; it pauses the bomb timer, hides the bomb and
        // runs the same radius check as ExplosionCallback, without the splash.
        mWaitTimer.Pause();
        SystemUtility.Deactivate( mWatermelonTimeBombController );
        // 金の西瓜から爆発の半径内にいた場合
        if( Vector3.Distance( mGoldWatermelonController.transform.position, mWatermelonPlayerController.transform.position ) <= Define.Watermelon.EXPLOSION_RADIUS ) {
            mWatermelonPlayerController.StartConfusion();
            mComboStopCallback();
            mConfusionTimer.Start( Define.Watermelon.CONFUSION_TIME, () => {
                mWatermelonPlayerController.EndConfusion();
            } );
        }
    }
}

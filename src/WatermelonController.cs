/*
 * Runs one breakable melon: Initialize places it and shows its shadow, then plays the swell clip,
 * and a coroutine switches to the looping idle state after one full play of swell. BreakWatermelon
 * plays the break clip, the hit effect and a sound, then fires the callback stored by Initialize.
 * A second coroutine puts the break state back for a while if something else replaces it. The
 * group controller reads and writes IsPop, Index and RepopCount to decide when the melon can be
 * hit and when it respawns.
 */
using UnityEngine;
using System.Collections;
using System;

public class WatermelonController : MonoBehaviour, ICommandHolderObject {
    /// <summary>
    /// アニメパラメータ：膨らみ始めから待機
    /// </summary>
    static readonly int ANIMATION_SWELL = Animator.StringToHash( "mgitem_2000_swell" );
    /// <summary>
    /// アニメパラメータ：待機
    /// </summary>
    static readonly int ANIMATION_IDLE = Animator.StringToHash( "mgitem_2000_idle" );
    /// <summary>
    /// アニメパラメータ：割れ
    /// </summary>
    static readonly int ANIMATION_BREAK = Animator.StringToHash( "mgitem_2000_break" );
    /// <summary>
    /// パス：西瓜
    /// </summary>
    static readonly string PATH = "Prefabs/Mgitem/mgitem_2000";
    /// <summary>
    /// 破棄後の徹削除までの時間
    /// </summary>
    static readonly float TIME_OUT = 1f;

    /// <summary>
    /// 状態
    /// </summary>
    private enum StateEnum {
        Swell,
        Idle,
        Break,
    }

    /// <summary>
    /// アニメ
    /// </summary>
    Animator mAnimator;
    /// <summary>
    /// GameObject
    /// </summary>
    GameObject mGameObject;
    /// <summary>
    /// 割った時のコールバック
    /// </summary>
    Action mBreakCallback;
    /// <summary>
    /// 影
    /// </summary>
    GameObject mShadow;
    /// <summary>
    /// パーティクル
    /// </summary>
    EffectController mEffectController;
    /// <summary>
    /// 状態
    /// </summary>
    StateEnum mState;
    /// <summary>
    /// 出現中かどうか
    /// </summary>
    bool mIsPop;
    /// <summary>
    /// プレイヤー用のインデックス
    /// </summary>
    int mIndex;
    /// <summary>
    /// リポップのタイマー
    /// </summary>
    float mRepopCount;

    /// <summary>
    /// Returns the same value as Index, so a hit reports the array slot that the group controller
    /// assigned.
    /// </summary>
    public int Id {
        get { return mIndex; }
    }

    public Define.Object.TypeEnum Type {
        get { return Define.Object.TypeEnum.Obstacle; }
    }

    public Vector3 LocalPosition {
        get { return transform.localPosition; }
    }

    /// <summary>
    /// The melon has no commands, unit or navigation agent, so these three members return null.
    /// </summary>
    public ICommand[] Commands {
        get { return null; }
    }

    public IUnitController UnitController {
        get { return null; }
    }

    public INavMeshAgentController NavMeshAgentController {
        get { return null; }
    }

    /// <summary>
    /// 出現中かどうか
    /// </summary>
    public bool IsPop {
        get { return mIsPop; }
        set { mIsPop = value; }
    }

    /// <summary>
    /// プレイヤー用のインデックス
    /// </summary>
    public int Index {
        get { return mIndex; }
        set { mIndex = value; }
    }

    /// <summary>
    /// リポップのタイマー
    /// </summary>
    public float RepopCount {
        get { return mRepopCount; }
        // The setter adds instead of assigning: after writes of 0.02, 0.02 and 0.03 the getter
        // returns 0.07, and Initialize resets it to zero.
        set { mRepopCount += value; }
    }


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="pos">出現位置</param>
    /// <param name="callback">割った時のコールバック</param>
    public void Initialize( Vector3 pos, Action callback ) {
        // The same object is set up again after each break, so rotation and the respawn timer are
        // reset here.
        transform.localPosition = pos;
        transform.rotation = Quaternion.identity;
        mRepopCount = 0f;
        mBreakCallback = callback;
        SystemUtility.Activate( mShadow );
        // アニメーション初期化
        mAnimator.Play( ANIMATION_SWELL, 0, 0f );
        // Started by method name, so renaming SwellCoroutine stops the switch to idle; the object
        // must be active for Unity to run the coroutine.
        StartCoroutine( "SwellCoroutine" );
    }

    /// <summary>
    /// 西瓜を割る呼び出し
    /// </summary>
    public void BreakWatermelon() {
        // Does nothing until Initialize has stored a non-null callback; the callback is not
        // cleared, so callers guard with IsPop.
        if( mBreakCallback != null ) {
            mAnimator.CrossFade( ANIMATION_BREAK, Define.Action.TRANSITION_DURATION );
            StartCoroutine( "BreakCoroutine" );
            // One effect instance is moved to the melon before each play and reused for every
            // break.
            mEffectController.SetLocalPosition( transform.localPosition );
            mEffectController.Play( true, 0f );
            SoundManager.Instance.PlayOneShotSE( 9000400 );
            mBreakCallback();
        }
    }

    public void ShowOutline() {
    }
    public void HideOutline(){
    }

    /// <summary>
    /// 膨らみ始めから待機に移行するコルーチン
    /// </summary>
    IEnumerator SwellCoroutine() {
        // アニメーション開始時の開始時間を記録
        AnimatorStateInfo start_info = mAnimator.GetCurrentAnimatorStateInfo( 0 );
        // normalizedTime keeps growing past 1 on a looping clip, so one full cycle is the start
        // value plus 1: starting at 0.1, the switch comes at 1.1.
        float start_nomalized_time = start_info.normalizedTime;
        // While break is the current state, idle is not played and the loop keeps polling each
        // frame.
        while( true ) {
            AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo( 0 );
            // 1度ループしたら
            if( info.normalizedTime >= start_nomalized_time + 1f && info.shortNameHash != ANIMATION_BREAK ) {
                // 待機状態はループさせる
                mAnimator.Play( ANIMATION_IDLE );
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 割れたのに待機状態になったら割れアニメに戻すコルーチン
    /// </summary>
    IEnumerator BreakCoroutine() {
        // 待つ
        float delta_time = 0f;
        // Each pass waits three frames, puts break back if another state replaced it, and checks
        // again one frame later. Only three of the four waits add to delta_time, so at 0.02-second
        // frames a pass adds 0.06 and TIME_OUT of 1 takes about seventeen passes.
        while( true ) {
            // 無理矢理拡大処理が挟まっているようなので、フレーム待つ
            delta_time += Time.deltaTime;
            yield return null;
            delta_time += Time.deltaTime;
            yield return null;
            delta_time += Time.deltaTime;
            yield return null;

            AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo( 0 );
            if( info.shortNameHash != ANIMATION_BREAK ) {
                mAnimator.Play( ANIMATION_BREAK );
            }
            yield return null;

            info = mAnimator.GetCurrentAnimatorStateInfo( 0 );
            // 割れアニメもしくはタイマーがタイムアウトしたら
            if( info.shortNameHash == ANIMATION_BREAK || delta_time >= TIME_OUT ) {
                yield break;
            }
        }
    }

    private void Awake() {
        // The shadow starts hidden; Initialize shows it.
        mShadow = SystemUtility.CreateGameObject( Define.Character.SHADOW_RESOURCE_PATH, transform );
        SystemUtility.Deactivate( mShadow );
        mGameObject = SystemUtility.CreateGameObject( PATH, transform );
        mAnimator = mGameObject.GetComponent<Animator>();
        // エフェクト生成
        EffectFactory.Instance.Create( Define.Watermelon.HIT_EFFECT_ID, ( effect ) => {
            mEffectController = effect;
            mEffectController.Stop( false );
        });
    }
}

/*
 * Time bomb of the watermelon minigame. Awake requests the smoke and area effects and builds the
 * model with its Animator. Initialize places the bomb at its start point and sets its target. It
 * also starts a timer for the idle plus both shake durations, which ends in Explosion. Update
 * slides the bomb toward the target and then shows the area effect there; once it has stopped, it
 * switches shake animations by elapsed time. Explosion runs the stored callback, plays the smoke
 * and deactivates the bomb. OnDestroy removes both effects.
 */
using System;
using UnityEngine;

///
/// 爆弾管理
///
public class WatermelonTimeBombController : MonoBehaviour
{
    /// 爆弾モデルパス
    private static readonly string PATH = "Prefabs/Mgitem/mgitem_2020";

    /// 爆弾の回転角度
    private static readonly Vector3 ROTATION = new Vector3(0.0f, 210.0f, 0.0f);

    /// 動く前のデフォルト位置
    [SerializeField]
    private GameObject mStartPosition;

    [SerializeField]
    [Tooltip("Idle再生時間")]
    private float mIdleAnimationPlayTime;

    [SerializeField]
    [Tooltip("Shake1再生時間")]
    private float mShake1AnimationPlayTime;

    [SerializeField]
    [Tooltip("Shake2再生時間")]
    private float mShake2AnimationPlayTime;

    /// アニメーター
    private Animator mAnimator;

    /// 爆弾の目標位置
    private Vector3 mTargetPos;

    /// 爆発演出
    private EffectController mSmokeEffectController;

    /// 爆発判定エフェクト
    private static readonly int AREA_OF_EFFECT_ID = 200500060;
    /// <summary>
    /// Filled only by the Awake callback, and only with a non-null effect.
    /// </summary>
    private EffectController mAreaOfEffectController;

    /// 移動時かどうか
    private bool mIsMove;

    /// 爆発動作までの時間
    private WaitTimer mWaitTimer;

    /// 爆発時に呼ぶコールバック
    private System.Action mExplosionCallback;

    /// Idleアニメーション
    private static readonly int IDLE_ANIMATION_ID = Animator.StringToHash("mgitem_2020_idle");

    /// Shake1アニメーション
    private static readonly int SHAKE1_ANIMATION_ID = Animator.StringToHash("mgitem_2020_shake1");

    /// Shake2アニメーション
    private static readonly int SHAKE2_ANIMATION_ID = Animator.StringToHash("mgitem_2020_shake2");

    /// 経過時間
    private float mDeltaTime;

    /// モデル
    private GameObject mGameObject;

    ///
    /// 起動時処理
    ///
    void Awake()
    {
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            (int)Define.Effect.Id.CommonSmoke,
            EffectCallback,
            false);

        // エフェクト生成
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            AREA_OF_EFFECT_ID,
            (EffectController effect) =>
            {
                if(effect == null)
                {
                    return;
                }
                mAreaOfEffectController = effect;
                // Kept stopped until the bomb reaches its target in Update.
                mAreaOfEffectController.Stop(false);
            },
            false);

        // モデル生成
        mGameObject = SystemUtility.CreateGameObject(PATH, transform);
        // The Animator is taken from the root of the spawned model.
        mAnimator = mGameObject.GetComponent<Animator>();

        mWaitTimer = new WaitTimer();
    }

    ///
    /// 毎フレーム処理
    ///
    void Update()
    {
        // Reset in Initialize; it also counts while moving, so the movement time eats into the
        // idle phase.
        mDeltaTime += UnityEngine.Time.deltaTime;

        // The Explosion callback fires from inside this call when the total time runs out.
        mWaitTimer.Update();

        // 爆弾移動
        if(mIsMove)
        {
            // Each frame covers a fraction (deltaTime × BOMB_SPEED) of the remaining distance, so
            // the bomb slows near the target. That is why STOP_DISTANCE is needed to end the move.
            Vector3 pos = Vector3.Slerp(transform.position, mTargetPos, Time.deltaTime * Define.Watermelon.BOMB_SPEED);
            transform.position = pos;
            if(Vector3.Distance(transform.position, mTargetPos) <= Define.Watermelon.STOP_DISTANCE)
            {
                mIsMove = false;
                if(mSmokeEffectController != null)
                {
                    // Both effects are placed at the stop point; only the area effect plays now,
                    // and the smoke waits for Explosion.
                    mSmokeEffectController.SetPosition(transform.localPosition);
                }
                if(mAreaOfEffectController != null)
                {
                    mAreaOfEffectController.SetPosition(transform.localPosition);
                    mAreaOfEffectController.Play();
                }
            }
        }
        else  // 爆弾震え
        {
            // Shake2再生
            if(mDeltaTime >= mIdleAnimationPlayTime + mShake1AnimationPlayTime)
            {
                mAnimator.Play(SHAKE2_ANIMATION_ID);
            }
            // Shake1再生
            else if(mDeltaTime >= mIdleAnimationPlayTime)
            {
                mAnimator.Play(SHAKE1_ANIMATION_ID);
            }
        }
    }

    ///
    /// 破壊された際の処理
    ///
    void OnDestroy()
    {
        if(mAreaOfEffectController != null)
        {
            mAreaOfEffectController.Remove();
            mAreaOfEffectController = null;
        }
        if(mSmokeEffectController != null)
        {
            mSmokeEffectController.Remove();
            mSmokeEffectController = null;
        }
    }

    ///
    /// 初期化処理
    ///
    public void Initialize(Vector3 pos, System.Action callback)
    {
        transform.position = mStartPosition.transform.position;
        mTargetPos = pos;
        transform.rotation = Quaternion.Euler(ROTATION);
        mIsMove = true;
        // The fuse is the sum of the three animation times, e.g. 1 + 0.5 + 0.5 = 2 s; the timer
        // runs from Update, so setting the callback next is in time.
        mWaitTimer.Start(mIdleAnimationPlayTime + mShake1AnimationPlayTime + mShake2AnimationPlayTime, Explosion);
        mExplosionCallback = callback;
        mAnimator.Play(IDLE_ANIMATION_ID);
        mDeltaTime = 0.0f;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
            1000400);
    }

    ///
    /// 爆発する
    ///
    public void Explosion()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9001000);
        // The callback runs before the smoke plays and before the bomb is deactivated.
        mExplosionCallback();
        if(mSmokeEffectController != null)
        {
            mSmokeEffectController.Play();
        }
        // Deactivation stops Update; the effects stay until OnDestroy removes them.
        SystemUtility.Deactivate(this);
    }

    ///
    /// スイカが割られた
    ///
    public void BreakWatermelon()
    {

    }

    ///
    /// エフェクト取得時のコールバック
    ///
    private void EffectCallback(EffectController controller)
    {
        if(controller == null)
        {
            return;
        }

        mSmokeEffectController = controller;
        // Kept stopped until Explosion plays it.
        mSmokeEffectController.Stop(false);
    }
}

/*
 * Each instance is one target slot that holds four pre-built target models: normal, penalty, bonus
 * and bonus-time. One of them is current and is driven by up and down animations. Awake creates
 * the models, a hidden cursor and the hit effect. Initialize, called by the play state, maps each
 * type to its animator and to a state object whose TargetAction calls back into the play state.
 * SetTargetPopUp raises the chosen type. UpdateTarget, called each frame during a wave, lowers it
 * after its pop time, and a press while popped runs the type's action, lowers it and plays the hit
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 射的ターゲット床制御クラス
/// </summary>
public class ShootingTargetController : MonoBehaviour
{
    #region Define
    /// <summary>
    /// 待機アニメーションID
    /// </summary>
    private static readonly int DOWN_IDLE_ANIMATION = Animator.StringToHash("idle2");
    /// <summary>
    /// 上がるアニメーションID
    /// </summary>
    private static readonly int UP_ANIMATION = Animator.StringToHash("up");   
    /// <summary>
    /// エフェクトのオフセット値
    /// </summary>
    private static readonly Vector3 EFFECT_OFFSET = new Vector3(0, 0.7f, 0);
    /// <summary>
    /// エフェクトのオフセット値
    /// </summary>
    private static readonly Vector3 EFFECT_OFFSET_BONUS = new Vector3(0,1f,0);
    /// <summary>
    /// 通常ターゲットパス
    /// </summary>
    private static readonly string NORMAL_TARGET_PATH = "Prefabs/Mgitem/pre_mgitem_1000";
    /// <summary>
    /// ペナルティターゲットパス
    /// </summary>
    private static readonly string PENALTY_TARGET_PATH = "Prefabs/Mgitem/pre_mgitem_1010";
    /// <summary>
    /// ボーナスターゲットパス
    /// </summary>
    private static readonly string BONUS_TARGET_PATH = "Prefabs/Mgitem/pre_mgitem_1020";
    /// <summary>
    /// ボーナスタイムターゲットパス
    /// </summary>
    private static readonly string BONUS_TIME_TARGET_PATH = "Prefabs/Mgitem/pre_mgitem_1030";
    /// <summary>
    /// ターゲットに的ののおブジェクトのパス
    /// </summary>
    private static readonly string SIGHT_PATH = "Prefabs/Common/pre_ground_range";
    /// <summary>
    /// カーソルのくっつく位置の親のパス
    /// </summary>
    private static readonly string SIGHT_PARENT_PATH = "pre_mgitem_10{0}0/mgitem_10{0}/anchor";
    /// <summary>
    /// ターゲットが落ちるときのアニメーション
    /// </summary>
    public static readonly int DOWN_ANIMATION = Animator.StringToHash("down");
    #endregion
    #region Private
    /// <summary>
    /// 使用するボタンタイプ
    /// </summary>
    [SerializeField]
    private Define.Shooting.TargetButtonEnum mTargetButton;
    /// <summary>
    /// 通常ターゲットのアニメーター
    /// </summary>
    private Animator mNormalTargetAnimator;
    /// <summary>
    /// ボーナスターゲットのアニメーター
    /// </summary>
    private Animator mBonusTargetAnimator;
    /// <summary>
    /// ペナルティターゲットのアニメーター
    /// </summary>
    private Animator mPenaltyTargetAnimator;
    /// <summary>
    /// ボーナスタイムターゲットのアニメーター
    /// </summary>
    private Animator mBonusTimeTargetAnimator;
    /// <summary>
    /// 現在のターゲットアニメーター
    /// </summary>
    private Animator mCurrentTarget;
    /// <summary>
    /// ヒットエフェクトの情報
    /// </summary>
    private EffectController mEffectController;
    /// <summary>
    /// ターゲットタイプとアニメーターのデーター
    /// </summary>
    private Dictionary<Define.Shooting.TargetEnum, Animator> mTargetDic = new Dictionary<Define.Shooting.TargetEnum, Animator>();
    /// <summary>
    /// ターゲットタイプとステートのデータ
    /// </summary>
    private Dictionary<Define.Shooting.TargetEnum, ITargetState> mTargetStateDic = new Dictionary<Define.Shooting.TargetEnum, ITargetState>();
    /// <summary>
    /// 現在のステート
    /// </summary>
    private ITargetState mCurrentTargetState;
    /// <summary>
    /// ターゲット
    /// </summary>
    private Define.Shooting.TargetEnum mTarget;
    /// <summary>
    /// デルタ時間
    /// </summary>
    private float mDeltaTime;
    /// <summary>
    /// 的がポップするまでの時間
    /// </summary>
    private float mPopDeltaTime;
    /// <summary>
    /// カーソル
    /// </summary>
    private GameObject mCursor;
    #endregion

    /// <summary>
    /// ターゲットボタン製作
    /// </summary>
    public Define.Shooting.TargetButtonEnum TargetButton
    {
        get { return mTargetButton; }
    }
    /// <summary>
    /// 現在のターゲットのアニメーター情報
    /// </summary>
    public Animator CurrentTargetAnimator
    {
        get { return mCurrentTarget; }
    }
    /// <summary>
    /// ターゲットがポップしているのか
    /// </summary>
    public bool IsPop
    {
        get;
        set;
    }

    #region UnityMethod
    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        //エフェクト生成
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Shooting.HIT_EFFECT_ID,
            (EffectController effect) =>
            {
                mEffectController = effect;
                // Until this callback runs, mEffectController is null and PlayEffect skips the
                // effect.
                mEffectController.Stop();
            }
        );

        //ターゲットそれぞれのObject生成
        GameObject obj = SystemUtility.CreateGameObject(NORMAL_TARGET_PATH, transform);
        // GetComponentInChildren takes the first Animator found under each instantiated model.
        mNormalTargetAnimator = obj.GetComponentInChildren<Animator>();
        obj = SystemUtility.CreateGameObject(PENALTY_TARGET_PATH, transform);
        mPenaltyTargetAnimator = obj.GetComponentInChildren<Animator>();
        obj = SystemUtility.CreateGameObject(BONUS_TARGET_PATH, transform);
        mBonusTargetAnimator = obj.GetComponentInChildren<Animator>();
        obj = SystemUtility.CreateGameObject(BONUS_TIME_TARGET_PATH, transform);
        mBonusTimeTargetAnimator = obj.GetComponentInChildren<Animator>();
        //カーソル生成
        mCursor = SystemUtility.CreateGameObject(SIGHT_PATH, transform);
        // The cursor starts hidden, and only ShowCursor activates it.
        SystemUtility.Deactivate(mCursor);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(ShootingPlayState play)
    {
        //アニメーション初期化
        mNormalTargetAnimator.Play(DOWN_IDLE_ANIMATION);
        // All four models start in the down idle pose, so none is visible as raised before its
        // first pop.
        mBonusTargetAnimator.Play(DOWN_IDLE_ANIMATION);
        mPenaltyTargetAnimator.Play(DOWN_IDLE_ANIMATION);
        mBonusTimeTargetAnimator.Play(DOWN_IDLE_ANIMATION);

        //ターゲットとアニメーターを結びつける
        mTargetDic.Add(Define.Shooting.TargetEnum.Normal, mNormalTargetAnimator);
        mTargetDic.Add(Define.Shooting.TargetEnum.Penalty, mPenaltyTargetAnimator);
        mTargetDic.Add(Define.Shooting.TargetEnum.Bonus, mBonusTargetAnimator);
        mTargetDic.Add(Define.Shooting.TargetEnum.BonusTime, mBonusTimeTargetAnimator);

        //状態生成
        TargetNormalState normal_state = new TargetNormalState(play);
        TargetBonusState bonus_state = new TargetBonusState(play);
        // The penalty state keeps the slot's world position as it is at this moment and passes it
        // to the damage UI on every hit, so a later move of the slot does not change it.
        TargetPenaltyState penalty_state = new TargetPenaltyState(play,this.transform.position);
        TargetBonusTimeState bonustime_state = new TargetBonusTimeState(play);

        //ターゲットと状態を結びつける
        mTargetStateDic.Add(Define.Shooting.TargetEnum.Normal, normal_state);
        mTargetStateDic.Add(Define.Shooting.TargetEnum.Bonus, bonus_state);
        mTargetStateDic.Add(Define.Shooting.TargetEnum.Penalty, penalty_state);
        mTargetStateDic.Add(Define.Shooting.TargetEnum.BonusTime, bonustime_state);

        //初期化
        mCurrentTarget = SystemUtility.GetValue(mTargetDic, Define.Shooting.TargetEnum.Normal, null);
        mDeltaTime = 0f;
        mPopDeltaTime = 0f;
        IsPop = false;

    }

    /// <summary>
    /// ターゲット更新
    /// </summary>
    /// <param name="play">射的メインステート</param>
    public void UpdateTarget(ShootingPlayState play)
    {
        mDeltaTime += Time.deltaTime;
        // mPopDeltaTime is cleared by each SetTargetPopUp and measures how long the current target
        // has been up.
        mPopDeltaTime += Time.deltaTime;
        if(IsPop)
        {
            if (mTarget != Define.Shooting.TargetEnum.Bonus)
            {
                if (mPopDeltaTime >= Define.Shooting.POP_TIME)
                {
                    // Non-bonus types drop after POP_TIME whether or not they were hit.
                    TargetDown();
                }
            }
            else
            {
                if (mPopDeltaTime >= Define.Shooting.BONUS_POP_TIME)
                {
                    TargetDown();
                    // A bonus that times out unhit also clears the play state's normal-hit streak,
                    // so the streak must be built up again.
                    play.ResetTargetShootCount();
                }
            }
        }
        else
        {
            return;
        }
    }
    #endregion

    #region PublicMethod
    /// <summary>
    /// 入力イベント取得(ButtonDown)
    /// </summary>
    /// <param name="buttons">入力イベントモデル</param>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        //的がポップしていれば
        if (IsPop)
        {
            //状態の取得
            if (mCurrentTargetState != null)
            {
                //ターゲットの状態を行う
                mCurrentTargetState.TargetAction();
            }
            else
            {
                // With no state there is no action, and the target is neither lowered nor given an
                // effect.
                return;
            }

            //的を下げる
            TargetDown();
            //エフェクト再生
            PlayEffect();
        }
    }

    /// <summary>
    /// 的を上げる
    /// </summary>
    /// <param name="target_enum">的のタイプ</param>
    public void SetTargetPopUp(Define.Shooting.TargetEnum target_enum)
    {
        mTarget = target_enum;
        mCurrentTarget = SystemUtility.GetValue(mTargetDic, mTarget, null);
        // The chosen model becomes current and plays its up animation. Any earlier model is
        // expected to be down already, because the play state starts a wave only when every target
        // reports it is not popped.
        mCurrentTarget.Play(UP_ANIMATION);
        mCurrentTargetState = SystemUtility.GetValue(mTargetStateDic, mTarget, null);
        IsPop = true;
        // Resetting the pop timer here gives each pop its full POP_TIME or BONUS_POP_TIME.
        mPopDeltaTime = 0f;
    }

    /// <summary>
    /// ポップしている的を下げる
    /// </summary>
    public void TargetDown()
    {
        if(IsPop == false)
        {
            // Returning early makes repeated calls harmless, which matters because both the
            // timeout and a hit can call this.
            return;
        }
        IsPop = false;
        if(mCurrentTarget != null)
        {
            // The down animation restarts from its beginning on layer 0. Clearing the state means
            // a later press cannot act on a lowered target.
            mCurrentTarget.Play(DOWN_ANIMATION,0,0f);
            mCurrentTargetState = null;
        }
    }

    /// <summary>
    /// 銃を構えたとき予測エリアを表示する
    /// </summary>
    public void ShowCursor()
    {
        if(mCurrentTarget == null)
        {
            return;
        }
        // The target type's integer value fills both placeholders. For example, a value of 2 gives
        // "pre_mgitem_1020/mgitem_102/anchor".
        string path = string.Format(SIGHT_PARENT_PATH,(int)mTarget);
        Transform parent_trans = mCurrentTarget.gameObject.transform.Find(path);
        if (parent_trans != null)
        {
            // If the anchor is not found, the cursor keeps its previous parent and is placed at
            // that parent's origin.
            mCursor.transform.parent = parent_trans.transform;
        }
        mCursor.transform.localPosition = Vector3.zero;
        SystemUtility.Activate(mCursor);
    }

    /// <summary>
    /// 銃を構えるのを辞めたとき予測範囲表示を消す
    /// </summary>
    public void HideCursor()
    {
        SystemUtility.Deactivate(mCursor);
    }
    #endregion

    #region PrivateMethod
    /// <summary>
    /// エフェクトの再生
    /// </summary>
    private void PlayEffect()
    {
        if (mEffectController == null)
        {
            return;
        }
        if (mTarget != Define.Shooting.TargetEnum.BonusTime)
        {
            // Bonus-time hits use the higher offset. Both offsets are added to the slot's local
            // position.
            mEffectController.SetLocalPosition(transform.localPosition + EFFECT_OFFSET);
        }
        else
        {
            mEffectController.SetLocalPosition(transform.localPosition + EFFECT_OFFSET_BONUS);
        }
        mEffectController.Play(true);
    }

    /// <summary>
    /// ヒットするかどうか
    /// </summary>
    /// <returns>入力可能か</returns>
    private bool CanInput()
    {
        if(IsPop == false)
        {
            return false;
        }
        //ターゲットがポップしていたら
        if (mCurrentTarget.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            // Returns true only while the target is popped and layer 0's current animation has
            // played through at least once.
            return true;
        }

        return false;
    }
    #endregion
}

/*
 * Controls the player. The left stick moves the character relative to the camera through a
 * navigation agent, with both axes inverted while confused. The attack button plays a smash; when
 * it ends, the collision detector is asked what was touched and the nearest object is broken
 * through the group controller. AddSpeedLevel raises the speed level up to three, and each level
 * raises the speed multiplier and moves to the next effect; ResetSpeedLevel drops it back to zero.
 * Effects are created in Start, follow the body and head in LateUpdate and are removed in
 * OnDestroy.
 */
using UnityEngine;
using System;

public class WatermelonPlayerController : MonoBehaviour {
    /// <summary>
    /// 衝突検出を行うコンポーネント
    /// </summary>
    [SerializeField]
    CollisionDetector mCollisionDetector;

    [SerializeField]
    NavMeshAgentController mAgentController;
    /// <summary>
    /// 初期位置
    /// </summary>
    [SerializeField]
    GameObject mInitialPosition;
    /// <summary>
    /// 西瓜のグループコントローラ
    /// </summary>
    [SerializeField]
    WatermelonGroupController mWatermelonGroupController;
    /// <summary>
    /// ユニットコントローラ
    /// </summary>
    UnitController mUnitController;

    /// <summary>
    /// 移動方向を格納するベクター
    /// </summary>
    Vector3 mMoveDirection;
    /// <summary>
    /// 武器のロードなどを管理するクラス
    /// </summary>
    GameObjectLoadHelper mLoadHelper;
    /// <summary>
    /// 混乱状態のエフェクト
    /// </summary>
    EffectController mConfusionEffect;
    /// <summary>
    /// 移動速度
    /// </summary>
    float mSpeed;
    /// <summary>
    /// スピードレベル
    /// </summary>
    int mSpeedLevel;
    /// <summary>
    /// 現在のエフェクトのインデックス
    /// </summary>
    int mCurrentEffectIndex;
    /// <summary>
    /// エフェクト
    /// </summary>
    EffectController[] mSpeedUpEffects = new EffectController[Define.Watermelon.SPEED_LEVEL_MAX];
    /// <summary>
    /// 移動速度倍率
    /// </summary>
    float mSpeedUpRate;
    /// <summary>
    /// 頭のトランスフォーム
    /// </summary>
    Transform mHeadTransform;
    /// <summary>
    /// トランスフォーム
    /// </summary>
    Transform mTransform;
    /// <summary>
    /// 混乱状態か？
    /// </summary>
    bool mIsConfusion;
    /// <summary>
    /// 攻撃中かどうか
    /// </summary>
    bool mIsAxeDown;

    /// <summary>
    /// Set from outside; the smash uses it to reset the combo when nothing was hit. mUpRate is the
    /// step added to the speed multiplier per level.
    /// </summary>
    WatermelonPlayState mPlayState;
    float mUpRate;

    /// <summary>
    /// ユニットコントローラ
    /// </summary>
    public UnitController UnitController {
        get { return mUnitController; }
    }

    /// <summary>
    /// プレイヤーの移動速度
    /// </summary>
    public float Speed {
        get { return mSpeed; }
        set { mSpeed = value; }
    }
    /// <summary>
    /// 攻撃中かどうか
    /// </summary>
    public bool IsAxeDown {
        get { return mIsAxeDown; }
    }
    /// <summary>
    /// プレイ状態
    /// </summary>
    public WatermelonPlayState PlayState{
        get{ return mPlayState; }
        set{ mPlayState = value; }
    }

    public float UpRate {
        get { return mUpRate; }
        set { mUpRate = value; }
    }

    void Start() {
        // mUnitController is null until this runs, and PlayAction ignores calls made before then.
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter( 100, 0, transform );
        gameObject.AddComponent<FootStepController>();

        if( mCollisionDetector != null ) {
            mCollisionDetector.Initialize( transform, mUnitController ); 
        }
        mMoveDirection = Vector3.zero;
        // Warp places the agent at the start marker at once instead of walking there.
        mAgentController.Warp( mInitialPosition.transform.position, false );
        mIsAxeDown = false;
        mSpeedLevel = 0;
        mCurrentEffectIndex = 0;
        mSpeedUpRate = 1f;
        mHeadTransform = mUnitController.GetNode( UnitNodeHolder.TypeEnum.Head_Item_loc );
        mTransform = transform;
        SingletonMonoBehaviour<UnitFactory>.Instance.AddItem( Define.Item.ID_WOOD_ROD, UnitNodeHolder.TypeEnum.R_Item_loc, mUnitController, () => {
            mUnitController.ActivateItem( Define.Item.ID_WOOD_ROD );
        }, false );

        PlayAction( Define.Action.Id.SuikaIdle );
        // index is shared by the callbacks and moves on only for a non-null effect, so slots fill
        // in the order effects arrive, not by i.
        int index = 0;
        //エフェクトの生成
        for( int i = 0; i < mSpeedUpEffects.Length; i++ ) {
            EffectFactory.Instance.Create( Define.Watermelon.SPEED_UP_EFFECT_ID + i + 1, ( effect ) => {
                if( effect == null ) {
                    return;
                }
                mSpeedUpEffects[index] = effect;
                mSpeedUpEffects[index].Stop( false );
                index++;
            } );
        }
        EffectFactory.Instance.Create( Define.Watermelon.CONFUSION_EFFECT_ID, ( effect ) => {
            if( effect == null ) {
                return;
            }
            mConfusionEffect = effect;
            mConfusionEffect.Stop( false );
        } );
    }

    /// <summary>
    /// Runs after Update and animation each frame, so effects sit on this frame's final body and
    /// head positions.
    /// </summary>
    void LateUpdate() {
        // エフェクト位置をセットしている
        for( int i = 0; i < mSpeedUpEffects.Length; i++ ) {
            if( mSpeedUpEffects[i] != null ) {
                mSpeedUpEffects[i].SetPosition( mTransform.position );
            }
        }
        if( mConfusionEffect != null ) {
            mConfusionEffect.SetPosition( mHeadTransform.position );
        }
    }

    /// <summary>
    /// Finalize
    /// </summary>
    void OnDestroy() {
        for( int i = 0; i < mSpeedUpEffects.Length; i++ ) {
            if( mSpeedUpEffects[i] != null ) {
                mSpeedUpEffects[i].Remove();
            }
        }
        if( mConfusionEffect != null ) {
            mConfusionEffect.Remove();
        }
    }

    /// <summary>
    /// スティックが動いた時にコールされる
    /// </summary>
    public void InputAnalogStickLCallback( Vector2 state ) {
        // Stick input is ignored while smashing, and confusion mirrors it: (0.5, 1) becomes (-0.5,
        // 0, -1).
        if( mIsAxeDown ) {
            return;
        }

        if( !mIsConfusion ) {
            mMoveDirection.Set( state.x, 0f, state.y );
        } else {
            mMoveDirection.Set( -state.x, 0f, -state.y );
        }
        // 移動値を移動スピードに変更
        float rate = ConvertInputToRate( mMoveDirection );
        PlayAction( ConvertInputRateToAction( rate ) );
        Move( ConvertRateToSpeed( rate ) );
    }

    /// <summary>
    /// スティックがリリースされた時にコールされる
    /// </summary>
    public void InputAnalogStickLReleaseCallback() {
        if( mIsAxeDown ) {
            return;
        }

        PlayAction( Define.Action.Id.SuikaIdle );
    }

    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    /// <param name="buttons">ボタン</param>
    public void InputButtonDownCallback( InputButtonModel buttons ) {
        // One smash runs at a time: the start callback disables input, and input comes back only
        // when SmashEnd finishes and idle starts.
        if( buttons.Has( 12 ) && !mIsAxeDown ) {
            mIsAxeDown = true;
            // イベントをClearする
            mUnitController.ClearEvent();
            PlayAction( Define.Action.Id.SuikaSmash, () => {
                PlayAction( Define.Action.Id.SuikaSmashEnd, () => {
                    PlayAction( Define.Action.Id.SuikaIdle );
                    InputManager.Instance.EnableInput();
                } );
                // The attack flag clears when SmashEnd starts, while input stays off until
                // SmashEnd ends.
                mIsAxeDown = false;
                // The nearest touched object's Id goes to RemoveWatermelon as a slot or the gold
                // id; if nothing was touched, the swing is a miss.
                ICommandHolderObject[] commands = mCollisionDetector.CollidedObjects();
                if( commands != null ) {
                    mWatermelonGroupController.RemoveWatermelon( commands[CompDistance( commands )].Id );
                } else {
                    mPlayState.ResetCombo();
                    ResetSpeedLevel();
                }
            } ,() =>{
                InputManager.Instance.DisableInput();
            } );
        }
    }

    /// <summary>
    /// ボタンが離された時の処理
    /// </summary>
    /// <param name="buttons">ボタン</param>
    public void InputButtonUpCallback( InputButtonModel buttons ) {

    }

    /// <summary>
    /// アクションを実行する
    /// </summary>
    /// <param name="action_id">アクションの識別子</param>
    public void PlayAction( Define.Action.Id action_id, Action end_callback = null, Action start_callback = null ) {
        if( mUnitController == null ) {
            return;
        }
        mUnitController.PlayAction( action_id, Define.Action.TRANSITION_DURATION, end_callback, start_callback );
    }

    /// <summary>
    /// スピードを上げる
    /// </summary>
    public void AddSpeedLevel() {
        // Levels run 0 to 3, and at 3 the call returns with no sound. With UpRate 1.5 the
        // multiplier goes 1, 1.5, 3.0, 4.5, because level 1 replaces the base 1 and later levels
        // add to it. Level n plays effect n-1, so three effects must have loaded.
        if( mSpeedLevel != 3 ) {
            mSpeedLevel++;
        } else {
            return;
        }
        SoundManager.Instance.PlayOneShotSE( 7002200 );
        switch( mSpeedLevel ) {
                // 現在のスピードレベルによって処理を変更
                // 1~3であれば現在のエフェクトを再生する
            case 1:
                mSpeedUpEffects[mCurrentEffectIndex].Play( true );
                mSpeedUpRate = mUpRate;
                break;
            case 2:
                mSpeedUpEffects[mCurrentEffectIndex].Stop( false );
                mCurrentEffectIndex++;
                mSpeedUpEffects[mCurrentEffectIndex].Play( true );
                mSpeedUpRate += mUpRate;
                break;
            case 3:
                mSpeedUpEffects[mCurrentEffectIndex].Stop( false );
                mCurrentEffectIndex++;
                mSpeedUpEffects[mCurrentEffectIndex].Play( true );
                mSpeedUpRate += mUpRate;
                break;
        }
    }

    /// <summary>
    /// スピードレベルを0にリセットする
    /// </summary>
    public void ResetSpeedLevel() {
        mSpeedLevel = 0;
        // Stops the effect for the current level; at level 0 it stops effect 0 again.
        mSpeedUpEffects[mCurrentEffectIndex].Stop( false );
        mCurrentEffectIndex = 0;
        mSpeedUpRate = 1f;
    }

    /// <summary>
    /// 混乱状態開始
    /// </summary>
    public void StartConfusion() {
        mIsConfusion = true;
        mConfusionEffect.Play( true );
        SoundManager.Instance.PlayOneShotSE( 7002100 );
    }

    /// <summary>
    /// 混乱状態終了
    /// </summary>
    public void EndConfusion() {
        mIsConfusion = false;
        mConfusionEffect.Stop( true );
    }

    void Move( float speed ) {
        // Turns stick input into a world direction using the camera's rotation, flattened to the
        // ground and normalized.
        mMoveDirection = Camera.main.transform.TransformDirection( mMoveDirection );
        mMoveDirection.y = 0f;
        mMoveDirection.Normalize();
        Vector3 actual_speed = Vector3.zero;
        actual_speed = mMoveDirection * speed;
        transform.LookAt( transform.localPosition + mMoveDirection );
        // Scales by frame time unless the frame lasts a second or more; e.g. speed 4 over 0.02
        // seconds moves 0.08 units.
        actual_speed = 1f > Time.deltaTime ? actual_speed * Time.deltaTime : actual_speed;
        if( mAgentController != null ) {
            mAgentController.Move( actual_speed );
        }
    }

    private float ConvertInputToRate( Vector3 move_direction ) {
        // Squared lengths are compared, so input half as long as MAX_MOVEMENT gives 0.25, not 0.5;
        // anything past the maximum is capped at 1.
        float move_rate = move_direction.sqrMagnitude / Define.Character.Player.MAX_MOVEMENT.sqrMagnitude;
        if( move_rate > 1.0f ) {
            move_rate = 1.0f;
        }
        return move_rate;
    }

    private Define.Action.Id ConvertInputRateToAction( float rate ) {
        return Define.Action.Id.SuikaWalk;
    }

    private float ConvertRateToSpeed( float rate ) {
        // Tiers are tested from fastest down; with a RUN_RATE of 0.8 and a WALK_RATE of 0.2, a
        // rate of 0.5 walks.
        if( rate >= Define.Character.Player.RUN_RATE ) {
            return Define.Character.Player.RUN_SPEED * mSpeed * mSpeedUpRate;
        }
        if( rate >= Define.Character.Player.WALK_RATE ) {
            return Define.Character.Player.WALK_SPEED * mSpeed * mSpeedUpRate;
        }
        return Define.Character.Player.TIPTOE_SPEED * mSpeed * mSpeedUpRate;
    }

    int CompDistance( ICommandHolderObject[] objs ) {
        int index = 0;
        // -1 means no distance has been recorded yet; if every entry is null the method returns 0.
        float nearest = -1;
        if( objs == null ) {
            return index;
        }
        for( int i = 0; i < objs.Length; i++ ) {
            // nullチェック
            if( objs[i] == null ) {
                continue;
            }
            float dist = Vector3.Distance( transform.localPosition, objs[i].LocalPosition );
            // １個目か、距離が更新されていれば
            if( nearest < 0f || dist < nearest ) {
                nearest = dist;
                index = i;
            }
        }
        return index;
    }
}

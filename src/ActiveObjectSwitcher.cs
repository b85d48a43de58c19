/*
 * Swaps a pair of scene objects when something enters this switch's trigger: one object is shown
 * and faded from its current color to white, while another is faded toward a dark color and then
 * deactivated. Awake caches the materials and AffectedColorTone components under each object and
 * restores the hidden state recorded in the user's farm data. OnEnterExecute starts a fade,
 * records the switch in that farm data and resets mTime. Update advances mTime until it reaches 1,
 * and then End deactivates the faded-out object. A paired switcher is linked through
 * mRelationalSwitcher, and calling Stop on it cancels its running fade.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アクティブにするオブジェクト・非アクティブするオブジェクトをコントロールする為のスクリプト。
/// 衝突時にイベントを受けるのでトリガーになるコライダーの設置が必要。
/// 
/// 片方のアクティブのみを変更する事も出来る。
/// 
/// オブジェクト入れ替え用の衝突スイッチ
/// これの衝突スイッチはペアでしか使えない。
/// </summary>
[RequireComponent(typeof(Collider))]
public class ActiveObjectSwitcher :
    MonoBehaviour,
    ICollisionExecuteObject{
    
	#region Constant     
    
    /// <summary>
    /// アクティブにした時のゆっくり変化する時間(秒)。
    /// </summary>
    private const float FADE_TIME = 0.2f;
    
    /// <summary>
    /// Multiplier on Time.deltaTime in Update; mTime runs from 0 to 1, so a fade lasts about 1/5 =
    /// 0.2 seconds (at 60 fps each frame adds about 0.083, roughly 12 frames).
    /// </summary>
    private const float FADE_SPEED = 5f;

    /// <summary>
    /// Dark color applied to hidden objects, both as the target of a fade-out and when Awake or
    /// DeactivateObjectImmediately sets a hidden state.
    /// </summary>
    private static readonly Color MIN_COLOR = new Color( 0.17254902f, 0.12941177f, 0.12156863f );
    
    /// <summary>
    /// Target color of a fade-in and the color set by ActivateObjectImmediately.
    /// </summary>
    private static readonly Color MAX_COLOR = new Color( 1f, 1f, 1f );
	#endregion

	#region Field         

    /// <summary>
    /// Object shown by this switch; if null nothing is cached for it, mActivateMaterials stays null
    /// and every fade-in branch is skipped.
    /// </summary>
    [SerializeField]
    private GameObject mActivateObject;
       
    /// <summary>
    /// Object faded out and then deactivated by End; null disables the fade-out branches the same
    /// way.
    /// </summary>
    [SerializeField]
    private GameObject mDeactivateObject;
    
    //相対スイッチャー
    [SerializeField]
    private ActiveObjectSwitcher mRelationalSwitcher;
         
    // 初めから非アクティブな状態で状態を始める為に初期化を行うのかのフラグ。
    [SerializeField]
    private bool mDeactivateOnAwake;
              
    /// <summary>
    /// Materials of the renderers under mActivateObject, gathered once in Awake; null when there is
    /// no activate object.
    /// </summary>
    private Material[] mActivateMaterials;
    
    private Material[] mDeactivateMaterials;
        
    /// <summary>
    /// AffectedColorTone components under mActivateObject, given the same color as the materials on
    /// each update.
    /// </summary>
    private AffectedColorTone[] mActivateColorTones;
    
    private AffectedColorTone[] mDeactivateColorTones;
                
    // アクティブにした時の初めの＆終わりの色。
    private Color mActivateStartColor;
    
    private Color mActivateEndColor;

    // 非アクティブにした時の初めの＆終わりの色。
    private Color mDeactivateStartColor;
    
    private Color mDeactivateEndColor;
    
    /// <summary>
    /// Fade progress from 0 to 1, reset in OnEnterExecute and advanced in Update; used directly as
    /// the Lerp factor and the loss rate.
    /// </summary>
    private float mTime;
    
    /// <summary>
    /// True while Update is animating; Stop clears it and reports whether it was set.
    /// </summary>
    private bool mIsFading;
    
	#endregion

    #region Property

    /// プロパティ
    public GameObject ActivateObject {
        get { return this.mActivateObject; }
    }

    /// プロパティ
    public GameObject DeactivateObject {
        get { return this.mDeactivateObject; }
    }

    #endregion
    
	#region Miscellaneous Functions   

    /// <summary>
    /// Runs before any collision can trigger, so the cached arrays exist before OnEnterExecute and
    /// the Immediately methods test them against null.
    /// </summary>
    void Awake(){ 
        if( this.mActivateObject != null ){
            this.mActivateMaterials = this.GetAllMaterials( this.mActivateObject );
            this.mActivateColorTones = this.GetAllColorTone( this.mActivateObject );
            
            // ここで削除されていれば非表示
            if( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsDeactivateSwitchObject( this.mActivateObject.name ) ){
                // An object the farm data lists as deactivated starts hidden and dark with loss
                // rate 1, the same state a finished fade-out leaves.
                SystemUtility.Deactivate( this.mActivateObject );
                
                this.SetMaterialsProperty( this.mActivateMaterials, MIN_COLOR, 1f );
                this.SetColorToneProperty( this.mActivateColorTones, MIN_COLOR );
            }
        }
        
        if( this.mDeactivateObject != null ){
            this.mDeactivateMaterials = this.GetAllMaterials( this.mDeactivateObject );
            this.mDeactivateColorTones = this.GetAllColorTone( this.mDeactivateObject );
            
            // Awakeで非表示になる竈のためのギミックチェック
            if( this.mDeactivateOnAwake && this.mDeactivateMaterials != null &&
                !SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsActivateSwitchObject( this.mDeactivateObject.name ) ){

                // Runs only when mDeactivateOnAwake is set and the farm data has not recorded this
                // object's name as activated.
                SystemUtility.Deactivate( this.mDeactivateObject );
            
                this.SetMaterialsProperty( this.mDeactivateMaterials, MIN_COLOR, 1f );
                this.SetColorToneProperty( this.mDeactivateColorTones, MIN_COLOR );
            }
        }
    }

    /// <summary>
    /// While fading, moves mTime forward and blends both object sets. The &gt;= 1 check runs before
    /// the increment, so the last blended frame may use an mTime slightly over 1; Color.Lerp clamps
    /// its factor, and End runs on the following frame.
    /// </summary>
    void Update(){
        if( this.mIsFading ){            
            // 経過時間が規定値に達した
            if( this.mTime >= 1f ){
                this.End();                
                return;              
            }
            
            // 経過時間加算.
            this.mTime += Time.deltaTime * FADE_SPEED;
            
            // アクティブにする
            if( this.mActivateMaterials != null ){
                // Blends from the material color captured at trigger time toward white; at mTime
                // 0.5 the color is halfway between them.
                Color _color = Color.Lerp( this.mActivateStartColor, this.mActivateEndColor, this.mTime );
            
                this.SetMaterialsProperty( this.mActivateMaterials, _color, ( 1 - this.mTime ) );//alpha
                this.SetColorToneProperty( this.mActivateColorTones, _color );//alpha
            } 
            
            // 非アクティブにする
            if( this.mDeactivateMaterials != null ){
                Color _color = Color.Lerp( this.mDeactivateStartColor, this.mDeactivateEndColor, this.mTime );
            
                // The loss rate here equals mTime, the opposite of the activate side's 1 - mTime,
                // so the two objects move in opposite directions.
                this.SetMaterialsProperty( this.mDeactivateMaterials, _color, this.mTime );//alpha
                this.SetColorToneProperty( this.mDeactivateColorTones, _color );//alpha
            }
        }
    }
    #endregion
    #region Other Functions 

    /// <summary>
    /// アクティブ切り替えオブジェクトをすぐに作動させる。
    /// </summary>
    public void ActivateObjectImmediately(){
        // Does nothing when mActivateMaterials is null. Both this fade and the paired one are
        // stopped first, so Update cannot overwrite the colors set below.
        if( this.mActivateMaterials != null ){
            this.Stop();
            
            if( this.mRelationalSwitcher != null ){
                this.mRelationalSwitcher.Stop();
            }
        
            SystemUtility.Activate( this.mActivateObject );
            
            // White with loss rate 0 is the state a completed fade-in reaches.
            this.SetMaterialsProperty( this.mActivateMaterials, MAX_COLOR, 0f );
            this.SetColorToneProperty( this.mActivateColorTones, MAX_COLOR );
            
            SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
        }
    }
    
    /// <summary>
    /// 非アクティブ切り替えオブジェクトをすぐに作動させる。
    /// </summary>
    public void DeactivateObjectImmediately(){
        if( this.mDeactivateMaterials != null ){
            this.Stop();
                        
            if( this.mRelationalSwitcher != null ){
                this.mRelationalSwitcher.Stop();
            }
        
            // Colors are set before deactivation, leaving the dark, loss-rate-1 state that Awake
            // also uses.
            this.SetMaterialsProperty( this.mDeactivateMaterials, MIN_COLOR, 1f );
            this.SetColorToneProperty( this.mDeactivateColorTones, MIN_COLOR );

            SystemUtility.Deactivate( this.mDeactivateObject );
            
            SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
        }
    }

    /// <summary>
    /// 衝突時に呼ばれるメソッド。
    /// </summary>
    /// <param name="executor_tran">衝突する側のTransform</param>
    /// <param name="executor_unit">衝突する側のユニットコントローラー(is NULLable)</param>
    public void OnEnterExecute( Transform executor_tran, IUnitController executor_unit ){
        // すでに衝突済み
        if( this.mIsFading == true ){
            // Entries are ignored while this switch's own fade runs, so repeated trigger contacts
            // cannot restart it.
            return;
        }
        
        bool _isStop = false;
        
        // もし相対スイッチャーが設置されていて稼働中なら
        if( this.mRelationalSwitcher != null ){
            // _isStop is true only if the paired switcher was mid-fade. That cancels its animation
            // and makes both branches below run even when their visibility checks would skip them.
            _isStop = this.mRelationalSwitcher.Stop();
        }
        
        this.mIsFading = false;

        // アクティブにする
        if( this.mActivateMaterials != null ){
            // Without an interrupted partner, the fade-in runs only when the object is currently
            // hidden; entering again after it is shown does nothing.
            if( _isStop || !this.mActivateObject.activeInHierarchy ){
                SystemUtility.Activate( this.mActivateObject );
                
                // Needs at least one material under the object. Starting from the current color
                // lets an interrupted fade continue from where it stood.
                this.mActivateStartColor = this.mActivateMaterials[0].color;
                this.mActivateEndColor = MAX_COLOR;
                              
                this.mIsFading = true;
                
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddActivateSwitchObject( this.mActivateObject.name );
            }
        }
        
        // 非アクティブにする
        if( this.mDeactivateMaterials != null ){
            // The fade-out runs only on a visible object (or after an interrupted partner). The
            // object is activated here so the fade can be seen, and End deactivates it when mTime
            // reaches 1.
            if( _isStop || this.mDeactivateObject.activeInHierarchy ){
                SystemUtility.Activate( this.mDeactivateObject );
                
                this.mDeactivateStartColor = this.mDeactivateMaterials[0].color;
                this.mDeactivateEndColor = MIN_COLOR;
                
                this.mIsFading = true;
                
                // Recorded by object name, which Awake later checks; objects with the same name
                // share one entry.
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddDeactivateSwitchObject( this.mDeactivateObject.name );
            }
        }
        
        SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
        
        // If neither branch ran, mIsFading stays false and Update ignores mTime.
        this.mTime = 0f;
    }

    /// <summary>
    /// 衝突から抜けた時に呼ばれるメソッド。
    /// </summary>
    /// <param name="executor_tran">衝突から抜けた側のTransform</param>
    /// <param name="executor_unit">衝突から抜けた側のユニットコントローラー(is NULLable)</param>
    public void OnExitExecute( Transform executor_tran, IUnitController executor_unit ){}
    
    /// <summary>
    /// アニメーションが終了した時に呼ばれるメソッド。
    /// </summary>
    /// <returns>
    /// アニメーションの終了に成功したか。
    /// </returns>
    public bool Stop(){
        // Returns the previous fading flag, so a caller can tell whether an animation was actually
        // interrupted.
        bool _ret = this.mIsFading;

        this.mIsFading = false;

        return _ret;
    }
    
    /// <summary>
    /// 終了する。.
    /// </summary>
    private void End(){
        // Only the deactivate side needs finishing, because the activate object was already made
        // active when the fade started.
        this.mIsFading = false;
        
        if( this.mDeactivateObject != null ){
            SystemUtility.Deactivate( this.mDeactivateObject );
        }
        
        SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
    }
    
    /// <summary>
    /// Writes the color and the shader's loss-rate float into each material; the array must be
    /// non-null here, unlike the color-tone array below.
    /// </summary>
    private void SetMaterialsProperty( Material[] materials, Color color, float loss_rate ){
        for( int i = 0; i < materials.Length; ++i ){
            materials[i].color = color;
            materials[i].SetFloat( Define.Shader.Uniforms._LossRate, loss_rate );
        }
    }
    
    private void SetColorToneProperty( AffectedColorTone[] colortones, Color color ){
        if( colortones == null ){
            return;
        }
        
        for( int i = 0; i < colortones.Length; ++i ){
            colortones[i].ExternalColor = color;
        }
    }
    
    private Material[] GetAllMaterials( GameObject obj ){
        // GetComponentsInChildren skips inactive children by default, so only renderers active at
        // the time of the call are collected; Awake calls it before any deactivation.
        Renderer[] _renderer = obj.GetComponentsInChildren<Renderer>();
        
        if( _renderer == null ){
            return null;
        }
        
        List<Material> _materials = new List<Material>();
        
        for( int i = 0; i < _renderer.Length; ++i ){
            // Renderer.materials returns this renderer's own material instances, so color changes
            // do not reach other objects sharing the same material asset.
            _materials.AddRange( _renderer[i].materials );
        }
        
        return _materials.ToArray();
    }
    
    private AffectedColorTone[] GetAllColorTone( GameObject obj ){
        return obj.GetComponentsInChildren<AffectedColorTone>();
    }
    
	#endregion
}

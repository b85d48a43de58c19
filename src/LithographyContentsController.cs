/*
 * Hosts the lithography mini-game. Start wires input, opens the UI, initializes the background and
 * part group, builds the four states and enters Normal. It then connects the post effects and
 * shadow controller to the render textures and plays the BGM and a sound. Each frame and each
 * button or stick input is passed to the current state. States switch through ChangeStateCallback,
 * and the Normal and Select states receive this controller, so they share SelectPartIndex and
 * PutCount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リトグラフミニゲームコンテンツ管理クラス
/// </summary>
public class LithographyContentsController : MonoBehaviour
{
  // -----------------------------------------------------------------------
  // SerializeField
  // -----------------------------------------------------------------------
  [SerializeField]
  private LithographyCameraController       mCameraController            = null;
  [SerializeField]
  private SetupRenderingController          mSetupRenderingController   = null;
  [SerializeField]
  private OutlinePostEffectController       mOutlinePostEffectController = null;
  [SerializeField]
  private TopPostEffectController           mTopPostEffectController    = null;
  [SerializeField]
  private ColorToneController               mColotToneController        = null;
  [SerializeField]
  private ShadowPropertyController          mShadowPropertyController   = null;
  [SerializeField]
  private LithographyBGController           mBGController                = null;
  [SerializeField]
  private LithographyPartGroupController    mPartGroupController        = null;
                                            

  // -----------------------------------------------------------------------
  // field
  // -----------------------------------------------------------------------
  private LithographyUIController                                   mUIController       = null;
  /// <summary>
  /// Set to Normal in Start; Unity runs Start before the first Update, so it is set by the time
  /// Update forwards to it.
  /// </summary>
  private IMiniGameState                                            mCurrentState       = null;
  /// <summary>
  /// Filled once in Start with one instance per state; Dictionary.Add throws on a duplicate key, so
  /// that filling must happen only once.
  /// </summary>
  private Dictionary<Define.Lithography.StateEnum, IMiniGameState>  mState             = new Dictionary<Define.Lithography.StateEnum, IMiniGameState>();
  /// <summary>
  /// Index of the currently selected part, kept here so the Normal and Select states see the same
  /// value.
  /// </summary>
  private int                                                       mSelectPartIndex    = 0;
  private int                                                       mPutCount           = 0;

  //-----------------------------------------------------------------
  /// <summary>
  /// 選択状態にある部品番号
  /// </summary>
  public int SelectPartIndex
  {
    get { return this.mSelectPartIndex; }
    set { this.mSelectPartIndex = value; }
  }
  
  //-----------------------------------------------------------------
  /// <summary>
  /// 配置した部品数
  /// </summary>
  public int PutCount
  {
    get { return this.mPutCount; }
    set { this.mPutCount = value; }
  }

  // =================================================================
  // MonoBehavier 
  // =================================================================
  // --------------------------------
  // start.
  // --------------------------------
  private void Start()
  {
    // Regist Input Callback
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback   += this.InputButtonDownCallback;
    // Only button-down and left-stick events are registered, so the states' button-up and
    // stick-release callbacks are never called from here.
    SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += this.InputAnalogStickLCallback;

    // UIコントローラを得る
    this.mUIController    = SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.LithographyUI, null ) as LithographyUIController;

    // 初期化処理
    if( this.mBGController != null )
    {
      // The background and part group are initialized before the states are built, since the
      // states are handed the part controllers and the background controller.
      this.mBGController.Initialize();
    }

    if( this.mPartGroupController != null )
    {
      this.mPartGroupController.Initialize( this.mUIController );
    }


    //ステートを作っておく
    LithographyNormalState  normalState     = new LithographyNormalState( 
                                                this.mUIController, 
                                                this.mPartGroupController.PartControllers, 
                                                this.mBGController, 
                                                this.ChangeStateCallback, 
                                                this );
    // Normal and Select get the same part controllers, background and UI, so both work on one
    // shared set of parts.
    LithographySelectState  selectState     = new LithographySelectState( 
                                                this.mUIController, 
                                                this.mPartGroupController.PartControllers, 
                                                this.mBGController, 
                                                this.ChangeStateCallback, 
                                                this );
    LithographyGiveupState                      giveupState     = new LithographyGiveupState( this.ChangeStateCallback );
    LithographyCompletionState                  completionState = new LithographyCompletionState( this.ChangeStateCallback );

    this.mState.Add( Define.Lithography.StateEnum.Normal, normalState );
    this.mState.Add( Define.Lithography.StateEnum.Select, selectState );
    this.mState.Add( Define.Lithography.StateEnum.GiveupEvent, giveupState );
    this.mState.Add( Define.Lithography.StateEnum.CompletionEvent, completionState );

    // 最初のステートの状態へ
    this.mCurrentState = this.mState.GetValue( Define.Lithography.StateEnum.Normal ); 

    // 最初のステートを実行
    this.mCurrentState.BeginCallback();

    // Method groups are passed, so each controller fetches the textures through the delegate
    // instead of receiving them once.
    this.mOutlinePostEffectController.SetRenderTextureDelegate( this.mSetupRenderingController.GetRenderTextures );
    
    this.mTopPostEffectController.SetRenderTextureDelegate( this.mSetupRenderingController.GetRenderTextures );
  
    this.mShadowPropertyController.SetRenderTextureDelegate( this.mSetupRenderingController.GetShadowTexture );
    this.mShadowPropertyController.SetLightVPMatrixDelegate( this.mSetupRenderingController.GetShadowCameraVPMatrix );

    // Runs after both shadow delegates are set.
    this.mShadowPropertyController.UpdateTargets();

    // Runs after Normal's BeginCallback, so the count starts at zero whatever that call did.
    this.mPutCount = 0;

    SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm( 2002300, null );

    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( 6002900, null );
  }

  // --------------------------------
  // Update
  // --------------------------------
  private void Update()
  {
    this.mCurrentState.Update();
  }

  // =================================================================
  // private methods
  // =================================================================
  //-----------------------------------------------------------------
  /// <summary>
  /// 別のステートに変化
  /// </summary>
  private void ChangeStateCallback( Define.Lithography.StateEnum nextState )
  {
    // mCurrentState is switched before the new BeginCallback, so a state change requested from
    // inside BeginCallback ends the new state, not the old one.
    this.mCurrentState.EndCallback();
    this.mCurrentState = this.mState.GetValue( nextState );
    this.mCurrentState.BeginCallback();
  }

  #region Input Callback
  //-----------------------------------------------------------------
  /// <summary>
  /// ボタンが押された
  /// </summary>
  private void InputButtonDownCallback( InputButtonModel buttons )
  {
    this.mCurrentState.InputButtonDownCallback( buttons );
  }

  //-----------------------------------------------------------------
  /// <summary>
  /// アナログスティックが入力された
  /// </summary>
  private void InputAnalogStickLCallback( Vector2 state )
  {
    this.mCurrentState.InputAnalogStickLCallback( state );
  }
  #endregion
}

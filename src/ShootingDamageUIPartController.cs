/*
 * Pops up a penalty label over a world-space point and removes it after a fixed time. Initialize
 * looks up the scene canvas and UI camera by name, starts the pop animation, places the label over
 * the target and writes the penalty text. Update then adds up frame time and destroys the object
 * once Define.Shooting.DAMAGE_POP_TIME is reached.
 */
using UnityEngine;
using UnityEngine.UI;

// ダメージUI制御
public class ShootingDamageUIPartController : UIPartController {

  // ポップアニメーション
  readonly static int POP_ANIMATION = Animator.StringToHash( "UI_ShootingDamage_01_01" );

  // アニメーター
  [SerializeField]
  Animator mAnimator;
  // テキスト
  [SerializeField]
  Text mText;

  // 経過時間
  float mDeltaTime;

  // キャンバス
  Canvas mCanvas;
  // UIのカメラ
  Camera mUICamera;
  // RectTransform
  RectTransform mRectTransform;
  // アニメハンドル
  EventHandleableAnimator mEventHandleableAnimator;


  // 初期化処理
  /// <summary> 初期化 </summary>
  /// <param name="target_pos"> ターゲットとなるなるワールド座標 </param>
  public void Initialize( Vector3 target_pos ) {

    mRectTransform = gameObject.GetComponent<RectTransform>();

    // キャンバスとカメラの取得
    GameObject root = GameObject.Find( "Canvas" );
    // Both objects named here must exist in the scene. GameObject.Find returns null when nothing
    // matches, and the GetComponent call after it would then throw.
    mCanvas = root.GetComponent<Canvas>();

    root = GameObject.Find( "UICamera" );
    mUICamera = root.GetComponent<Camera>();

    // アニメーション再生
    SetOpenAnimationHash( POP_ANIMATION );

    // 時間初期化
    mDeltaTime = 0.0f;

    // 座標を合わせる
    Vector2 pos = Vector2.zero;

    Camera camera = Camera.main;
    RectTransform rect_parent = mCanvas.GetComponent<RectTransform>();
    // The target is converted in two steps. First it goes from world to screen through the main
    // camera, then from screen into the canvas rectangle's local space through the UI camera. This
    // places the label over the target even though the UI is drawn by a different camera.
    Vector2 ui_point = RectTransformUtility.WorldToScreenPoint( camera, target_pos );

    // The label's local Z is forced to 0 so it lies flat in the canvas plane.
    RectTransformUtility.ScreenPointToLocalPointInRectangle( rect_parent, ui_point, mUICamera, out pos );
    mRectTransform.localPosition = new Vector3( pos.x, pos.y, 0.0f );

    // テキスト設定
    mText.text = "-" + Define.Shooting.PENALTY_TIME_INCREMENT.ToString( "F0" ) + "'00";

  } // Initialize()


  // 定期更新
  void Update() {

    mDeltaTime += Time.deltaTime;

    if( mDeltaTime >= Define.Shooting.DAMAGE_POP_TIME ) {

      Destroy( gameObject );
      return;

    }

  }

}

/*
 * Watches the splash animator's base layer and runs two one-shot callbacks while the state
 * UI_Splash_01_05c is playing. The finish action runs on the first such frame. The close action
 * runs once that state's normalized time reaches 1. Each callback is cleared after running, so it
 * fires at most once per assignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// スプラッシュ画面用UI
public class SplashUIPartController : UIPartController {

  // アニメーター
  [SerializeField]
  Animator mAnimator;

  // ロードが完了した時に呼ばれるメソッド
  Action mFinishAction;
  // ロード画面を閉じる時に呼ばれるメソッド
  Action mCloseAction;


  // アニメーター
  public Animator Animator {
    get { return mAnimator; }
  }

  // ロード完了時メソッドの設定
  public Action FinishAction {
    set { mFinishAction = value; }
  }

  // ロード画面を閉じる時に呼ばれるメソッド
  public Action CloseAction {
    set { mCloseAction = value; }
  }


  // 更新処理
  void Update() {

    if( mAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "UI_Splash_01_05c" ) ) {

      // ラベルデータ初期化完了時
      if( mFinishAction != null ) {
        mFinishAction.Invoke();
        mFinishAction = null;
      }

      // アニメーション終了
      if( mCloseAction != null) {
        if( mAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ) {
          mCloseAction.Invoke();
          mCloseAction = null;
        }
      }
    }

  }
}

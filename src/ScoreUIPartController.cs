/*
 * Shows the current score and, unless the stored best is negative or practice mode is on, a
 * best-record line whose heading comes from the text master. Initialize has to run first;
 * UpdateText afterwards only rewrites the current score.
 */
using UnityEngine;
using UnityEngine.UI;

// スコア表示UI制御
public class ScoreUIPartController : UIPartController {

  // 現在のスコアテキスト
  [SerializeField]
  Text mCurrentScoreText;
  // 最高記録テキスト
  [SerializeField]
  Text mBestRecordText;
  // 最高記録オブジェクト
  [SerializeField]
  GameObject mBestRecordObject;
  // 最高記録(科目名)テキスト
  [SerializeField]
  Text mBestRecordSubjectText;


  // 初期化処理
  public void Initialize( int best_resord ) {

    mCurrentScoreText.text = "0";

    // プラクティスモードなら最高記録は表示しない
    if( best_resord < 0 || SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode ) {

      // A negative best record means there is nothing to show. The whole best-record object is
      // hidden, and its texts are left as they were.
      HideRecord();
      return;

    }

    // 最高記録初期化
    mBestRecordText.text = best_resord.ToString();
    mBestRecordSubjectText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1405_0006 );

  }

  // 更新処理
  public void UpdateText( int score ) {

    mCurrentScoreText.text = score.ToString();

  }

  // 記録を非表示にする
  void HideRecord() {
    SystemUtility.Deactivate( mBestRecordObject );
  }

}

/*
 * Keeps the shooting minigame's score, capped at MAX_SCORE, and shows it next to the first stored
 * shooting record as the best. Initialize resets the score to 0 and hides the best-record object
 * when that record is negative or practice mode is on. UpdateScore adds an increment and redraws
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;

// スコア表示UI制御
public class ShootingScoreUIPartController : UIPartController {

  // 最大画面表示＆最大スコア
  readonly static int MAX_SCORE = 999;

  // スコアテキスト
  [SerializeField]
  Text mScoreText;
  // 記録テキスト
  [SerializeField]
  Text mRecordText;

  // 最高記録オブジェクト
  [SerializeField]
  GameObject mBestRecordObject;
  // 最高記録(科目名)テキスト
  [SerializeField]
  Text mBestRecordText;

  // 現在のスコア
  int mScore;
  public int Score {
    get { return mScore; }
  }


  // 初期化処理
  public void Initialize() {

    // Entry 0 of ShootingRecords is the value displayed as the best record.
    int best_record = SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecords[0];

    // スコア初期化
    mScore = 0;
    mScoreText.text = mScore.ToString();

    // プラクティスモードなら最高記録は表示しない
    if( best_record < 0 || SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode ) {

      SystemUtility.Deactivate( mBestRecordObject );
      return;

    }

    // 最高記録初期化
    mBestRecordText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1405_0006 );

    mRecordText.text = best_record.ToString();

  }

  // スコア更新
  public void UpdateScore( int increment ) {

    mScore += increment;

    // Only the upper bound is clamped: 990 plus 20 becomes 999. A negative increment can still
    // lower the score.
    if( mScore > MAX_SCORE ) {
      mScore = MAX_SCORE;
    }

    mScoreText.text = mScore.ToString();

  }

}

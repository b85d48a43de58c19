/*
 * Drives the UI of the watermelon mini-game. Initialize creates the countdown, timer, score,
 * combo, result and button-grid parts, prepares each one and leaves the combo and result inactive.
 * During play the game forwards timer, bonus, score and combo updates through the public methods,
 * which skip a missing part. SetupResult hides the in-game parts, shows the result, and shows the
 * new-record badge when it was earned. ResultStateButtonGrid and OpenButtonGrid then hide the grid
 * and bring it back relabelled for the result screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WatermelonUIController : UIController {

	private CountDownUIPartController			mCountDownUIPartController;		// カウントダウン制御
	private TimerUIPartController				mTimerUIPartController;			// 制限時間制御
	private ScoreUIPartController				mScoreUIPartController;			// 現在のスコアを表示するやつ
	private ComboUIPartController				mComboUIPartController;			// イメージの連続割り性公を表示するやつ

	private ResultTypeBUIPartController			mResultUIPartController;		// リザルトで受けるコントローラ
	private ButtonGridUIPartController			mButtonGrid;					// ボタンガイドを行数で表示する

	private NewRecordUIPartController	mNewRecordUIPartController;		// 新記録

	//リストを作って消す時に全部不可視にしておく
	private List<UIPartController> mHideUIList = new List<UIPartController>();

	#region VirtualMethods
	public override void Initialize (UIArgument arg){

		mCountDownUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.MiniGameCountDown, transform ) as CountDownUIPartController;
		mTimerUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.MiniGameTime, transform ) as TimerUIPartController;
		mScoreUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.MiniGameScore, transform ) as ScoreUIPartController;
		mComboUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.MiniGameCombo, transform ) as ComboUIPartController;

		mResultUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.ResultTypeB, transform ) as ResultTypeBUIPartController;
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create ( Define.UI.PartTypeEnum.ButtonGrid, transform ) as ButtonGridUIPartController;

		AttachUIParts( mCountDownUIPartController );
		AttachUIParts( mTimerUIPartController );
		AttachUIParts( mResultUIPartController );
		AttachUIParts( mButtonGrid );

		// リストに入れる
		mHideUIList.Add(mCountDownUIPartController);
		// Together with the countdown part just added, the hide list holds the timer, score and
		// combo parts; HideMiniGameUI hides all four when the result is set up, while the result
		// and grid stay out of it.
		mHideUIList.Add(mTimerUIPartController);
		mHideUIList.Add(mScoreUIPartController);
		mHideUIList.Add(mComboUIPartController);

		if ( mCountDownUIPartController != null ){
			mCountDownUIPartController.Initialize();
		}

		// スコア表記
		if ( mScoreUIPartController != null ){
			// The score display starts from the first entry of WatermelonRecords, so that list
			// needs at least one element.
			mScoreUIPartController.Initialize(
				SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecords[0]
			);
		}

		// コンボ表記
		if ( mComboUIPartController != null ){
			mComboUIPartController.Initialize();
			// The combo starts deactivated and is activated by the first ComboUpdate.
			SystemUtility.Deactivate ( mComboUIPartController );
		}

		// タイマー表記
		if ( mTimerUIPartController != null ){
			mTimerUIPartController.Initialize( Define.MiniGameCommon.MiniGameEnum.Watermelon, true );
			mTimerUIPartController.BugRaceAnimation();
		}

		// リザルト
		if ( mResultUIPartController != null ){
			// リザルトの中身はリザルトコントローラのイニシャライズの中で作られる
			mResultUIPartController.Initialize();
			// The new-record badge is created under the result part's NewRecordTransform, so it
			// exists only if the result part was created; the result itself stays inactive until
			// SetupResult.
			mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.NewRecord, mResultUIPartController.NewRecordTransform) as NewRecordUIPartController;
			AttachUIParts(mNewRecordUIPartController);
			SystemUtility.Deactivate ( mResultUIPartController );
		}
		if ( mButtonGrid != null ) {
			// 備考を含めて、表示される上下左右のボタンと行に表記する軸の指定
			string[] text = new string[]{ SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.UI.ID_1406_0002 ) };
			// During play the grid shows one row, text ID_1406_0002 with button id 12;
			// OpenButtonGrid later gives it a row with button id 8.
			int[] button = new int[]{ 12 };
			mButtonGrid.Initialize();
			mButtonGrid.SetButtonInformations( text, button );
		}
	}
	#endregion // VirtualMethods

	/// <summary>
	/// ミニゲーム終了.
	/// </summary>
	public void EndMiniGame() {
		if ( mCountDownUIPartController != null ){
			mCountDownUIPartController.EndMiniGame( false );
		}
	}

	/// <summary>
	/// タイマー更新.
	/// </summary>
	/// <param name="time">Time.</param>
	public void UpdateTimer( float time ) {
		if ( mTimerUIPartController != null ){
			mTimerUIPartController.UpdateTimer( time );
		}
	}

	/// <summary>
	/// ボーナスステージ開始.
	/// </summary>
	public void BonusStartAnimation() {
		if ( mTimerUIPartController != null ){
			mTimerUIPartController.BonusStartAnimation();
		}

	}

	/// <summary>
	/// ボーナスステージ終了.
	/// </summary>
	public void BonusEndAnimation() {
		if ( mTimerUIPartController != null ){
			mTimerUIPartController.BonusEndAnimation();
		}
	}

	/// <summary>
	/// スコア更新
	/// </summary>
	/// <param name="score">Score.</param>
	public void ScoreUpdate( int score ) {
		if ( mScoreUIPartController != null ){
			mScoreUIPartController.UpdateText ( score );
		}
	}

	/// <summary>
	/// コンボ数の更新.
	/// </summary>
	/// <param name="combo">Combo.</param>
	public void ComboUpdate( int combo ){
		if ( mComboUIPartController != null ){
			// Each update activates the combo part again, because it starts deactivated and
			// HideCombo only hides its text.
			SystemUtility.Activate ( mComboUIPartController );
			mComboUIPartController.UpdateText ( combo );
		}
	}

	/// <summary>
	/// コンボ数の停止.
	/// </summary>
	public void HideCombo(){
		if ( mComboUIPartController != null ){
			mComboUIPartController.HideText();
		}
	}

	/// <summary>
	/// 結果発表の為の準備.
	/// </summary>
	/// <param name="current_rank">Current rank.</param>
	/// <param name="other_score">Other score.</param>
	/// <param name="other_year">Other year.</param>
	public void SetupResult( int current_rank, int other_score = -1, int other_year = -1 ){

		// In-game parts are hidden before the result appears; null entries are skipped.
		HideMiniGameUI();

		if ( mResultUIPartController != null ){
			SystemUtility.Activate ( mResultUIPartController );
			// current_rank is passed along with other_score and other_year, which are -1 when the
			// caller supplies none.
			mResultUIPartController.Setup ( 
				SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecords,
				SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecordYears,
				current_rank, other_score, other_year
			);
		}

		// new_recordは自己ベストに更新かつ1位のスコアが0ではない場合
		bool new_record = current_rank == 0 && SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecords[0] != SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecords[1] && SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.WatermelonRecords[0] != 0;

		// The badge shows only for rank 0 with a non-zero top score that differs from the second;
		// e.g. WatermelonRecords {80, 65} with rank 0 show it, while {65, 65} or {0, 0} hide it.
		if (new_record)
		{
			SystemUtility.Activate(mNewRecordUIPartController);		
		}
		else
		{
			SystemUtility.Deactivate(mNewRecordUIPartController);
		}
	}
	/// <summary>
	/// ボタングリッドを非表示にする
	/// </summary>
	public void ResultStateButtonGrid(){
		mButtonGrid.Hide();
	}
	public void OpenButtonGrid()
	{
		// ボタングリッドが存在していれば
		if (mButtonGrid != null)
		{
			// 備考を含めて、表示される上下左右のボタンと行に表記する軸の指定
			string[] text = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)};
			int[] button = new int[] { 8 };
			// The grid receives null arrays first, then the row for button 8 with text
			// ID_0000_0004, and is shown last so that it appears with the new row.
			mButtonGrid.SetButtonInformations(null, (int[])null);
			mButtonGrid.SetButtonInformations(text, button);
			mButtonGrid.Show();
		}
	}

	/// <summary>
	/// ミニゲームで使用するUIを非表示にする
	/// </summary>
	private void HideMiniGameUI() {
		// Indexed loop over the hide list; entries are null when the factory returned no part of
		// the expected type.
		for (int i = 0; i < mHideUIList.Count; i++) {
			if (mHideUIList[i] != null) {
				mHideUIList[i].Hide();
			}
		}
	}
}

/*
 * Drives the UI of a treasure mini-game. Initialize creates every part under this transform,
 * prepares each one and leaves the indicator, pickup icon and result hidden. During play the game
 * calls the public methods to forward timer, score, indicator and pickup-icon updates, and each
 * method returns early when its part is missing. At the end SetupResult hides the in-game parts
 * held in mHideUIList, fills and shows the result, and prepares the button grid hidden so that
 * OpenButtonGrid can reveal it later.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureUIController : UIController {
	// 以下、アタッチしているパーツ
	TimerUIPartController			mTimerController;					// タイマーのパーツ
	ScoreUIPartController			mScoreController;					// スコア表記のパーツ
	ItemSelectUIPartController		mItemSelectController;				// アイテムの表示
	CountDownUIPartController		mCountDownController;				// 開始時等のカウントダウン
	ButtonGridUIPartController		mButtonGrid;						// 各ボタンのガイド表記

	TreasureIndicatorUIPartController	mIndicatorController;			// 宝物発見位置を示すインジケータ
	TreasureGetUIPartController			mGetSignUIPartController;		// 取得したときに出るアイコン

	ResultTypeBUIPartController		mResultUIPartController;			// リザルト表記

	private NewRecordUIPartController	mNewRecordUIPartController;		// 新記録

	//リストを作って消す時に全部不可視にしておく
	private List<UIPartController> mHideUIList = new List<UIPartController>();

	#region VirtualMethods
	/// <summary>
	/// UI機能の初期化
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void Initialize( UIArgument arg ) {

		// The casts use "as", so a part of an unexpected type becomes null instead of throwing;
		// the null checks below rely on that.
		mTimerController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.MiniGameTime, transform ) as TimerUIPartController;
		mScoreController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.MiniGameScore, transform ) as ScoreUIPartController;
		mItemSelectController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.ItemSelect, transform ) as ItemSelectUIPartController;
		mCountDownController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.MiniGameCountDown, transform ) as CountDownUIPartController;
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.ButtonGrid, transform ) as ButtonGridUIPartController;

		mIndicatorController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TreasureIndicator, transform) as TreasureIndicatorUIPartController;
		mGetSignUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TreasureGet, transform) as TreasureGetUIPartController;

		mResultUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ResultTypeB, transform) as ResultTypeBUIPartController;

		AttachUIParts( mCountDownController );
		AttachUIParts( mTimerController );
		AttachUIParts( mItemSelectController );
		AttachUIParts( mScoreController );
		AttachUIParts( mButtonGrid );

		AttachUIParts(mIndicatorController);
		AttachUIParts(mGetSignUIPartController);

		AttachUIParts(mResultUIPartController);

		// Only these six in-game parts go into the hide list; the button grid and the result are
		// left out because SetupResult handles them itself after HideMiniGameUI runs.
		mHideUIList.Add(mTimerController);
		mHideUIList.Add(mScoreController);
		mHideUIList.Add(mItemSelectController);
		mHideUIList.Add(mCountDownController);
		mHideUIList.Add(mIndicatorController);
		mHideUIList.Add(mGetSignUIPartController);

		if ( mTimerController != null ) {
			mTimerController.Initialize( Define.MiniGameCommon.MiniGameEnum.Watermelon, true );
			mTimerController.BugRaceAnimation();
		}

		if ( mScoreController != null ) {
			// The score display starts from the first entry of TreasureRecords, so that list needs
			// at least one element before this screen opens.
			mScoreController.Initialize( SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecords[0] );
		}

		if ( mItemSelectController != null ) {
			mItemSelectController.Initialize();
			mItemSelectController.UpdateForcibly();
		}

		if ( mCountDownController != null ) {
			mCountDownController.Initialize();
		}

		if ( mButtonGrid != null ) {
			mButtonGrid.Initialize();
		}

		if (mIndicatorController != null) {
			mIndicatorController.Initialize();
			// The indicator stays hidden until SetIndicator supplies a position and calls Show.
			mIndicatorController.Hide();
		}

		if (mGetSignUIPartController != null) {
			mGetSignUIPartController.Initialize();
			// The pickup icon is deactivated here, not just hidden; ShowGetIcon activates it again
			// before it displays anything.
			SystemUtility.Deactivate(mGetSignUIPartController);
		}

		// リザルトコントローラの初期化
		if (mResultUIPartController != null) {
			// リザルトの中身はリザルトコントローラのイニシャライズの中で作られる
			mResultUIPartController.Initialize();
			// The new-record badge is created under the result part's NewRecordTransform, so it
			// exists only when the result part was created; SetupResult decides whether it is
			// shown.
			mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.NewRecord, mResultUIPartController.NewRecordTransform) as NewRecordUIPartController;
			AttachUIParts(mNewRecordUIPartController);
			SystemUtility.Deactivate(mResultUIPartController);
		}
	}
#endregion // VirtualMethods

	/// <summary>
	/// タイマー更新
	/// </summary>
	/// <param name="time">Time.</param>
	public void UpdateTimer( float time ) {
		if ( mTimerController != null ) {
			mTimerController.UpdateTimer( time );
		}
	}

	/// <summary>
	/// ミニゲーム終了.
	/// </summary>
	public void EndMiniGame() {
		if ( mCountDownController != null ) {
			mCountDownController.EndMiniGame( false );
		}
	}

	/// <summary>
	/// 次ラウンド.
	/// </summary>
	public void NextRound() {
		if ( mCountDownController != null ) {
			mCountDownController.NextRound();
		}
	}

	/// <summary>
	/// ボタンアイコンに対するインフォメーションの設定
	/// 1行で済む単純なボタン行の案内
	/// </summary>
	/// <param name="info_texts">Info texts.</param>
	/// <param name="buttons">Buttons.</param>
	public void SetButtonInfomations( string[] info_texts,  int[] buttons ) {
		if ( mButtonGrid == null ) {
			return;
		}

		// A null text or button array turns the grid off instead of being forwarded, e.g.
		// SetButtonInfomations(null, new[]{8}) deactivates it; two non-null arrays activate the
		// grid and are passed on.
		if( info_texts == null || buttons == null ){
			SystemUtility.Deactivate ( mButtonGrid );
			return;
		}

		SystemUtility.Activate( mButtonGrid );

		mButtonGrid.SetButtonInformations( info_texts, buttons );
		
	}

	/// <summary>
	/// スコアを更新する
	/// </summary>
	/// <param name="score">Score.</param>
	public void UpdateScore( int score ) {
		if ( mScoreController != null ) {
			mScoreController.UpdateText( score );
		}
	}
	
	/// <summary>
	/// 目印をUIにセットする
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetIndicator( Vector3 pos ) {
		if( mIndicatorController == null ){
			return;
		}

		// The position is applied first and Show follows, so each call both moves and reveals the
		// indicator; HideIndicator undoes only the reveal.
		mIndicatorController.SetIndicator(pos);
		mIndicatorController.Show();
	}

	/// <summary>
	/// インジケータを非表示にします
	/// </summary>
	public void HideIndicator() {
		if (mIndicatorController == null) {
			return;
		}

		mIndicatorController.Hide();
	}

	/// <summary>
	/// アイコンをセットして表示する
	/// </summary>
	public void ShowGetIcon(Define.Treasure.BornEnum type, Vector3 pos) {

		if (mGetSignUIPartController == null) {
			return;
		}

		// Activation has to come first because Initialize and HideGetIcon leave the icon
		// deactivated.
		SystemUtility.Activate(mGetSignUIPartController);

		mGetSignUIPartController.ShowGetIcon(type, pos);
	}

	/// <summary>
	/// アイコンを非表示にします
	/// </summary>
	public void HideGetIcon() {

		if (mGetSignUIPartController == null) {
			return;
		}

		SystemUtility.Deactivate(mGetSignUIPartController);
	}
	
	/// <summary>
	/// 結果発表状態にする
	/// </summary>
	public void SetupResult(int current_rank, int other_score = -1, int other_year = -1) {

		// In-game parts are hidden before the result is shown; null entries in the hide list are
		// skipped.
		HideMiniGameUI();

		if(mResultUIPartController != null){
			SystemUtility.Activate( mResultUIPartController );
			// The result receives the full treasure score list and its years along with
			// current_rank; other_score and other_year are -1 when the caller gives none.
			mResultUIPartController.Setup(SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecords, SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecordYears, current_rank, other_score, other_year);
		}

		// ボタングリッドが存在していれば
		if (mButtonGrid != null)
		{
			// The grid gets a single row, text ID_0000_0004 with button id 8, and is then
			// activated and hidden at once, so it is ready but invisible until OpenButtonGrid
			// calls Show.
			string[] text = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)};

			int[] button = new int[] { 8 };

			// 備考を含めて、表示される上下左右のボタンと行に表記する軸の指定
			SystemUtility.Activate(mButtonGrid);
			mButtonGrid.SetButtonInformations(text, button);
			mButtonGrid.Hide();
		}

		// new_recordは自己ベストに更新かつ1位のスコアが0ではない場合
		bool new_record = current_rank == 0 && SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecords[0] != SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecords[1] && SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TreasureRecords[0] != 0;

		// new_record holds only for rank 0 when the top score differs from the second and is
		// non-zero; e.g. records {150, 120} with rank 0 show the badge, while {120, 120} or {0, 0}
		// hide it.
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
	/// もう一度遊べるように、ボタングリッドを出現させる
	/// </summary>
	public void OpenButtonGrid() {

		if (mButtonGrid != null)
		{
			mButtonGrid.Show();
		}
	}

	/// <summary>
	/// ミニゲームで使用するUIを非表示にする
	/// </summary>
	private void HideMiniGameUI() {
		// Indexed loop over the list filled in Initialize; entries are null when the factory
		// returned no part of the expected type.
		for (int i = 0; i < mHideUIList.Count; i++) {
			if (mHideUIList[i] != null) {
				mHideUIList[i].Hide();
			}
		}
	}
}

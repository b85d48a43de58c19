
//------------------------------------------------------------
// 射的ミニゲームのUIを制御
//------------------------------------------------------------
public class ShootingUIController : UIController
{
	//--------------------------------------------
	//- メンバ変数
	//--------------------------------------------
	/// <summary>
	/// カウントダウンUIPartController
	/// </summary>
	private CountDownUIPartController mCountDownUIPartController = null;
	/// <summary>
	/// ShootingScoreUIPartController
	/// </summary>
	private ShootingScoreUIPartController mShootingScoreUIPartController = null;
	/// <summary>
	/// ButtonGridUIPartController
	/// </summary>
	private ButtonGridUIPartController mButtonGridUIPartController = null;
	/// <summary>
	/// TimerUIPartController
	/// </summary>
	private TimerUIPartController mTimerUIPartController = null;
	/// <summary>
	/// ResultUIPartController
	/// </summary>
	private ResultTypeBUIPartController mResultUIPartController = null;
	/// <summary>
	/// Game終了時に表示するButtonGroup
	/// </summary>
	private ButtonGridUIPartController mButtonGrid = null;
	/// <summary>
	/// NewRecordUIPartController
	/// </summary>
	private NewRecordUIPartController mNewRecordUIPartController = null;


	/// <summary>
	/// 非表示にするUIリスト
	/// </summary>
	private System.Collections.Generic.List<UIPartController> mHideUIList = new System.Collections.Generic.List<UIPartController>();

	//--------------------------------------------
	//- パブリック関数
	//--------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(UIArgument arg)
	{
		// 各ユーザーインターフェイスのロード
		mCountDownUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MiniGameCountDown, this.transform) as CountDownUIPartController;
		mShootingScoreUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShootingScore, this.transform) as ShootingScoreUIPartController;
		// Two ButtonGrid parts are made: this one guides play, and mButtonGrid below holds the
		// post-game guide.
		mButtonGridUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, this.transform) as ButtonGridUIPartController;
		mTimerUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MiniGameTime, this.transform) as TimerUIPartController;
		mResultUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ResultTypeB, this.transform) as ResultTypeBUIPartController;
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, this.transform) as ButtonGridUIPartController;

		// Only the timer, countdown and result parts are attached here; the new-record part is
		// attached later, and the score part and both button grids are never attached.
		AttachUIParts(mTimerUIPartController);
		AttachUIParts(mCountDownUIPartController);
		AttachUIParts(mResultUIPartController);

		// リザルト表示時に非表示にしたい物
		mHideUIList.Add(mCountDownUIPartController);
		// Each part in this list is hidden by HideMiniGameUI when the result appears; the result
		// part and the post-game grid are left out.
		mHideUIList.Add(mShootingScoreUIPartController);
		mHideUIList.Add(mButtonGridUIPartController);
		mHideUIList.Add(mTimerUIPartController);

		// 初期化
		if (mCountDownUIPartController != null)
		{
			mCountDownUIPartController.Initialize();
		}

		// 初期化
		if (mShootingScoreUIPartController != null)
		{
			mShootingScoreUIPartController.Initialize();
		}

		// 初期化
		if (mTimerUIPartController != null)
		{
			// Timer set up for the shooting mini game, and ShootingAnimation is started right
			// after.
			mTimerUIPartController.Initialize(Define.MiniGameCommon.MiniGameEnum.Shooting, true);
			mTimerUIPartController.ShootingAnimation();
		}

		// ボタンガイダンス
		if (mButtonGridUIPartController != null)
		{
			string[] texts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1401_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1401_0001) };
			// Labels and id arrays pair by position: the first label covers all movement buttons,
			// the second covers button 12 alone.
			int[][] button_ids = new int[][] { Define.MiniGameCommon.GetMovementButtons(), new int[] { 12 } };
			mButtonGridUIPartController.Initialize();
			mButtonGridUIPartController.SetButtonInformations(texts, button_ids);
		}

		// ResultUIのセットアップ
		if (mResultUIPartController != null)
		{
			mResultUIPartController.Initialize();
			// New Record
			mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.NewRecord, mResultUIPartController.NewRecordTransform) as NewRecordUIPartController;
			AttachUIParts(mNewRecordUIPartController);
			// The new-record part is created under the result part's NewRecordTransform, so it
			// sits inside the result, and the result part stays deactivated until SetupResult
			// activates it.
			SystemUtility.Deactivate(mResultUIPartController);
		}

		// ボタンガイド
		if (mButtonGrid != null)
		{
			var texts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };
			// The post-game guide has one label on button 8 and stays hidden until OpenButtonGrid
			// shows it.
			var button_ids = new int[] { 8 };
			mButtonGrid.Initialize();
			mButtonGrid.SetButtonInformations(texts, button_ids);
			mButtonGrid.Hide();
		}
	}

	/// <summary>
	/// ミニゲーム終了
	/// </summary>
	public void EndMiniGame()
	{
		// Forwards only to the countdown part; without it the call does nothing.
		if (mCountDownUIPartController != null)
		{
			// カウントダウンの終了
			mCountDownUIPartController.EndMiniGame(false);
		}
	}

	/// <summary>
	/// スコアの追加
	/// </summary>
	public void UpdateShootingScore(int increment)
	{
		if (mShootingScoreUIPartController != null)
		{
			// increment is passed to the score part, whose Score is what GetScore returns.
			mShootingScoreUIPartController.UpdateScore(increment);
		}
	}

	/// <summary>
	/// タイマーの更新
	/// </summary>
	public void UpdateTimer(float time)
	{
		if (mTimerUIPartController != null)
		{
			mTimerUIPartController.UpdateTimer(time);
		}
	}

	/// <summary>
	/// ボーナス加点の簡易アニメーション再生
	/// </summary>
	public void BonusImageActivate(int bonus_count)
	{
		// This and the other bonus methods below forward only to the timer part and do nothing
		// when it is missing.
		if (mTimerUIPartController != null)
		{
			// bonus_count is passed unchanged to the timer part.
			mTimerUIPartController.SetActiveBonusObject(bonus_count);
		}
	}

	/// <summary>
	/// ボーナス加点の簡易アニメーションのリセット
	/// </summary>
	public void ResetBonusImage()
	{
		if (mTimerUIPartController != null)
		{
			mTimerUIPartController.ResetBonusObject();
		}
	}

	/// <summary>
	/// ボーナスタイム開始のアニメーション
	/// </summary>
	public void SetBonusTime()
	{
		if (mTimerUIPartController != null)
		{
			mTimerUIPartController.BonusStartAnimation();
		}
	}

	/// <summary>
	/// ボーナスタイム終了のアニメーション
	/// </summary>
	public void EndBonusTime()
	{
		if (mTimerUIPartController != null)
		{
			mTimerUIPartController.BonusEndAnimation();
		}
	}

	/// <summary>
	/// エネミーにダメージを与えた時のUIを生成
	/// </summary>
	public void CreateDamageUI(UnityEngine.Vector3 pos)
	{
		// Each call creates a new damage part under this controller and places it at pos; this
		// controller keeps no reference to it.
		ShootingDamageUIPartController ui = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShootingDamage, this.transform) as ShootingDamageUIPartController;
		ui.Initialize(pos);
	}

	/// <summary>
	/// ミニゲームのスコアを返す
	/// </summary>
	public int GetScore()
	{
		// A missing score part gives a score of 0.
		return mShootingScoreUIPartController != null ? mShootingScoreUIPartController.Score : 0;
	}

	/// <summary>
	/// Result画面の表示を行う
	/// </summary>
	public void SetupResult(int current_rank, int other_score = -1, int other_year = -1)
	{
		// Play UI is hidden first, then the result part is activated and filled.
		HideMiniGameUI();

		// ランキングデータ
		if (mResultUIPartController != null)
		{
			SystemUtility.Activate(mResultUIPartController);
			// Setup receives the full shooting record table and record years together with
			// current_rank; other_score and other_year default to -1.
			mResultUIPartController.Setup(SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecords, SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecordYears, current_rank, other_score, other_year);
		}

		// NewRecord
		if (current_rank == 0 &&
			SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecords[0] != SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecords[1] &&
			SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.ShootingRecords[0] != 0)
		{
			// Reached only when current_rank is 0 and the top record is non-zero and differs from
			// the second. Records of 120 and 90 with rank 0 show the badge; records of 90 and 90,
			// or a top record of 0, hide it.
			SystemUtility.Activate(mNewRecordUIPartController);
		}
		else
		{
			SystemUtility.Deactivate(mNewRecordUIPartController);
		}
	}

	/// <summary>
	/// Game終了後の操作説明の表示
	/// </summary>
	public void OpenButtonGrid()
	{
		if (mButtonGridUIPartController != null)
		{
			// The play guide is hidden and the post-game guide is shown, swapping which of the two
			// grids is visible.
			mButtonGridUIPartController.Hide();
		}

		if (mButtonGrid != null)
		{
			mButtonGrid.Show();
		}
	}

	/// <summary>
	/// リザルト表示時に不必要なUIを非表示にする処理
	/// </summary>
	private void HideMiniGameUI()
	{
		// Calls Hide on each part in mHideUIList in the order they were added; the list is filled
		// once in Initialize.
		for (int i = 0; i < mHideUIList.Count; i++)
		{
			if (mHideUIList != null)
			{
				mHideUIList[i].Hide();
			}
		}
	}
}

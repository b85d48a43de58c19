/*
 * Shows the final treasure result and leads the player out of the mini game. On entry it fetches
 * the treasure UI, offers the score to the record model and sets up the result display from the
 * returned rank. It also disables input and plays a sound. Once END_STAY_TIME has passed, Update
 * enables input and opens the button grid. After that, a press of button 8 runs the exit sequence
 * once: it restores the farm inventory, fades out all playing BGM, may register a carnival exhibit
 * and queue its end event, then loads the event scene if an event is queued and the farm
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// リザルトUI状態通信クラス
/// </summary>
public class TreasureResultUIState : IMiniGameState
{
	#region フィールド
	TreasureContentsController mContentsController;
	TreasureUIController mUIController;
	/// <summary>
	/// Set by the first accepted press, so the exit sequence runs once even if the button is
	/// pressed again before the scene changes.
	/// </summary>
	bool mIsFadeStart;
	float mDeltaTime;
	#endregion フィールド

	#region 関数
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="controller">管理コントローラ</param>
	public TreasureResultUIState(TreasureContentsController controller)
	{
		mContentsController = controller;
	}

	/// <summary>
	/// 状態開始コールバック
	/// </summary>
	public void BeginCallback()
	{
		mUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TreasureUI) as TreasureUIController;
		// フラグをセット
		mIsFadeStart = false;
		mDeltaTime = 0f;

		// ランキングの集計
		int rank = SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TryTreasureRecord(mContentsController.Score);
		if (rank != -1)
		{
			// Any rank other than -1 passes -1 for both score and year and asks the record model
			// to sort. A rank of -1 passes the score and the in-game year instead.
			mUIController.SetupResult(rank, -1, -1);
			SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.CanSortTreasureScore();
		}
		else
		{
			mUIController.SetupResult(rank, mContentsController.Score, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year);
		}

		// 入力を無効化
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

		// 効果音
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000900);
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// 経過時間を計測
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME)
		{
			// Input has stayed disabled since BeginCallback and is enabled here together with the
			// button grid.
			SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
			mUIController.OpenButtonGrid();
		}
	}
	/// <summary>
	/// 状態終了コールバック
	/// </summary>
	public void EndCallback()
	{
	}

	/// <summary>
	/// ボタン押下コールバック
	/// </summary>
	/// <param name="buttons">押されているボタン情報のモデル</param>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// 農場シーンへ戻る
		if(buttons.Has(8) && !mIsFadeStart)
		{
			// フェードを差し込む
			mIsFadeStart = true;
			// 農場のインベントリに戻す
			SingletonMonoBehaviour<UserManager>.Instance.User.ChangeFarmInventory();

            // 再生中のBGM(アンビエント)をフェード
            int[] key_array = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
			// Every BGM key reported as playing fades over END_STAY_TIME, the same span used for
			// the result wait.
			for(int i = 0 ; i < key_array.Length ; i++)
			{
				SingletonMonoBehaviour <SoundManager>.Instance.FadeOut(key_array[i], Define.MiniGameCommon.END_STAY_TIME, true);
			}

			// カーニバル用のフラグを立てる
			if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId != -1)
			{
				// 出展を登録して終了イベントを着火
				SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit(-1, mContentsController.Score);
				// Runs only when carnival data exists and its end event id is not -1. The queue
				// check below then chooses between the event scene and the farm scene.
				SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId);
			}

			// イベントが積まれていればそちらへ
			if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
			{
                // A queued event takes priority. The player's initial position is reset only on
                // the farm path.
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
			}
			// 農場へ戻る
			else
			{
				// 初期位置に戻す
				SingletonMonoBehaviour<UserManager>.Instance.User.ResetPlayerInitialPosition();
				// 農場シーンへ
				SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm(Define.System.Save.SlotEnum.None);
			}
		}
	}
	/// <summary>
	/// ボタン解放コールバック
	/// </summary>
	/// <param name="buttons">押されているボタン情報のモデル</param>
	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}
	/// <summary>
	/// 何もしなかったときに呼ばれるコールバック
	/// </summary>
	/// <param name="state">Left Analog Stick の入力情報</param>
	public void InputAnalogStickLCallback(Vector2 state)
	{
	}
	/// <summary>
	/// 入力を何も受け付けていないときに呼ばれるコールバック
	/// </summary>
	public void InputAnalogStickLReleaseCallback()
	{
	}

	#endregion 関数
}

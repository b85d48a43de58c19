/*
 * The boost state for the player's horse. Entering plays the dash effect and sound, switches to
 * the gallop animation and sets the controller's acceleration timer. Updates, input, hurdle hits
 * and horse contacts are handed to the registered Run state, so steering works the same while
 * boosting. After ACC_TIME of elapsed time the horse returns to Run.
 */
using UnityEngine;

/// <summary>
/// [Player]ダッシュ状態
/// </summary>
public class HorseRacePlayerStateAcc : IHorseRacePlayerState
{
	/// <summary>
	/// 経過時間
	/// </summary>
	private float mDeltaTime;

	private HorseRaceContentsController mContentsController; 

	private HorseRacePlayerController mPlayerController; 

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRacePlayerStateAcc(HorseRaceContentsController contents_controller, HorseRacePlayerController player_contrller)
	{
		mContentsController = contents_controller;
		mPlayerController = player_contrller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// ダッシュエフェクト再生(この中で馬と騎手の両方のアクションが変わる)
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.Effect.Id.HorseRaceDash,
			(effect) =>
			{
				effect.transform.SetParent(mPlayerController.transform, false);
			}
		);

		mPlayerController.ChangeAction(Define.Action.Id.Gallop);
		// CalcMove uses AccSpeed while AccTime is above zero, and zeroing DecTime cancels any
		// slowdown still in progress.
		mPlayerController.AccTime = HorseRaceHorseController.ACC_TIME;
		mPlayerController.DecTime = 0f;
		mDeltaTime = 0.0f;

		// ダッシュSE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mContentsController.DashSE);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// 先行して値を計算しておく(被りを防ぐ)
		IHorseRacePlayerState state = mPlayerController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		// Running the Run state's update first keeps movement and its checks the same as normal
		// running, before this state's own timer is checked.
		state.Update();

		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= HorseRaceHorseController.ACC_TIME)
		{
			mPlayerController.ChangeState((int)Define.HorseRace.HorseStateEnum.Run);
		}
	}
	
	/// <summary>
	/// ステート終了時コールバック
	/// </summary>
	public void EndCallback()
	{
		
	
	}
	
	/// <summary>
	/// 入力コールバック
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// 走りと共通処理
		IHorseRacePlayerState state = mPlayerController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		state.InputButtonDownCallback(buttons);
	}

	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHurdle()
	{
		// 入力しない限り回避スタートしないない
	}
	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHorse()
	{
		// 入力しない限り回避スタートしないない
	}

	/// <summary>
	/// 減速を試みる
	/// </summary>
	public bool Decelerate()
	{
		// 走りと共通処理
		IHorseRacePlayerState state = mPlayerController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		// The Run state's result is ignored and true is returned. The horse controller therefore
		// always plays the hurdle sound, and the trigger always breaks the hurdle while boosting.
		state.Decelerate();

		return true;
	}

	/// <summary>
	/// ジャンプ成功エリア
	/// </summary>
	public void SetJumpSuccessArea()
	{
	}
	
	/// <summary>
	/// ジャンプチェックエリア
	/// </summary>
	public void SetJumpCheckArea()
	{
	}
	
	/// <summary>
	/// 馬同士の衝突
	/// </summary>
	public void HorseCollision(Collider other)
	{
		// 走りと共通処理
		IHorseRacePlayerState state = mPlayerController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		state.HorseCollision(other);
	}

	/// <summary>
	/// にんじんとの衝突
	/// </summary>
	public bool CarrotCollision(Collider other)
	{
		// 今回は重ね掛け出来る仕様で実装する
		mPlayerController.ChangeState((int)Define.HorseRace.HorseStateEnum.Acc);

		// にんじん非表示
		SystemUtility.Deactivate(other.gameObject);

		// Re-entering Acc restarts this instance, resetting the elapsed time and AccTime to a full
		// boost. Returning true makes the controller play the carrot sound.
		return true;
	}
}

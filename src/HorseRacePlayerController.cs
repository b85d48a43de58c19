/*
 * The player-controlled horse. Initialize extends the base setup with the player's name, the full
 * set of player states, the rider and the icon. Update drives the current state each frame, points
 * the camera at the horse, keeps the rider on it and blinks the model while a slowdown runs.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの馬コントローラー
/// </summary>
public class HorseRacePlayerController : HorseRaceHorseController
{
	[SerializeField]
	/// <summary>
	/// カメラコントローラー
	/// </summary>
	private HorseRaceCameraController mCameraController = null;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public new void Initialize(int animal_id, HorseRaceBGController bg_controller, HorseRaceUIController ui_controller)
	{
		// This method hides the base one with new, so it only runs when called through a
		// HorseRacePlayerController reference.
		base.Initialize(animal_id, bg_controller, ui_controller);

		IsPlayer = true;

		// ユーザー名
		Name = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Name;

		// 各種ステートを登録
		// 待機
		States.Add((int)Define.HorseRace.HorseStateEnum.Idle, new HorseRacePlayerStateIdle(this));
		// 走る
		States.Add((int)Define.HorseRace.HorseStateEnum.Run, new HorseRacePlayerStateRun(this));
		// 加速
		States.Add((int)Define.HorseRace.HorseStateEnum.Acc, new HorseRacePlayerStateAcc(mContentsController,this));
		// 減速
		States.Add((int)Define.HorseRace.HorseStateEnum.Dec, new HorseRacePlayerStateDec(this));
		// ジャンプ
		States.Add((int)Define.HorseRace.HorseStateEnum.Jump, new HorseRacePlayerStateJump(mContentsController,this));
		// 右移動
		States.Add((int)Define.HorseRace.HorseStateEnum.MoveR, new HorseRacePlayerStateMoveRight(this));
		// 左移動
		States.Add((int)Define.HorseRace.HorseStateEnum.MoveL, new HorseRacePlayerStateMoveLeft(this));
		// ゴール
		States.Add((int)Define.HorseRace.HorseStateEnum.Stop, new HorseRaceHorseStateStop(this));

		// The first state is set directly because ChangeState ignores calls while no state is
		// current. The Idle2 animation it requests does nothing yet, since the rider does not
		// exist; SetupRider below creates the rider and plays Idle itself.
		mCurrentState = SystemUtility.GetValue(States,(int)Define.HorseRace.HorseStateEnum.Idle);
		mCurrentState.BeginCallback();

		// ブリンク周期
		mBlinkTime = 0.0f;

		// 騎手
		SetupRider(Define.Character.Id.Nobita);
		
		// ミニゲームのアイコン
		IconId = Define.BugRace.NOBITA_SPRITE_ID;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private
		void Update()
	{
		if (mCurrentState == null)
		{
			return;
		}

		mCurrentState.Update();

		// カメラの追尾位置をフィールド上の馬の位置に補正する
		mCameraController.SetLookAtPos(base.transform.localPosition + Define.BugRace.CAMERA_OFFSET);

		// 騎手の位置を馬に合わせる
		SyncRiderPosition();

		// 一定周期で表示を変更 
		if(DecTime > 0f)
		{
			// While DecTime is above zero the model flips every 0.05 seconds. Once it runs out,
			// the model is forced back on if the last flip left it hidden.
			mBlinkTime += Time.deltaTime;
			if (mBlinkTime >= 0.05f)
			{
				mBlinkTime = 0.0f;

				// 反転
				ReverseRender();
			}
		}
		else
		{
			// 表示に戻す
			if(IsRendererOn() == false)
			{
				ReverseRender(true);
			}
		}
	}

	/// <summary>
	/// ジャンプ状態か判定
	/// </summary>
	public override bool IsJumpState()
	{
		return (mCurrentState == States[(int)Define.HorseRace.HorseStateEnum.Jump]);
	}
}

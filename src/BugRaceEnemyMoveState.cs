/*
 * Moves an enemy at normal speed for one second, then returns it to the Input state. The
 * constructor requests a dash effect asynchronously and keeps it stopped. BeginCallback starts the
 * walk animation and places that effect at the enemy, Update translates the enemy and sways its
 * model, and EndCallback switches back to idle and stops the effect. In this state the effect is
 * only positioned and never played.
 */
using System;
using static Define.BugRace;
using UnityEngine;

/// <summary>
/// バグレースエネミーの移動時ステート
/// </summary>
public class BugRaceEnemyMoveState : IBugRaceEnemyState 
{
	// Private メンバ変数
	private Action<EnemyStateEnum> mChangeStateCallback;
	private BugRaceEnemyController mBugRaceEnemyController;
	private float mDeltaTime;
	private UnitController mUnitController;
	private EffectController mEffectController = null;
	private Transform mChildTran;
	private float mAngle;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRaceEnemyMoveState(Action<EnemyStateEnum> state_callback , Action ranking_callback, BugRaceContentsController.EnemyAIParameterDesc parameter,BugRaceEnemyController controller, UnitController unit_controller)
	{
		mChangeStateCallback = state_callback;
		mBugRaceEnemyController = controller;
		mUnitController = unit_controller;
		mChildTran = mUnitController.gameObject.transform;
		mAngle = 0.0f;
		
		// The effect arrives through this callback, so mEffectController stays null until the
		// factory invokes it; BeginCallback and EndCallback both read it.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.BugRaceDash , (effect) =>
		{
			mEffectController = effect;
			mEffectController.SetLocalPosition(mBugRaceEnemyController.transform.localPosition);
			mEffectController.Stop();

		});
	}

	/// <summary>
	/// Begin
	/// </summary>
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
		mUnitController.PlayAction(Define.Action.Id.Walk , Define.Action.TRANSITION_DURATION);
		mEffectController.SetLocalPosition(mBugRaceEnemyController.transform.localPosition);
		mEffectController.SetLocalRotation(mBugRaceEnemyController.transform.localRotation);

	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;
		
		//移動処理
		mBugRaceEnemyController.transform.Translate(-mBugRaceEnemyController.transform.right * (ENEMY_MOVEMENT * Time.deltaTime));
		// mAngle grows by MOVE_ANIMATION_ANGLE every frame rather than by elapsed time and is
		// never reset, so the sway speed follows the frame rate.
		mChildTran.position += new Vector3(0.0f , 0.0f , Mathf.Sin(mAngle += MOVE_ANIMATION_ANGLE) * MOVE_ANIMATION_OFFSET);

		if (mDeltaTime >= 1.0f)
        {
			mChangeStateCallback(EnemyStateEnum.Input);
		}
	}

	/// <summary>
	/// EndCallback
	/// </summary>
	public void EndCallback()
	{
		mUnitController.PlayAction(Define.Action.Id.Idle , Define.Action.TRANSITION_DURATION);
		mEffectController.Stop();
    }
}

/*
 * Runs an enemy's turbo burst: it moves the enemy at TURBO_SPEED for one second while playing a
 * dash effect, then returns to the Input state. The effect is created once in the constructor
 * through an asynchronous factory callback and kept stopped. BeginCallback starts the walk
 * animation and plays the effect at the enemy's pose, Update translates the enemy and sways its
 * model, and EndCallback returns to idle and stops the effect.
 */
using System;
using static Define.BugRace;
using UnityEngine;

/// <summary>
/// バグレースエネミーのターボ時ステート
/// </summary>
public class BugRaceEnemyTurboState : IBugRaceEnemyState 
{
	// Private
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
	public BugRaceEnemyTurboState(Action<EnemyStateEnum> state_callback , Action ranking_callback , BugRaceContentsController.EnemyAIParameterDesc parameter, BugRaceEnemyController controller, UnitController unit_controller)
	{
		mChangeStateCallback = state_callback;
		mBugRaceEnemyController = controller;
		mUnitController = unit_controller;
		mChildTran = mUnitController.gameObject.transform;
		mAngle = 0.0f;
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.BugRaceDash , (effect) =>
		{
			mEffectController = effect;
			mEffectController.SetLocalPosition(mBugRaceEnemyController.transform.localPosition);
			mEffectController.Stop();

		});
	}

	/// <summary>
	/// BeginCallback
	/// </summary>
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
		mUnitController.PlayAction(Define.Action.Id.Walk , Define.Action.TRANSITION_DURATION);
		mEffectController.SetLocalPosition(mBugRaceEnemyController.transform.localPosition);
		mEffectController.SetLocalRotation(mBugRaceEnemyController.transform.localRotation);
		// Playing the effect is the only step that differs from the move state's BeginCallback;
		// the other difference is the faster speed in Update.
		mEffectController.Play(true);
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;
		
		//移動処理
		mBugRaceEnemyController.transform.Translate(-mBugRaceEnemyController.transform.right * (TURBO_SPEED * Time.deltaTime));
		mChildTran.position += new Vector3(0.0f , 0.0f , Mathf.Sin(mAngle += MOVE_ANIMATION_ANGLE) * MOVE_ANIMATION_OFFSET);

		// Frame times add up to just over one second before this fires, so a burst covers about
		// TURBO_SPEED units, plus at most one frame's worth.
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

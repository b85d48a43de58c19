/*
 * Holds an enemy still after a miss: BeginCallback zeroes the timer, and Update hands control back
 * to the Move state through the callback once mMissStayTime seconds have passed.
 */
using System;
using static Define.BugRace;
using UnityEngine;

/// <summary>
/// バグレースエネミーのミス時ステート
/// </summary>
public class BugRaceEnemyLockState : IBugRaceEnemyState 
{
	private Action<EnemyStateEnum> mChangeStateCallback;
	private float mDeltaTime;
    private BugRaceContentsController.EnemyAIParameterDesc mAIParameter;

	/// <summary>
	/// constructor
	/// </summary>
	public BugRaceEnemyLockState(Action<EnemyStateEnum> callback,BugRaceContentsController.EnemyAIParameterDesc parameter)
    {
		mChangeStateCallback = callback;
        mAIParameter = parameter;
    }

	/// <summary>
	/// BeginCallback
	/// </summary>
	public void BeginCallback()
    {
		mDeltaTime = 0.0f;
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;

		// The timer only resets in BeginCallback, so the stay is measured from the last entry into
		// this state.
		if (mDeltaTime >= mAIParameter.mMissStayTime)
        {
			mChangeStateCallback(EnemyStateEnum.Move);
		}
	}

	/// <summary>
	/// EndCallback
	/// </summary>
	public void EndCallback(){}
}

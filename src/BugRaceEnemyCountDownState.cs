/*
 * Keeps an enemy idle during the countdown. BeginCallback zeroes a timer, and once it reaches
 * COUNT_DOWN_MAX plus BEGIN_START_TIME the enemy switches to Move.
 */
using UnityEngine;

public class BugRaceEnemyCountDownState : IBugRaceEnemyState {

	System.Action<Define.BugRace.EnemyStateEnum> mChangeStateCallback;
	private float mDeltaTime;

	public BugRaceEnemyCountDownState(System.Action<Define.BugRace.EnemyStateEnum> callback)
	{
		mChangeStateCallback = callback;
	}
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
	}
	public void Update()
	{
		mDeltaTime += Time.deltaTime;

		if(mDeltaTime >= Define.MiniGameCommon.COUNT_DOWN_MAX + Define.BugRace.BEGIN_START_TIME)
		{
			// 移動ステートに移る
			mChangeStateCallback(Define.BugRace.EnemyStateEnum.Move);
		}
	}
	public void EndCallback()
	{
		// なにもしない
	}

}

/*
 * Walks the player to a fixed point through the nav mesh agent controller. Begin optionally faces
 * a direction, then sets the destination with ArrivedCallback. IsEnd waits for arrival unless
 * waiting is off, and End resets arrival and clears the destination.
 */
using System;
using UnityEngine;

/// <summary> プレイヤー移動のアクション </summary>
public class CustomActionMovePlayer : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private FarmPlayerController mPlayerController;
	private bool mIsArrived;

	private Vector3 mDestination = Vector3.zero;
	private Vector3 mDirection = Vector3.zero;
	private bool mIsWait = true;
	private bool mIsUpdateDirection = true;

	//============================================================
	// プロパティ
	//============================================================
	public bool IsWait
	{
		get { return mIsWait; }
	}

	//============================================================
	// メソッド
	//============================================================
	public CustomActionMovePlayer(Vector3 dest, Vector3 dir, bool is_wait)
	{
		mDestination = dest;
		mDirection = dir;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback)
	{
		mPlayerController = player;
	}

	public void Begin()
	{
		// With a non-zero direction, the player is turned first and the agent's rotation updates
		// are switched off, so the walk keeps that facing. A zero direction leaves rotation to the
		// agent.
		if (mDirection != Vector3.zero)
		{
			// 移動開始前に向きセット
			mPlayerController.transform.LookAt(mPlayerController.transform.position + mDirection);
			mIsUpdateDirection = false;
		}

		// 目的地の高さがずれてるとナビメッシュが途切れるので合わせる
		mDestination.y = mPlayerController.transform.position.y;

		// 目的地が指定されてたら移動命令
		mPlayerController.NavMeshAgentController.SetUpdateRotation(mIsUpdateDirection);
		mPlayerController.NavMeshAgentController.GoToDestination(new Vector3[] { mDestination }, ArrivedCallback);
	}

	public void Update()
	{

	}

	public void End()
	{
		// Resetting arrival lets the same instance wait again on a later Begin.
		mIsArrived = false;
		mPlayerController.NavMeshAgentController.ClearDestination();
	}

	public bool IsEnd()
	{
		// 完了を待たない
		if (!mIsWait)
		{
			return true;
		}
		return mIsArrived;
	}

	private void ArrivedCallback()
	{
		mIsArrived = true;
	}
}

/*
 * Map-change action. The constructor builds a warp target with a null first argument, Setup stores
 * the map-moving callback, and Begin invokes it with that target, true, and a completion lambda
 * that IsEnd waits on.
 */
using System;
using UnityEngine;

/// <summary> マップ移動のアクション </summary>
public class CustomActionMoveMap : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private WarpPointModel mWarpPointModel;
	private Action<WarpPointModel, bool, Action> mMovingMapCallback;
	private bool mIsEnd;

	//============================================================
	// メソッド
	//============================================================
	public CustomActionMoveMap(int dest_map_id, Vector3 dest_pos, Vector3 dest_dir)
	{
		mWarpPointModel = new WarpPointModel(null, dest_map_id, dest_pos, dest_dir);
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback)
	{
		mMovingMapCallback = moving_map_callback;
	}

	public void Begin()
	{
		mIsEnd = false;

		// Setup must run before Begin, or the callback is null. This action always waits for the
		// completion lambda.
		mMovingMapCallback(mWarpPointModel, true, () => { mIsEnd = true; });
	}

	public void Update()
	{

	}

	public void End()
	{

	}

	public bool IsEnd()
	{
		return mIsEnd;
	}
}

/*
 * Keeps a tree-sticking bug in place with navigation disabled until an approaching unit is seen
 * playing Run or RideRun. The bug then flies away and, after RUN_AWAY_FLIGHT_TIME seconds, calls
 * Ellimination once. Fading out also triggers FlyAway unless the flight has already begun.
 */
using UnityEngine;
using System;
using Rewired;

public class StickTreeActionPattern : BugActionPattern
{
    private const float RUN_AWAY_FLIGHT_TIME = 0.1f;

    private IUnitController mApproachUnitController;

    private bool mIsRunAway = false;

    private float mTime = 0;

    private bool mIsEnd = false;

    public StickTreeActionPattern(float speed, Transform tran, IUnitController unit, INavMeshAgentController nav)
        : base(speed, tran, unit, nav)
    {
        NavMeshController.SetEnabled(false);
    }

    public override void OnApproach(Transform approach_tran, IUnitController approach_unit)
    {
        // Approaches after the flight has begun, or with a null transform or unit, are ignored.
        if (mIsRunAway || approach_tran == null || approach_unit == null) {
            return;
        }
        mApproachUnitController = approach_unit;
    }

    public override void OnLeave(Transform approach_tran, IUnitController approach_unit)
    {
        // Any leave clears the watched unit, even one whose approach came later.
        mApproachUnitController = null;
    }

    public override void OnFadeOut()
    {
        if (mIsRunAway) {
            return;
        }

        FlyAway();
    }

    protected override void UpdateAction(float delta_time)
    {
        if (mIsRunAway) {
            if (!mIsEnd) {
                mTime += Time.deltaTime;

                // Setting mIsEnd makes Ellimination run only once, even though the flight branch
                // keeps running afterward.
                if (mTime >= RUN_AWAY_FLIGHT_TIME) {
                    mIsEnd = true;
                    Ellimination();
                }
            }
        } else {
            if (mApproachUnitController != null) {
                // 近づいた人が走ってきたら逃げる
                if (mApproachUnitController.IsPlaying(Define.Action.Id.Run) ||
                    mApproachUnitController.IsPlaying(Define.Action.Id.RideRun)) {
                    mIsRunAway = true;
                    mTime = 0;
                    FlyAway();
                }
            }
        }
    }
}

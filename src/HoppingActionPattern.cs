/*
 * Moves a bug in short hops on the navigation mesh. While idle, it either starts the next queued
 * hop or, after HOP_MOVE_INTERVAL seconds of waiting, queues new points: three steps straight away
 * from an approaching transform, or one random step. Each hop plays Walk, and its completion
 * callback returns the bug to Idle. An approach empties the queue so that fleeing starts from the
 * current spot, and fading out stops updates and flies away.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Rewired;

public class HoppingActionPattern : BugActionPattern
{
    private const float HOP_MOVE_INTERVAL = 2.0f;

    private const float MOVEMENT_DURATION = 1.0f;

    private const int RUN_AWAY_MOVE_TIMES = 3;

    private Queue<Vector3> mMovePointQueue = new Queue<Vector3>();

    private Transform mRunAwayTarget;

    private bool mIsEnableUpdate = true;

    private float mTime;

    public HoppingActionPattern(float speed, Transform tran, IUnitController unit, INavMeshAgentController nav)
        : base(speed, tran, unit, nav)
    {
        // The agent is enabled and warped to the current position so it starts on the mesh where
        // the bug stands.
        NavMeshController.SetEnabled(true);
        NavMeshController.Warp(Transform.position, false);

        UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
        mIsEnableUpdate = true;
    }

    public override void OnApproach(Transform approach_tran, IUnitController approach_unit)
    {
        mRunAwayTarget = approach_tran;
        mMovePointQueue.Clear();
    }

    public override void OnLeave(Transform approach_tran, IUnitController approach_unit)
    {
        // Only the transform being fled clears the target. The timer reset gives a full interval
        // before the next free move.
        if (mRunAwayTarget == approach_tran) {
            mRunAwayTarget = null;
            mTime = 0;
        }
    }

    public override void OnFadeOut()
    {
        mIsEnableUpdate = false;
        FlyAway();
    }

    protected override void UpdateAction(float delta_time)
    {
        if (!mIsEnableUpdate) {
            return;
        }

        if (UnitController.IsPlaying(Define.Action.Id.Idle)) {
            if (mMovePointQueue.Count > 0) {
                StartMovement((mMovePointQueue.Dequeue() - Transform.position).normalized);
                // The next hop waits until this callback has returned the unit to Idle, because
                // hops start only from the Idle check above.
                UnitController.PlayAction(Define.Action.Id.Walk, 0.0f, () => {
                    StopMovement();
                    UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
                });
            } else {
                mTime += delta_time;
                if (mTime >= HOP_MOVE_INTERVAL) {
                    mTime = 0;

                    // The free-move direction is not normalized, so its step length ranges up to
                    // about 1.41 times MovementSpeed.
                    if (mRunAwayTarget != null) {
                        // let'ｓ run away
                        var direction = Transform.position - mRunAwayTarget.position;
                        EnqueueMovePoints(direction.normalized, RUN_AWAY_MOVE_TIMES);
                    } else {
                        // free move
                        EnqueueMovePoints(new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0, UnityEngine.Random.Range(-1.0f, 1.0f)), 1);
                    }
                }
            }
        }
    }

    protected void EnqueueMovePoints(Vector3 dir, int count)
    {
        var temp_pos = Transform.position;
        var reflected = false;

        // Each step moves MovementSpeed along dir and is tested with CheckAvailablePosition,
        // ignoring the height it returns. If the first step is blocked, the direction is reversed
        // once and the loop restarts from the current position. Any other blocked step ends the
        // queue. For example, with a count of 3 and the second step blocked, one point is queued.
        for (int i = 0; i < count; i++) {
            temp_pos += dir * MovementSpeed;
            Vector3 available_pos;
            CheckAvailablePosition(temp_pos, out available_pos);

            available_pos.y = temp_pos.y;

            if (temp_pos != available_pos) {
                if (i == 0 && !reflected) {
                    temp_pos = Transform.position;
                    dir = -dir;
                    i--;
                    reflected = true;
                } else {
                    break;
                }
            } else {
                mMovePointQueue.Enqueue(temp_pos);
            }
        }
    }
}

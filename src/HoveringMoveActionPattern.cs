/*
 * Makes a bug hover at height POSITION_Y with navigation disabled. It alternates between idle
 * pauses of 0.5 to 2 seconds and moves lasting MOVE_TIME in a random direction. Its approach and
 * leave callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class HoveringMoveActionPattern : BugActionPattern
{
    private const float MIN_MOVE_INTERVAL = 0.5f;

    private const float MAX_MOVE_INTERVAL = 2.0f;

    private const float POSITION_Y = 1.0f;

    private const float MOVE_RANGE = 5.0f;

    private const float MOVE_TIME = 0.25f;

    private bool mIsMove = false;

    private float mTime;

    private float mInterval;

    private Vector3 mStartPosition;

    public HoveringMoveActionPattern(float speed, Transform tran, IUnitController unit, INavMeshAgentController nav)
        : base(speed, tran, unit, nav)
    {
        NavMeshController.SetEnabled(false);

        mInterval = UnityEngine.Random.Range(MIN_MOVE_INTERVAL, MAX_MOVE_INTERVAL);
        mStartPosition = Transform.position;
        mStartPosition.y = POSITION_Y;
        Transform.position = mStartPosition;

        UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
    }

    public override void OnApproach(Transform approach_tran, IUnitController approach_unit)
    {

    }

    public override void OnLeave(Transform approach_tran, IUnitController approach_unit)
    {

    }

    protected override void UpdateAction(float delta_time)
    {
        // One timer serves both phases and is reset at each switch. An interval of 1.3 seconds
        // gives 1.3 seconds idle, then 0.25 seconds of movement.
        mTime += delta_time;
        if (mIsMove) {
            if (mTime >= MOVE_TIME) {
                mIsMove = false;
                StopMovement();
                UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
                mInterval = UnityEngine.Random.Range(MIN_MOVE_INTERVAL, MAX_MOVE_INTERVAL);
                mTime = 0;
            }
        } else {
            if (mTime >= mInterval) {
                mIsMove = true;
                StartMovement(GetRandomDirection());
                UnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
                mTime = 0;
            }
        }
    }

    private Vector3 GetRandomDirection()
    {
        // The target is a random horizontal point within MOVE_RANGE of the start position, which
        // keeps pulling the bug back toward where it began.
        Vector3 pos = UnityEngine.Random.insideUnitSphere * MOVE_RANGE;
        pos.y = 0;
        pos = mStartPosition + pos;
        return (pos - Transform.position).normalized;
    }
}

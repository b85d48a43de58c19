/*
 * Alternates a bug between idle waits of 1.5 to 3 seconds and quick 0.25 second dashes, each aimed
 * at a random point within 5 units of the spawn point. The dash itself is the base class's
 * transform move at MovementSpeed, started and stopped here. One dash therefore covers
 * MovementSpeed × 0.25 units, for example 1 unit at speed 4. The private mIsMove flag and the
 * mTime timer drive the switch between phases, and both are reset on every change.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// カゲロウ用のパターン
/// </summary>
public class ExponentialMoveActionPattern : BugActionPattern
{
    /// <summary>移動までの待ち時間（最小）.</summary>
    private const float MIN_MOVE_INTERVAL = 1.5f;

    /// <summary>移動までの待ち時間（最大）.</summary>
    private const float MAX_MOVE_INTERVAL = 3.0f;

    /// <summary>移動可能な範囲（球の半径）.</summary>
    private const float MOVE_RANGE = 5f;

    /// <summary>移動時間.</summary>
    private const float MOVE_TIME = 0.25f;

    // 初期座標
    private Vector3 mStartPosition;
    
    // 移動していいるか
    private bool mIsMove;

    // 時間
    private float mTime;

    // 移動までのインターバル
    private float mInterval;

    public ExponentialMoveActionPattern(float speed, Transform tran, IUnitController unit, INavMeshAgentController nav) : base (speed, tran, unit, nav)
    {
        // NavMeshAgentをON.
        NavMeshController.SetEnabled(true);
        NavMeshController.SetSpeed(speed);
        NavMeshController.Warp(Transform.position, false);

        // Float Random.Range includes both ends, so the first wait lies in [1.5, 3.0] seconds.
        mInterval = Random.Range(MIN_MOVE_INTERVAL, MAX_MOVE_INTERVAL);
        mStartPosition = Transform.position;
        this.UnitController.PlayAction(Define.Action.Id.Idle, 0.0f);
    }

    public override void OnApproach(Transform approach_tran, IUnitController approach_unit)
    {
        
    }

    public override void OnLeave(Transform approach_tran, IUnitController approach_unit)
    {
    }

    protected override void UpdateAction(float delta_time)
    {
        mTime += delta_time;

        // 移動状態
        if (mIsMove)
        {
            // 移動している時間が終わったら待機状態にする
            if (mTime >= MOVE_TIME)
            {
                mIsMove = false;
                StopMovement();
                this.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
                mInterval = Random.Range(MIN_MOVE_INTERVAL, MAX_MOVE_INTERVAL);
                // The timer restarts so that the next phase is measured from this switch; any time
                // left over past the limit is dropped.
                mTime = 0;
            }
        }
        // 待機状態
        else
        {
            // 待機時間が終わったら移動状態にする
            if (mTime >= mInterval)
            {
                mIsMove = true;
                StartMovement(GetRandomDirection());
                this.UnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
                mTime = 0;
            }
        }
    }

    // ランダムな方向を返す
    Vector3 GetRandomDirection() {
        Vector3 __direction = Random.insideUnitSphere * MOVE_RANGE;
        // xとz方向だけで常に歩くときは、結果地面に埋まるから修正
        __direction.y = 0;
        // Height is zeroed before the spawn point is added, so the target sits at spawn height.
        // The result is the unit direction from the current position toward that target.
        __direction = mStartPosition + __direction;
        return (__direction - Transform.position).normalized;
    }
}

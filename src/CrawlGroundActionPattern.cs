/*
 * Walks a bug between random points within 5 units of its spawn point, steering the transform
 * directly instead of using the base move step. The constructor enables and warps the nav agent
 * and picks the first target. Each frame the bug then either turns toward the current target and
 * walks forward, or, once close enough, picks the next target.
 */
using UnityEngine;

/// <summary>
/// 蟻 用のパターン
/// </summary>
public class CrawlGroundActionPattern : BugActionPattern
{
    /// <summary>移動可能な範囲（球の半径）.</summary>
    private const float MOVE_RANGE = 5.0f;

    /// <summary>到達と見做す目的地からの残りの距離.</summary>
    private const float ARRIVAL_DESTINATION_DISTANCE = 0.5f;

    /// <summary>初期座標.</summary>
    private Vector3 mInitPosition;
    
    /// <summary>目的地.</summary>
    private Vector3 mDestination;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public CrawlGroundActionPattern(float speed, Transform tran, IUnitController unit,INavMeshAgentController nav) : base (speed, tran, unit, nav)
    {
        // NavMeshAgentをON.
        NavMeshController.SetEnabled(true);
        NavMeshController.SetSpeed(speed);
        NavMeshController.Warp(Transform.position, false);

        // アニメーション再生.
        this.UnitController.PlayAction(Define.Action.Id.Walk, 0.0f);

        // 虫の初期座標を記録.
        mInitPosition = Transform.position;

        SetupDestination();
    }

    /// <summary>
    /// 時間経過更新.
    /// </summary>
    /// <param name="delta_time">経過時間</param>
    protected override void UpdateAction(float delta_time) {
        // The squared distance is compared with 0.5, so arrival means within about 0.71 units
        // (√0.5). The frame that picks a new target does not move the bug.
        if ((mDestination - Transform.position).sqrMagnitude <= ARRIVAL_DESTINATION_DISTANCE)
        {
            SetupDestination();
        }
        else
        {
            // Lerp with factor speed × delta time turns the bug gradually, and the bug walks along
            // its current forward, so it arcs toward the target rather than heading straight at
            // it.
            Transform.rotation = Quaternion.Lerp(Transform.rotation, Quaternion.LookRotation(mDestination - Transform.position), MovementSpeed * delta_time);
            Transform.position += Transform.forward * MovementSpeed * delta_time;
        }
    }

    /// <summary>
    /// 到達時の動作.
    /// </summary>
    /// <param name="approach_tran">到達したコライダーのTransform</param>
    /// <param name="approach_unit">到達したコライダーのUnitController</param>
    public override void OnApproach(Transform approach_tran, IUnitController approach_unit)
    {

    }

    /// <summary>
    /// 離れた時の動作.
    /// </summary>
    /// <param name="approach_tran">離れたコライダーのTransform</param>
    /// <param name="approach_unit">離れたコライダーのUnitController</param>
    public override void OnLeave(Transform approach_tran, IUnitController approach_unit)
    {

    }

    /// <summary>
    /// フェードアウトの開始時コールバック.
    /// </summary>
    public override void OnFadeOut() {
    }

    /// <summary>
    /// （新しい）目的地のセットアップ.
    /// </summary>
    private void SetupDestination() {
        // 目的地設定
        mDestination = mInitPosition + Random.insideUnitSphere * MOVE_RANGE;
        // The height is set to world zero, not to the spawn height, before the point is sampled.
        mDestination.y = 0;

        // 到達可能な目的地かサンプリング
        CheckAvailablePosition(mDestination, out mDestination);
    }
}

/*
 * Moves a bug round a horizontal circle of radius 0.8 centred on its spawn point and raised 1 unit
 * above it, with the nav agent turned off for the whole pattern. The angle grows as elapsed time ×
 * MovementSpeed radians, and the facing turns about the centre at the matching rate in degrees.
 * Approach and leave events do nothing, and the base move step is never started.
 */
using UnityEngine;

/// <summary>
/// 蜂用のパターン
/// </summary>
public class CircularFlyingActionPattern : BugActionPattern
{
    private const float CIRCULAR_RADIUS = 0.8f;
    private const float POSITION_Y = 1f;

    // 初期座標
    private Vector3 mInitPosition;

    // 円運動の半径
    private float mRadius;

    // 回転角度
    private float mRotateAngle;

    // 回転軸
    private Vector3 mRotateAxis;

    // 時計回り
    private bool mIsClockwise;

    // 時間
    private float mTime;


    public CircularFlyingActionPattern(float speed, Transform tran, IUnitController unit,INavMeshAgentController nav) : base (speed, tran, unit, nav)
    {
        NavMeshController.SetEnabled(false);
        SetCircularMotionSettings(CIRCULAR_RADIUS, false);
		Transform.rotation = mIsClockwise ? Quaternion.Euler(0, 90, 0) : Quaternion.identity;
		this.UnitController.PlayAction(Define.Action.Id.Walk, 0.0f);
        // The centre is captured after the facing is set, from the position the bug had when
        // constructed.
        mInitPosition = Transform.position;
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

        float __ang = mTime * MovementSpeed;

        Vector3 __circularMotion = new Vector3(
            mRadius * (mIsClockwise ? Mathf.Sin(__ang) : Mathf.Cos(__ang)),
            POSITION_Y,
            mRadius * (mIsClockwise ? Mathf.Cos(__ang) : Mathf.Sin(__ang)));

        // The position is rebuilt from the centre every frame, so the position shift that
        // RotateAround adds lasts only until the next frame; its change to rotation is what
        // accumulates.
        Transform.position = mInitPosition + __circularMotion;
        Transform.RotateAround(mInitPosition, mRotateAxis, mRotateAngle * delta_time);
    }

    // 円運動の設定
    void SetCircularMotionSettings(float radius, bool is_clockwise) {
        mRadius = radius;

        // Converts angular speed into degrees per second. One lap takes 2π / speed seconds, so 360
        // divided by that equals speed × 57.3; speed 1 gives about 57.3°/s.
        mRotateAngle = 360.0f / ((2 * Mathf.PI) / MovementSpeed);

        mIsClockwise = is_clockwise;

        mRotateAxis = is_clockwise ? Vector3.up : -Vector3.up;

    }
}

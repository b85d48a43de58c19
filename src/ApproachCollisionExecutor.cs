/*
 * Passes collision enter and exit notifications to two callbacks supplied through Initialize,
 * handing the executor's transform and unit controller on unchanged. Either callback may be null,
 * and that notification is then dropped.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ApproachCollisionExecutor : MonoBehaviour, ICollisionExecuteObject
{
    private Action<Transform, IUnitController> mOnApproachCallback;

    private Action<Transform, IUnitController> mOnLeaveCallback;

    public void Initialize(Action<Transform, IUnitController> approach_callback, Action<Transform, IUnitController> leave_callback)
    {
        // With neither callback there is nothing to pass on, so the component destroys itself.
        // Unity's Destroy is deferred, so the assignments below still run.
        if (approach_callback == null && leave_callback == null) {
            Destroy(this);
        }

        mOnApproachCallback = approach_callback;
        mOnLeaveCallback = leave_callback;
    }

    public void OnEnterExecute(Transform executor_tran, IUnitController executor_unit)
    {
        if (mOnApproachCallback == null) {
            return;
        }
        mOnApproachCallback(executor_tran, executor_unit);
    }

    public void OnExitExecute(Transform executor_tran, IUnitController executor_unit)
    {
        if (mOnLeaveCallback == null) {
            return;
        }

        mOnLeaveCallback(executor_tran, executor_unit);
    }
}

/*
 * Puts an NPC to bed at its hook. The agent is disabled, and the unit is placed at the hook's
 * anchor position facing the hook's fixed direction. Then the Sleep action plays; when it ends,
 * the eyes close and the Sleeping action takes over. Reject is set only while Sleep plays, and the
 * skip path jumps straight to the Sleeping pose with Reject cleared.
 */
using System;
using UnityEngine;

public class LieDownAITask : INpcAITask
{
    private NpcModel mNpc = null;
    private HookModel mHook = null;
    private IUnitController mUnitController = null;
    private INavMeshAgentController mNavMeshAgentController = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
        mHook = hook;
        mUnitController = unit;
        mNavMeshAgentController = agent;
    }

    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        // The agent is disabled before the warp, so NavMeshAgentController.Warp takes its disabled
        // branch and sets the transform to the anchor position exactly instead of calling
        // NavMeshAgent.Warp.
        mNavMeshAgentController.SetEnabled(false);

        mNavMeshAgentController.Warp(mHook.AnchorPosition);
        // LookAtImmediately adds its argument to the current position, so FixDirection is used as
        // a direction to face, not as a point.
        mNavMeshAgentController.LookAtImmediately(mHook.FixDirection);

        mUnitController.PlayAction(Define.Action.Id.Sleep, Define.Action.TRANSITION_DURATION, () =>
        {
            mUnitController.CloseEye();
            mUnitController.PlayAction(Define.Action.Id.Sleeping, Define.Action.TRANSITION_DURATION);

            mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

            ended_callback();
        });
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        mNavMeshAgentController.SetEnabled(false);

        mNavMeshAgentController.Warp(mHook.AnchorPosition);
        mNavMeshAgentController.LookAtImmediately(mHook.FixDirection);

        mUnitController.PlayAction(Define.Action.Id.Sleeping, Define.Action.TRANSITION_DURATION);
        mUnitController.CloseEye();
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    /// <summary>
    /// Both statuses are None even though Reject is toggled, because Reject is both set and cleared
    /// within this task.
    /// </summary>
    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }
}

/*
 * Ends a work step by clearing the Work flag, deactivating the work item named in the NPC's master
 * data, returning the unit to the Idle action, and restoring the agent's obstacle-avoidance type
 * to the value NavMeshAgentController read in Awake. The run path and the skip path do the same
 * four steps. Only the run path calls ended_callback, which must be non-null.
 */
using System;
using UnityEngine;

public class FinishWorkAITask : INpcAITask
{
    private NpcModel mNpc = null;
    private IUnitController mUnitController = null;
    private INavMeshAgentController mNavMeshAgentController = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
        mUnitController = unit;
        mNavMeshAgentController = agent;
    }

    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Work);

        mUnitController.DeactivateItem(mNpc.Master.WorkItemId, false);

        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

        // Any type set through SetObstacleAvoidanceType is replaced here by the one captured in
        // Awake.
        mNavMeshAgentController.ResetObstacleAvoidanceType();

        ended_callback();
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Work);

        mUnitController.DeactivateItem(mNpc.Master.WorkItemId, false);

        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

        mNavMeshAgentController.ResetObstacleAvoidanceType();
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.Work;
    }
}

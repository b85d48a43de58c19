/*
 * Ends an eating step by clearing the Eat flag and deactivating the item with id
 * Define.Item.ID_FORK on the unit. The run path and the skip path do both steps the same way, and
 * only the run path reports completion.
 */
using System;
using UnityEngine;

public class FinishEatingAITask : INpcAITask
{
    private NpcModel mNpc = null;
    private IUnitController mUnitController = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
        mUnitController = unit;
    }

    /// <summary>
    /// The status is cleared before the item is deactivated and before ended_callback runs; that
    /// callback must be non-null because it is called unchecked.
    /// </summary>
    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Eat);
        mUnitController.DeactivateItem(Define.Item.ID_FORK, false);

        ended_callback();
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Eat);
        mUnitController.DeactivateItem(Define.Item.ID_FORK, false);
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.Eat;
    }
}

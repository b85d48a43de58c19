/*
 * Clears the Carnival flag from the NPC's status bits and then reports completion; the skip path
 * clears the same flag without a callback.
 */
using System;
using UnityEngine;

public class FinishCarnivalAITask : INpcAITask
{
    private NpcModel mNpc = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
    }

    /// <summary>
    /// ended_callback is called without a null check, so a null callback throws after the flag has
    /// already been cleared.
    /// </summary>
    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Carnival);

        ended_callback();
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Carnival);
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.Carnival;
    }
}

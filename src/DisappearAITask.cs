/*
 * Turns the Disappear flag on in the NPC's status bits. Both the run path and the skip path do
 * this, and only the run path reports completion. The task keeps only the NPC model, so it never
 * moves or animates the unit.
 */
using System;
using UnityEngine;

public class DisappearAITask : INpcAITask
{
    private NpcModel mNpc = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
    }

    /// <summary>
    /// ended_callback may be null here. The flag is set before the callback, so a step started from
    /// the callback already sees Disappear on.
    /// </summary>
    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Disappear);

        if(ended_callback != null)
        {
            ended_callback();
        }
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Disappear);
    }

    /// <summary>
    /// Disappear is reported as the status this task turns on, and None as the one it turns off.
    /// </summary>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.Disappear;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }
}

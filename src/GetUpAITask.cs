/*
 * Wakes an NPC from sleep or a nap. While its animations run it sets Reject, opens the eyes,
 * resumes automatic blinking, and plays Wakeup and then Idle. Only after both actions does it
 * clear Nap, Sleep and Reject, warp the agent to the NPC model's position and re-enable it. The
 * skip path reaches the same end state at once, without setting Reject or waiting for any action.
 */
using System;
using UnityEngine;

public class GetUpAITask : INpcAITask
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
        // Reject stays on across both actions and is cleared only in the innermost callback, so
        // for that whole span the status shows Reject together with Sleep or Nap.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        mUnitController.OpenEye();
        mUnitController.BlinkAutomatically();
        mUnitController.PlayAction(Define.Action.Id.Wakeup, Define.Action.TRANSITION_DURATION, () =>
        {
            // Completion depends on the callback passed as the fourth argument of the Idle
            // PlayAction, with the third left null; if that callback never runs, Reject stays set
            // and ended_callback is never called.
            mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null, () =>
            {
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Nap);
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sleep);
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

                // The agent may still be disabled here. In that case NavMeshAgentController.Warp
                // just sets the transform position, and the agent is then enabled at that spot.
                mNavMeshAgentController.Warp(mNpc.Position);
                mNavMeshAgentController.SetEnabled(true);

                ended_callback();
            });
        });
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Nap);
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sleep);
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        mNavMeshAgentController.Warp(mNpc.Position);

        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
        mUnitController.OpenEye();
        mUnitController.BlinkAutomatically();
        mNavMeshAgentController.SetEnabled(true);
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        // Sleep and Nap are combined, so the off status covers both flags this task clears.
        return (Define.Character.Npc.AI.StatusEnum.Sleep| Define.Character.Npc.AI.StatusEnum.Nap);
    }
}

using System;
using UnityEngine;

/// <summary>
/// Makes an NPC visible again. If the hook is on the player's current map, the NPC is placed at
/// that map's entrance hook.
/// </summary>
public class AppearAITask : INpcAITask
{
    private NpcModel mNpc = null;
    private HookModel mHook = null;
    private INavMeshAgentController mNavMeshAgentController = null;

    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
        mHook = hook;
        mNavMeshAgentController = agent;
    }

    public void Execute(Action ended_callback)
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Disappear);

        // 위치의 현재 맵이 혹시 다를 수 있으므로 warp
        if (mHook.MapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)
        {
            HookModel exit_hook_model = null;
            // With no entrance hook free, the task calls ended_callback and returns without warping.
            if(!SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mHook.MapId, Define.Hook.Attribute.Entrance, out exit_hook_model))
            {
                if (ended_callback != null)
                {
                    ended_callback();
                }
                return;
            }
            mNavMeshAgentController.LookAtImmediately(exit_hook_model.FixDirection);
            mNavMeshAgentController.Warp(exit_hook_model.Position);
            // The entrance hook is borrowed only for its position and direction, and is handed
            // back at once.
            SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(exit_hook_model.Id);
        }

        // NOTE : 현재 나간 맵에 있는지 알기위해 기제 맵 설정
        mNpc.CurrentMapId = mHook.MapId;

        if (ended_callback != null)
        {
            ended_callback();
        }
    }

    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Disappear);

        // 위치의 현재 맵이 혹시 다를 수 있으므로 warp
        mNavMeshAgentController.ChangeStateNone();
        mNavMeshAgentController.Warp(mHook.Position);

        // NOTE : 현재 나간 맵에 있는지 알기위해 기제 맵 설정
        mNpc.CurrentMapId = mHook.MapId;
    }

    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.Disappear;
    }
}

/*
 * Puts the NPC to work at its current spot. Both paths call mNpc.Work and, unless the NPC has
 * Stop, turn off the agent's obstacle avoidance, play Idle and then Work, and attach the master's
 * work item if there is one. Both always set Work. Execute signals the end at once, without
 * waiting for any action.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 仕事を始めるAIタスク
/// </summary>
public class StartWorkAITask : INpcAITask
{
    private NpcModel mNpc;

    private IUnitController mUnitController;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StartWorkAITask()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="npc">NPCモデル</param>
    /// <param name="hook">フックモデル</param>
    /// <param name="unit">ユニットコントローラ</param>
    /// <param name="agent">ナビメッシュエージェント</param>
    public void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent)
    {
        mNpc = npc;
        mUnitController = unit;
        mNavMeshAgentController = agent;
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // 執務歴を加算する
        mNpc.Work();

        // 休止状態であればアニメーションを再生しない
        if (!BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Stop))
        {
            // NoObstacleAvoidance is a UnityEngine.AI setting that makes the agent skip avoidance
            // while it works.
            mNavMeshAgentController.SetObstacleAvoidanceType(ObstacleAvoidanceType.NoObstacleAvoidance);
            // Idle and Work are requested back to back with no callbacks. Work is the last one
            // played.
            mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null);
            mUnitController.PlayAction(Define.Action.Id.Work, Define.Action.TRANSITION_DURATION, null);
            // The item is attached only when the master declares one, using the master's
            // WorkItemId.
            if (mNpc.Master.HasWorkItem)
            {
                mUnitController.ActivateItem(mNpc.Master.WorkItemId, false, UnitNodeHolder.TypeEnum.R_Item_loc);
            }
        }

        // Work is set even when Stop suppressed the animation, so the status does not depend on
        // the visuals.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Work);
        // Finishes immediately. The executor goes on to the next task while the Work action plays.
        ended_callback();
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // 執務歴を加算する
        mNpc.Work();

        // 休止状態であればアニメーションを再生しない
        if (!BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Stop))
        {
            // The skipped path repeats Execute's steps, including mNpc.Work, so a skipped start
            // still counts as a work session.
            mNavMeshAgentController.SetObstacleAvoidanceType(ObstacleAvoidanceType.NoObstacleAvoidance);
            mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null);
            mUnitController.PlayAction(Define.Action.Id.Work, Define.Action.TRANSITION_DURATION, null);
            if (mNpc.Master.HasWorkItem)
            {
                mUnitController.ActivateItem(mNpc.Master.WorkItemId, false, UnitNodeHolder.TypeEnum.R_Item_loc);
            }
        }

        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Work);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Work is counted as granted ahead of time for the executor's status projection.
        return Define.Character.Npc.AI.StatusEnum.Work;
    }

    /// <summary>
    /// タスク実行後に剥奪するステータスを取得
    /// </summary>
    /// <returns>実行後に剥奪するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }
}

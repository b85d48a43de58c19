/*
 * Reverses SitDown. Execute sets Reject, plays StandUp and then Idle. The final callback clears
 * Sit and Reject, warps the agent to the model's Position and re-enables navigation before
 * signalling the end. The skipped path does the same without animation waits. GetOffStatus returns
 * Sit, so the executor's projection drops Sit once this task is queued.
 */
using UnityEngine;

/// <summary>
/// 立ち上がるAIタスク
/// </summary>
public class StandUpAITask : INpcAITask
{
    private NpcModel mNpc;

    private IUnitController mUnitController;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StandUpAITask()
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
        // Reject covers both the StandUp and the Idle actions and is cleared only in the final
        // callback.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);
        mUnitController.PlayAction
        (
            Define.Action.Id.StandUp,
            Define.Action.TRANSITION_DURATION,
            () =>
            {
                // The completion logic goes in the fourth argument. The third slot, used as the
                // callback elsewhere, is null here.
                mUnitController.PlayAction
                (
                    Define.Action.Id.Idle,
                    Define.Action.TRANSITION_DURATION,
                    null,
                    () =>
                    {
                        // Sit and Reject are cleared before the agent moves, so the NPC is free
                        // again by the time ended_callback starts the next task.
                        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sit);
                        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);
                        // Warps to mNpc.Position, which this task never sets, moving the agent off
                        // the seat anchor that SitDown used.
                        mNavMeshAgentController.Warp(mNpc.Position);
                        // Navigation is re-enabled only after the warp, so the agent resumes from
                        // the model's position.
                        mNavMeshAgentController.SetEnabled(true);
                        ended_callback();
                    }
                );
            }
        );
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // 座る を剥奪して 拒否できる状態にする（NavMeshAgent.Warpの位置を更新する処理を優先的している）
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sit);
        // As in Execute, both flags are cleared before the agent is moved.
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        // NavMeshAgentの位置を更新する
        mNavMeshAgentController.Warp(mNpc.Position);

        // アニメーションを変更する
        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION, null);

        // NavMeshEngineを再開する
        mNavMeshAgentController.SetEnabled(true);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    /// <summary>
    /// タスク実行後に剥奪するステータスを取得
    /// </summary>
    /// <returns>実行後に剥奪するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        // Sit is counted as removed ahead of time, so postprocess tasks chosen after this one see
        // a standing NPC.
        return Define.Character.Npc.AI.StatusEnum.Sit;
    }
}

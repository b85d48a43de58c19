/*
 * Seats the NPC at its hook. Execute sets Reject and Sit, disables the agent, snaps the agent to
 * the hook's AnchorPosition and FixDirection, and plays SitDown. Its callback starts the looping
 * Sit action, clears Reject and signals the end. The skipped path reaches the same state at once
 * and plays Sit directly. GetOnStatus returns Sit, so the executor treats the NPC as seated once
 * this task is queued.
 */
using UnityEngine;

/// <summary>
/// 座るAIタスク
/// </summary>
public class SitDownAITask : INpcAITask
{
    private NpcModel mNpc;

    private HookModel mHook;

    private IUnitController mUnitController;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SitDownAITask()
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
        mHook = hook;
        mUnitController = unit;
        mNavMeshAgentController = agent;
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // 便宜的に退去を禁止しておく
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        // 座るステータスを付与する
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sit);

        // NavMeshEngineを停止する（回転に影響を及ぼさないように座標がずれないように代入する）
        mNavMeshAgentController.SetEnabled(false);
        // Uses AnchorPosition, not the Position that the move tasks walk to.
        mNavMeshAgentController.Warp(mHook.AnchorPosition);
        mNavMeshAgentController.LookAtImmediately(mHook.FixDirection);

        // Only inside this callback do the Sit action start, Reject clear and the executor get
        // notified. Until then the NPC keeps Reject.
        mUnitController.PlayAction
        (
            Define.Action.Id.SitDown,
            Define.Action.TRANSITION_DURATION,
            () =>
            {
                // Passes a null callback, so the Sit action starts nothing further.
                mUnitController.PlayAction(Define.Action.Id.Sit, Define.Action.TRANSITION_DURATION, null);
                // Reject is cleared before ended_callback, so the next task starts with the flag
                // already off.
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);
                ended_callback();
            }
        );
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // 椅子に座る
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sit);

        // 退去を許可する
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);

        // NavMeshEngineを停止する（回転に影響を及ぼさないように座標がずれないように代入する）
        mNavMeshAgentController.SetEnabled(false);
        // The skipped path repeats the same disable, warp and turn steps as Execute, so both paths
        // leave the agent in the same place.
        mNavMeshAgentController.Warp(mHook.AnchorPosition);
        mNavMeshAgentController.LookAtImmediately(mHook.FixDirection);

        // Skips the SitDown transition and goes straight to Sit. No callback is passed because the
        // executor does not wait on skipped tasks.
        mUnitController.PlayAction(Define.Action.Id.Sit, Define.Action.TRANSITION_DURATION, null);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Sit is counted as granted ahead of time, so a later postprocess choice can plan for a
        // seated NPC.
        return Define.Character.Npc.AI.StatusEnum.Sit;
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

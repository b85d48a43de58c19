/*
 * Turns the NPC toward a point set by its hook. Execute sets Reject while the agent turns toward
 * the hook's Position plus FixDirection. The completion callback clears Reject and then signals
 * the end. The skipped path clears Reject and applies FixDirection at once. Both status getters
 * report no change, so the executor's status projection ignores this task.
 */
using UnityEngine;

/// <summary>
/// 視線の移動AIタスク
/// </summary>
public class LookAtAITask : INpcAITask
{
    private NpcModel mNpc;

    private HookModel mHook;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public LookAtAITask()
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
        mNavMeshAgentController = agent;
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // Reject stays on for the whole turn and is cleared only inside the LookAt completion
        // callback.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);
        mNavMeshAgentController.LookAt
        (
            mHook.Position + mHook.FixDirection,
            () =>
            {
                // Reject is cleared before ended_callback. The executor passes ExecuteTask as that
                // callback, so the next task starts with the flag already off.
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
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject);
        // Reject is cleared unconditionally here, which also covers a turn that was interrupted
        // while the flag was still on.
        mNavMeshAgentController.LookAtImmediately(mHook.FixDirection);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Returns None even though Execute toggles Reject. The toggle is temporary, so it adds
        // nothing to the projected status.
        return Define.Character.Npc.AI.StatusEnum.None;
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

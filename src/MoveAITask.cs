/*
 * Walks the NPC along a route from its current map to the hook's map and position. Execute sets
 * Move and asks RouteManager for a route. It hands the route to the agent, and the arrival
 * callback clears Move, resets the agent state and signals the end. The skipped path instead
 * teleports the agent and writes the hook's position and map straight into the model.
 */
using UnityEngine;

/// <summary>
/// 移動AIタスク
/// </summary>
public class MoveAITask : INpcAITask
{
    private NpcModel mNpc;

    private HookModel mHook;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MoveAITask()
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
        // Move stays set for the whole walk. It is cleared only in the arrival callback or in
        // ExecuteWhenSkipped.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
        mNavMeshAgentController.GoToDestination
        (
            SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination(mNpc.CurrentMapId, mHook.MapId, mHook.Position),
            () =>
            {
                // Move is cleared and the agent state reset before ended_callback. The next task,
                // started synchronously by the executor, therefore sees a stopped agent.
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
                mNavMeshAgentController.ChangeStateNone();
                ended_callback();
            }
        );
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // 移動ステータスを剥奪
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
        // Any in-progress walk state is dropped before teleporting to the hook.
        mNavMeshAgentController.ChangeStateNone();
        mNavMeshAgentController.Warp(mHook.Position);
        // The model's position and map are written here. The normal arrival callback does not
        // touch them.
        mNpc.Position = mHook.Position;
        mNpc.CurrentMapId = mHook.MapId;
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // 実行前には何もステータスを付与しない
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    /// <summary>
    /// タスク実行後に剥奪するステータスを取得
    /// </summary>
    /// <returns>実行後に剥奪するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        // 実行後には何もステータスを剥奪しない
        return Define.Character.Npc.AI.StatusEnum.None;
    }
}

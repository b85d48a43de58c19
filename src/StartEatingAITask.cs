/*
 * Starts eating in place. Both paths set Eat, play the SitEat action and attach the fork item.
 * Execute then finishes at once, without waiting for the action. GetOnStatus returns Eat, so the
 * executor's projection counts the NPC as eating once this task is queued.
 */
using UnityEngine;

/// <summary>
/// 食べ始めるAIタスク
/// </summary>
public class StartEatingAITask : INpcAITask
{
    private NpcModel mNpc;

    private IUnitController mUnitController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StartEatingAITask()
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
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // Eat is set before the action starts, so the status is in place even if the action fails
        // to play.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Eat);

        // Passes a null callback, so nothing waits on the SitEat action.
        mUnitController.PlayAction(Define.Action.Id.SitEat, Define.Action.TRANSITION_DURATION, null);
        mUnitController.ActivateItem(Define.Item.ID_FORK, false, UnitNodeHolder.TypeEnum.None);

        // Finishes immediately. The executor goes on to the next task while SitEat is still
        // playing.
        ended_callback();
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // The skipped path is identical apart from the missing callback, so running the task and
        // skipping it leave the same state.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Eat);

        mUnitController.PlayAction(Define.Action.Id.SitEat, Define.Action.TRANSITION_DURATION, null);
        mUnitController.ActivateItem(Define.Item.ID_FORK, false, UnitNodeHolder.TypeEnum.None);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Eat is counted as granted ahead of time.
        return Define.Character.Npc.AI.StatusEnum.Eat;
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

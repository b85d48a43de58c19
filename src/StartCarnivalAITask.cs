using UnityEngine;

/// <summary>
/// お祭りを開始するAIタスク
/// </summary>
public class StartCarnivalAITask : INpcAITask
{
    private NpcModel mNpc;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StartCarnivalAITask()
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
        mNavMeshAgentController = agent;
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // While Carnival is set, ChangeAI ignores schedule changes as long as the farm is holding
        // a carnival.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Carnival);
        // The agent is re-enabled, since the NPC may have been seated with the agent disabled.
        mNavMeshAgentController.SetEnabled(true);
        ended_callback();
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Carnival);
        mNavMeshAgentController.SetEnabled(true);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Reported so planning sees the NPC as in the carnival.
        return Define.Character.Npc.AI.StatusEnum.Carnival;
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

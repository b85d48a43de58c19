using UnityEngine;

/// <summary>
/// 仮眠AIタスク
/// </summary>
public class NapAITask : INpcAITask
{
    private NpcModel mNpc;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public NapAITask()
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
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // Nap is set and the task ends at once, so the flag persists until some other task clears
        // it.
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Nap);
        ended_callback();
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Nap);
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // Nap is reported so that tasks queued after this one see it as already set when
        // postprocess tasks are planned.
        return Define.Character.Npc.AI.StatusEnum.Nap;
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

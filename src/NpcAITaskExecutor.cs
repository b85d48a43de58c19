/*
 * Runs an NPC's AI as a queue of tasks, one at a time. Each task's completion calls ExecuteTask,
 * which starts the next. The constructor resolves a hook, either the held one or the private one,
 * and queues tasks for the current AI. ChangeAI and ChangeCarnivalAI switch the AI in NpcModel,
 * pick a new hook, adjust conditions and append tasks. Skipping drains the queue through each
 * task's ExecuteWhenSkipped instead of waiting for callbacks. A Pause status stops ExecuteTask,
 * and ReceiveNotification resumes it once Pause is gone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPCのAIタスクの実行者
/// </summary>
public class NpcAITaskExecutor : INpcAITaskExecutor, IObserver
{
    private NpcModel mNpcModel;

    private IUnitController mUnitController;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// Tasks waiting to start, in run order. The task already started lives in mCurrentTask, not
    /// here.
    /// </summary>
    private Queue<INpcAITask> mTasks = new Queue<INpcAITask>();

    private NpcAITaskFactory mFactory = new NpcAITaskFactory();

    /// <summary>
    /// Null when no task is running. ExecuteAIChange uses this and the queue length to decide
    /// whether a chain is already in progress.
    /// </summary>
    private INpcAITask mCurrentTask;

    /// <summary>
    /// Set when ExecuteTask stopped on Pause, so that ReceiveNotification knows a resume is owed.
    /// Any skip clears it.
    /// </summary>
    private bool mIsPausedTask;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="npc">NPCモデル</param>
    /// <param name="unit">ユニットコントローラ</param>
    /// <param name="agent">ナビメッシュエージェント</param>
    public NpcAITaskExecutor(NpcModel npc, IUnitController unit, INavMeshAgentController agent)
    {
        mNpcModel = npc;
        mUnitController = unit;
        mNavMeshAgentController = agent;

        // フックを取得する
        HookModel hook = null;
        // HookId -1 means no hook is held.
        if (mNpcModel.HookId != -1)
        {
            // フックIDが設定されている場合
            if (!SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mNpcModel.HookId, out hook))
            {
                // If the held hook cannot be obtained, the executor is left with an empty queue
                // and nothing running.
                return;
            }
        }
        else
        {
            // フックIDが設定されていない場合、無条件にプライベートマップに移動させる
            hook = WarpPrivateHook();
        }

        // 現在AIを取得する
        CharacterAIMasterModel ai = mNpcModel.Master.GetAI(mNpcModel.AIId);

        // 現在のAIからタスクを作る
        AddTasks(ai, hook, true);
        // Starts the first task synchronously. Tasks that finish at once call back into
        // ExecuteTask, so several can run before the constructor returns.
        ExecuteTask();
    }

    /// <summary>
    /// AIを変更する
    /// </summary>
    /// <param name="season">季節</param>
    /// <param name="day_of_week">曜日</param>
    /// <param name="hour">「時」</param>
    /// <param name="minute">「分」</param>
    /// <param name="weather">天気</param>
    /// <param name="finished_events">終了したイベント</param>
    /// <param name="when_skipped">飛ばしによる変更であるか</param>
    public void ChangeAI
    (
        Define.Time.SeasonEnum season,
        Define.Time.DayOfWeek day_of_week,
        int hour,
        int minute,
        Define.Weather.TypeEnum weather,
        int[] finished_events,
        bool when_skipped
    )
    {
        // お祭りに参加中であればAIを変更しない
        bool onCarnival = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsHeldCarnival &&
                          BitUtility.Has(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Carnival);
        // The AI stays fixed only when the farm is holding a carnival and the NPC itself carries
        // Carnival. Either condition alone is not enough.
        if (onCarnival)
        {
            return;
        }

        // AIの条件変更を試みる
        if (!mNpcModel.TryChangeAI(season, day_of_week, hour, minute, weather, finished_events))
        {
            // A refused change leaves the queue and the current task untouched.
            return;
        }
        ExecuteAIChange(when_skipped);
    }

    /// <summary>
    /// 祭り中のAIに変更する
    /// </summary>
    /// <param name="map_id">遷移先のマップのID</param>
    /// <param name="when_skipped">飛ばしによる変更であるか</param>
    public void ChangeCarnivalAI(int map_id, bool when_skipped)
    {
        // 現在AIを取得する
        CharacterAIMasterModel ai = mNpcModel.Master.GetAI(mNpcModel.AIId);

        // AIが無い、もしくは姿を消すAIであれば何もしない
        if (ai == null || ai.Type == Define.Character.Npc.AI.TypeEnum.Disappear)
        {
            // No carnival AI is applied to an NPC without an AI or one whose AI makes it
            // disappear.
            return;
        }

        // お祭りAIを取得する
        CharacterAIMasterModel carnivalAi = mNpcModel.Master.SelectCarnivalAI(map_id);
        // A null result means this NPC has no carnival AI for the given map.
        if (carnivalAi == null)
        {
            return;
        }

        // AIを変更する
        ChangeAI(carnivalAi.Id, when_skipped);
    }

    /// <summary>
    /// AIを変更する
    /// </summary>
    /// <param name="ai_id">AIのID</param>
    /// <param name="when_skipped">飛ばしによる変更であるか</param>
    public void ChangeAI(int ai_id, bool when_skipped)
    {
        // AIの変更を試みる
        if (!mNpcModel.TryChangeAI(ai_id))
        {
            // A refused change leaves the queue and the current task untouched.
            return;
        }

        ExecuteAIChange(when_skipped);
    }

    /// <summary>
    /// 現在実行中のタスクを終了させる
    /// </summary>
    public void ClearTask()
    {
        // Drains the queued tasks as well as the current one, each through its skipped path.
        ExecuteTasksWhenSkipped();
    }

    /// <summary>
    /// 通知を受信する
    /// </summary>
    public void ReceiveNotification()
    {
        // Resumes only if a run was actually paused and Pause has since been cleared. Other
        // notifications are ignored.
        if (mIsPausedTask && !BitUtility.Has(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Pause))
        {
            mIsPausedTask = false;
            ExecuteTask();
        }
    }

    /// <summary>
    /// AIを変更と遷移に必要な情報を更新する
    /// </summary>
    /// <param name="when_skipped">飛ばしによる変更であるか</param>
    private void ExecuteAIChange(bool when_skipped)
    {
        // 変更後のAIに応じてフックとコンディションを更新する
        CharacterAIMasterModel ai = mNpcModel.Master.GetAI(mNpcModel.AIId);
        // The hook is swapped before the condition changes, and only when the AI exists, since
        // ChangeHook reads ai.Type without a null check.
        HookModel hook = ai != null ? ChangeHook(ai) : null;
        // Energy and hunger change by the new AI's variation values. This is skipped when the AI
        // is missing.
        if (ai != null)
        {
            mNpcModel.AddCondition(Define.Character.Npc.Condition.TypeEnum.Energy, ai.EnergyVariation);
            mNpcModel.AddCondition(Define.Character.Npc.Condition.TypeEnum.Hunger, ai.HungerVariation);
        }

        // 飛ばす場合、直前に登録したタスクへ遷移する
        if (when_skipped)
        {
            // The first drain settles whatever was still running, so the status projection in
            // AddTasks starts from a finished state.
            ExecuteTasksWhenSkipped();
        }

        // この時点で、これから登録するタスク以外にまだ実行していないタスクがあるか
        bool hasCurrentTask = mCurrentTask != null || mTasks.Count > 0;

        // 現在のAIからタスクを作る
        AddTasks(ai, hook, false);

        // タスク遷移
        if (when_skipped)
        {
            // The second drain applies the tasks just queued at once, so a skipped change never
            // waits for animations or walks.
            ExecuteTasksWhenSkipped();
            return;
        }
        // If a chain is already running, the new tasks stay queued. The chain reaches them through
        // its own ExecuteTask callbacks.
        if (hasCurrentTask)
        {
            return;
        }
        ExecuteTask();
    }

    /// <summary>
    /// フックを変更する
    /// </summary>
    /// <param name="ai">現在のAIのマスタ</param>
    /// <returns>NPCがいるフック。取得できなかった場合はnull</returns>
    private HookModel ChangeHook(CharacterAIMasterModel ai)
    {
        // いるフックを返却する
        SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(mNpcModel.HookId);

        // AIのタイプからフックを決定する
        HookModel hook = null;
        // A Private AI always aims for the NPC's private hook.
        if (ai.Type == Define.Character.Npc.AI.TypeEnum.Private)
        {
            // プライベートマップに移動する
            SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mNpcModel.Master.PrivateHookId, out hook);
        }
        else
        {
            // -1 means the AI names no specific hook.
            if (ai.DestinationHookId != -1)
            {
                // 特定のフックが指定されている
                SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(ai.DestinationHookId, out hook);
            }
        }

        // フックが決定している場合、即時リターン
        if (hook != null)
        {
            mNpcModel.HookId = hook.Id;
            return hook;
        }

        // 指定したフック属性
        Define.Hook.Attribute hookAttribute = GetHookAttributeFromAIType(ai.Type);

        // 指定したフックを取得する
        if (!SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(ai.DestinationMapId1, hookAttribute, out hook) &&
            !SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(ai.DestinationMapId2, hookAttribute, out hook))
        {
            // 特定のフックが取得できなかった場合、プライベートマップに移動する
            SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mNpcModel.Master.PrivateHookId, out hook);
        }

        // フックが取得できなかった場合
        if (hook == null)
        {
            // HookId becomes -1 and null is returned, so AddTasks queues nothing for this change.
            mNpcModel.HookId = -1;
            return null;
        }
        mNpcModel.HookId = hook.Id;
        return hook;
    }

    /// <summary>
    /// AIのタイプからフックの属性を取得する
    /// </summary>
    /// <param name="ai_type">AIのタイプ</param>
    /// <returns>フックの属性</returns>
    private Define.Hook.Attribute GetHookAttributeFromAIType(Define.Character.Npc.AI.TypeEnum ai_type)
    {
        // Maps an AI type to the hook attribute searched for. For example, Nap gives CanSleep and
        // Eat gives CanEat, while every other type gives None.
        switch (ai_type)
        {
            case Define.Character.Npc.AI.TypeEnum.Nap:
                return Define.Hook.Attribute.CanSleep;
            case Define.Character.Npc.AI.TypeEnum.Eat:
                return Define.Hook.Attribute.CanEat;
            default:
                return Define.Hook.Attribute.None;
        }
    }

    /// <summary>
    /// 引数の条件に遷移するためのタスクを作る
    /// </summary>
    /// <param name="ai">AIのマスタ</param>
    /// <param name="hook">フック</param>
    /// <param name="should_skip_postprocess">事後処理を飛ばすか</param>
    private void AddTasks(CharacterAIMasterModel ai, HookModel hook, bool should_skip_postprocess)
    {
        // AIかフックが無ければ遷移できない
        if (ai == null || hook == null) { return; }

        // それまでに終了できないタスクはステータスを考慮しながらステータスを付与する
        Define.Character.Npc.AI.StatusEnum status = mNpcModel.Status;
        // Builds the status the NPC will have once all unfinished work is done. For example, with
        // Sit set and a StandUp task pending (off: Sit), Sit is dropped. A SitDown queued after it
        // (on: Sit) adds Sit back.
        if (mCurrentTask != null)
        {
            status = BitUtility.On(status, mCurrentTask.GetOnStatus());
            status = BitUtility.Off(status, mCurrentTask.GetOffStatus());
        }
        if (mTasks.Count > 0)
        {
            // Iterates over a copy, so the queue itself is not dequeued. Queue order is kept.
            List<INpcAITask> tasks = new List<INpcAITask>(mTasks);
            for (int i = 0; i < tasks.Count; ++i)
            {
                status = BitUtility.On(status, tasks[i].GetOnStatus());
                status = BitUtility.Off(status, tasks[i].GetOffStatus());
            }
        }
        // あくまで現在AIで実行できるタスクを作るのであるから後処理を飛ばす場合、
        // あらかじめ後処理タスクを実行する
        List<INpcAITask> list = new List<INpcAITask>();
        // Postprocess tasks are chosen from the projected status, not from the NPC's status at
        // this moment.
        list.AddRange(mFactory.CreatePostprocessTask(status));
        // Only the constructor passes true, so at startup the postprocess tasks are applied
        // instantly.
        if (should_skip_postprocess)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].Initialize(mNpcModel, hook, mUnitController, mNavMeshAgentController);
                mTasks.Enqueue(list[i]);
            }
            list.Clear(); // 次のAdd前にクリアしておく
            // This drains everything queued, including any earlier tasks, before the AI tasks
            // below are added.
            ExecuteTasksWhenSkipped();
        }

        // AI条件から現在AIに遷移するまでのタスクを作る
        list.AddRange(mFactory.CreateAITask(ai.Type, hook.Attribute));
        // Without a skip, the list holds the postprocess tasks followed by the AI tasks, and they
        // are queued in that order. Every task shares the same hook.
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].Initialize(mNpcModel, hook, mUnitController, mNavMeshAgentController);
            mTasks.Enqueue(list[i]);
        }
    }

    /// <summary>
    /// タスクを1つ実行する
    /// </summary>
    private void ExecuteTask()
    {
        // 一時停止中であれば中断
        if (BitUtility.Has(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Pause))
        {
            // The run stops without dequeuing anything. ReceiveNotification restarts it from the
            // same queue position.
            mIsPausedTask = true;
            return;
        }

        // すべてのタスクが終了している場合、停止する
        if (mTasks.Count == 0)
        {
            // With an empty queue, mCurrentTask becomes null, which marks the executor as idle.
            mCurrentTask = null;
            return;
        }

        // 次のタスクを実行する
        mCurrentTask = mTasks.Dequeue();
        // ExecuteTask itself is the end callback, so a finished task starts the next one.
        mCurrentTask.Execute(ExecuteTask);
    }

    /// <summary>
    /// すべてのタスクをキューから取り出して実行する（実行して終了するのみ）
    /// </summary>
    private void ExecuteTasksWhenSkipped()
    {
        // A pending resume is dropped because everything is about to be forced to its end.
        mIsPausedTask = false;

        // 実行中のタスクを強制終了させる
        if (mCurrentTask != null)
        {
            // The running task is forced to its end first. Its skipped path also clears flags it
            // may have left on, such as Reject or Move.
            mCurrentTask.ExecuteWhenSkipped();
            mCurrentTask = null;
        }

        // すべてのタスクを強制的に実行する
        int count = mTasks.Count;
        // The loop bound is fixed at entry, so it covers exactly the tasks queued when the drain
        // began.
        for (int i = 0; i < count; ++i)
        {
            var task = mTasks.Dequeue();
            task.ExecuteWhenSkipped();
        }
    }

    /// <summary>
    /// Hands back any held hook and takes the NPC's private hook. It then teleports the agent and
    /// the model there and faces the hook's FixDirection. If the private hook cannot be obtained,
    /// it returns null and leaves HookId at -1.
    /// </summary>
    private HookModel WarpPrivateHook()
    {
        // フックがあるならば返却する
        if (mNpcModel.HookId != -1)
        {
            SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(mNpcModel.HookId);
        }

        // フックを変更する
        HookModel hook = null;
        if (!SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mNpcModel.Master.PrivateHookId, out hook))
        {
            mNpcModel.HookId = -1;
            return null;
        }
        mNpcModel.HookId = hook.Id;

        // マップとポジションを更新する
        mNpcModel.CurrentMapId = hook.MapId;
        mNpcModel.Position = hook.Position;
        // The agent is warped after the model is updated, so both agree on the new position.
        mNavMeshAgentController.Warp(hook.Position);
        mNavMeshAgentController.LookAtImmediately(hook.FixDirection);
        return hook;
    }
}

/*
 * Builds ordered lists of NPC AI tasks. CreateAITask returns the steps that start an activity for
 * an AI type, and chooses some of them from the hook's attribute flags. CreatePostprocessTask
 * returns the steps that end every activity marked in the status flags. Tasks appear in the order
 * they are added, and each call returns a new list.
 */
using System.Collections.Generic;

/// <summary>
/// NPCAIタスクを作るクラス
/// </summary>
public class NpcAITaskFactory
{
	/// <summary>
	/// NPCのAI開始タスクを作る
	/// </summary>
	/// <param name="ai_type">AIの種類</param>
	/// <param name="hook_attribute">フックの属性</param>
	/// <returns>AIタスク</returns>
	public List<INpcAITask> CreateAITask(Define.Character.Npc.AI.TypeEnum ai_type, Define.Hook.Attribute hook_attribute)
	{
		// An AI type with no case yields an empty list rather than null.
		List<INpcAITask> ai_tasks = new List<INpcAITask>();

		switch(ai_type)
		{
			// 寝る
			case Define.Character.Npc.AI.TypeEnum.Sleep:
				{
					ai_tasks.Add(new MoveAITask());
					ai_tasks.Add(new LieDownAITask());
					ai_tasks.Add(new SleepAITask());
					break;
				}

			// 仕事する
			case Define.Character.Npc.AI.TypeEnum.Work:
				{
					// CanSit is checked before Fix, so a hook with both flags gets only
					// SitDownAITask.
					ai_tasks.Add(new MoveImmediatelyAITask());
					if (hook_attribute.Has(Define.Hook.Attribute.CanSit))
					{
						ai_tasks.Add(new SitDownAITask());
					}
					else if (hook_attribute.Has(Define.Hook.Attribute.Fix))
					{
						ai_tasks.Add(new LookAtAITask());
					}
					// StartWorkAITask is added whatever the attributes are. A hook without CanSit
					// or Fix gets move and then start work.
					ai_tasks.Add(new StartWorkAITask());
					break;
				}

			// 散歩する
			case Define.Character.Npc.AI.TypeEnum.Move:
				{
					ai_tasks.Add(new MoveAITask());
					// Flags are checked in the order CanSit, CanSleep, Fix, and only the first
					// match adds its tasks. For example, CanSleep with Fix gives LieDownAITask
					// then NapAITask, and a hook with none of these flags gets WanderAITask.
					if (hook_attribute.Has(Define.Hook.Attribute.CanSit))
					{
						ai_tasks.Add(new SitDownAITask());
					}
					else if (hook_attribute.Has(Define.Hook.Attribute.CanSleep))
					{
						ai_tasks.Add(new LieDownAITask());
						ai_tasks.Add(new NapAITask());
					}
					else if (hook_attribute.Has(Define.Hook.Attribute.Fix))
					{
						ai_tasks.Add(new LookAtAITask());
					}
					else
					{
						ai_tasks.Add(new WanderAITask());
					}
					break;
				}

			// 昼寝する
			case Define.Character.Npc.AI.TypeEnum.Nap:
				{
					// This is the same sequence as Sleep, ending in NapAITask instead of
					// SleepAITask.
					ai_tasks.Add(new MoveAITask());
					ai_tasks.Add(new LieDownAITask());
					ai_tasks.Add(new NapAITask());
					break;
				}

			// ランチを食べる
			case Define.Character.Npc.AI.TypeEnum.Eat:
				{
					ai_tasks.Add(new MoveImmediatelyAITask());
					// Eat always adds SitDownAITask, without checking CanSit on the hook.
					ai_tasks.Add(new SitDownAITask());
					ai_tasks.Add(new StartEatingAITask());
					break;
				}

			// カーニバル開始
			case Define.Character.Npc.AI.TypeEnum.Carnival:
				{
					ai_tasks.Add(new MoveImmediatelyAITask());
					// Carnival always adds LookAtAITask, without checking the hook attributes.
					ai_tasks.Add(new LookAtAITask());
					ai_tasks.Add(new StartCarnivalAITask());
					break;
				}

			// 消える
			case Define.Character.Npc.AI.TypeEnum.Disappear:
				{
					ai_tasks.Add(new MoveImmediatelyAITask());
					ai_tasks.Add(new DisappearAITask());
					break;
				}

			// 移動だけする
			case Define.Character.Npc.AI.TypeEnum.MoveImmediately:
				{
					// This uses the same attribute branching as Move, except that it starts with
					// MoveImmediatelyAITask.
					ai_tasks.Add(new MoveImmediatelyAITask());
					if (hook_attribute.Has(Define.Hook.Attribute.CanSit))
					{
						ai_tasks.Add(new SitDownAITask());
					}
					else if (hook_attribute.Has(Define.Hook.Attribute.CanSleep))
					{
						ai_tasks.Add(new LieDownAITask());
						ai_tasks.Add(new NapAITask());
					}
					else if (hook_attribute.Has(Define.Hook.Attribute.Fix))
					{
						ai_tasks.Add(new LookAtAITask());
					}
					else
					{
						ai_tasks.Add(new WanderAITask());
					}
					break;
				}
		}

		return ai_tasks;
	}

	/// <summary>
	/// NPCの終了後タスクを作る
	/// </summary>
	/// <param name="status">NPCの現在の状態</param>
	/// <returns>終了後タスク</returns>
	public List<INpcAITask> CreatePostprocessTask(Define.Character.Npc.AI.StatusEnum status)
	{
		// Each flag is checked on its own, so a combined status yields several tasks in this fixed
		// order. For example, Sleep with Sit gives GetUpAITask then StandUpAITask.
		List<INpcAITask> ai_tasks = new List<INpcAITask>();

		if (status.Has(Define.Character.Npc.AI.StatusEnum.Sleep))
		{
			ai_tasks.Add(new GetUpAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Work))
		{
			ai_tasks.Add(new FinishWorkAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Nap))
		{
			// Sleep and Nap both add GetUpAITask, so a status with both flags gets it twice.
			ai_tasks.Add(new GetUpAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Eat))
		{
			ai_tasks.Add(new FinishEatingAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Sit))
		{
			ai_tasks.Add(new StandUpAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Carnival))
		{
			ai_tasks.Add(new FinishCarnivalAITask());
		}
		if (status.Has(Define.Character.Npc.AI.StatusEnum.Disappear))
		{
			ai_tasks.Add(new AppearAITask());
		}

		// Returns an empty list when no listed flag is set.
		return ai_tasks;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the villagers of the farm scene: one NpcController per villager of the user, created under
/// this transform, and passes schedule changes, stays and resumes on to all of them.
/// </summary>
public class NpcGroupController : MonoBehaviour
{
	private List<NpcController> mNpcs = new List<NpcController>();

	/// <summary>
	/// Existing controllers are destroyed first, so calling this again rebuilds the villagers from
	/// the user data. Villagers without master data are left out.
	/// </summary>
	public void Initialize()
	{
		DestroyAllNpcs();

		NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;
		if (npcs == null)
		{
			return;
		}

		for (int i = 0; i < npcs.Length; i++)
		{
			if (npcs[i] == null || npcs[i].Master == null)
			{
				continue;
			}
			CreateNpcController(npcs[i]);
		}
	}

	/// <summary>
	/// The villager with this character id, or null.
	/// </summary>
	public ICommandHolderObject GetNpc(int id)
	{
		return mNpcs.Find(x => x.Id == id);
	}

	public void Stay()
	{
		for (int i = 0; i < mNpcs.Count; i++)
		{
			mNpcs[i].Stay();
		}
	}

	public void Resume()
	{
		for (int i = 0; i < mNpcs.Count; i++)
		{
			mNpcs[i].Resume();
		}
	}

	/// <summary>
	/// Gives every villager the AI its conditions now call for. While can_change_ais is false,
	/// such as while a carnival is held, routines stay as they are.
	/// </summary>
	public void ChangeAIs(Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, int minute, Define.Weather.TypeEnum weather, int[] finished_events, bool when_skipped, bool can_change_ais)
	{
		if (!can_change_ais)
		{
			return;
		}

		for (int i = 0; i < mNpcs.Count; i++)
		{
			mNpcs[i].AITaskExecutor.ChangeAI(season, day_of_week, hour, minute, weather, finished_events, when_skipped);
		}
	}

	/// <summary>
	/// Gives one villager the given AI.
	/// </summary>
	public void ChangeAI(int npc_id, int ai_id, bool when_skipped)
	{
		NpcController npc = mNpcs.Find(x => x.Id == npc_id);
		if (npc == null)
		{
			return;
		}

		npc.AITaskExecutor.ChangeAI(ai_id, when_skipped);
	}

	/// <summary>
	/// Sends the villagers that take part in the carnival on the map to it.
	/// </summary>
	public void ChangeCarnivalAIs(int map_id, bool when_skipped)
	{
		for (int i = 0; i < mNpcs.Count; i++)
		{
			mNpcs[i].AITaskExecutor.ChangeCarnivalAI(map_id, when_skipped);
		}
	}

	/// <summary>
	/// End-of-day step for every villager of the user: the day's talk, present and work flags are
	/// cleared, the wait before the next quest counts down a day and a quest whose due date has
	/// passed ends undelivered (its wait then starts in full).
	/// </summary>
	public void ResetNpcs()
	{
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		NpcModel[] npcs = user.Npcs;
		if (npcs == null)
		{
			return;
		}

		for (int i = 0; i < npcs.Length; i++)
		{
			if (npcs[i] == null)
			{
				continue;
			}
			npcs[i].ResetFlags();
			npcs[i].ReduceQuestInterval();
			if (npcs[i].HasQuest && npcs[i].Quest.IsExpiration(user.Time))
			{
				npcs[i].FinishQuest();
			}
		}
	}

	/// <summary>
	/// Called after the player has moved to another map.
	/// </summary>
	public void ResetNpcsAcceptActions()
	{
		for (int i = 0; i < mNpcs.Count; i++)
		{
			mNpcs[i].ResetAcceptActions();
		}
	}

	/// <summary>
	/// Returns null when the factory gives no controller.
	/// </summary>
	private NpcController CreateNpcController(NpcModel npc)
	{
		NpcController npc_controller = SingletonMonoBehaviour<FarmFactory>.Instance.CreateNpc(transform);
		if (npc_controller == null)
		{
			return null;
		}

		npc_controller.name = npc.Name;
		npc_controller.Initialize(npc);
		mNpcs.Add(npc_controller);
		return npc_controller;
	}

	private void DestroyAllNpcs()
	{
		for (int i = 0; i < mNpcs.Count; i++)
		{
			if (mNpcs[i] != null)
			{
				// Destroy is deferred to the end of the frame, so clearing the list afterwards is
				// fine.
				Destroy(mNpcs[i].gameObject);
			}
		}

		mNpcs.Clear();
	}
}

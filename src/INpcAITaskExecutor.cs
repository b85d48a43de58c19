/// <summary>
/// Runs a villager's AI: picks the AI for the time and situation and carries it out as tasks.
/// </summary>
public interface INpcAITaskExecutor
{
	/// <summary>
	/// Moves to the AI chosen for these conditions, if the villager's AI changes.
	/// </summary>
	void ChangeAI(Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, int minute, Define.Weather.TypeEnum weather, int[] finished_events, bool when_skipped);

	/// <summary>
	/// Moves to the villager's carnival AI for the map, if it has one.
	/// </summary>
	void ChangeCarnivalAI(int map_id, bool when_skipped);

	/// <summary>
	/// Moves to the given AI.
	/// </summary>
	void ChangeAI(int ai_id, bool when_skipped = false);

	/// <summary>
	/// Finishes every pending task at once.
	/// </summary>
	void ClearTask();
}

/// <summary>
/// One step that takes a villager toward the state its AI asks for, such as moving to a hook or
/// sitting down. NpcAITaskExecutor runs the steps in turn.
/// </summary>
public interface INpcAITask
{
	void Initialize(NpcModel npc, HookModel hook, IUnitController unit, INavMeshAgentController agent);

	/// <summary>
	/// Runs the step; ended_callback is called once it has finished.
	/// </summary>
	void Execute(System.Action ended_callback);

	/// <summary>
	/// Brings about the step's outcome at once, when time is skipped.
	/// </summary>
	void ExecuteWhenSkipped();

	/// <summary>
	/// The status the villager has gained once the step has run.
	/// </summary>
	Define.Character.Npc.AI.StatusEnum GetOnStatus();

	/// <summary>
	/// The status the villager has lost once the step has run.
	/// </summary>
	Define.Character.Npc.AI.StatusEnum GetOffStatus();
}

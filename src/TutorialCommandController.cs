/*
 * Minimal command holder for tutorial NPCs. It always reports the Npc type and exposes the id and
 * commands given to Initialize, with the id at -1 until then. Its unit and nav mesh controllers
 * are looked up on its own GameObject in Awake. Outlines are not drawn.
 */
using UnityEngine;

public class TutorialCommandController : UnityEngine.MonoBehaviour, ICommandHolderObject {

	private ICommand[] mCommands;
	private NavMeshAgentController mAgentController;
	private UnitController mUnitController;

	private int mId = -1;

	public int Id { get { return mId; } }
	public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Npc; } }
	public Vector3 LocalPosition { get { return transform.localPosition; } }
	public ICommand[] Commands { get { return mCommands; } }
	public IUnitController UnitController { get { return mUnitController; } }
	public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }

	public void Initialize(int id, ICommand[] commands) {
		mId = id;
		mCommands = commands;
	}

	public void ShowOutline() {}
	public void HideOutline() {}

	private void Awake() {
		mUnitController = GetComponent<UnitController>();
		mAgentController = GetComponent<NavMeshAgentController>();
	}
}

/*
 * Presents the commands and controllers of an NPC inside its trigger as its own, implementing
 * ICommandHolderObject by forwarding them. On enter, and on every stay frame, it copies state from
 * any collider that has both a command holder and an NpcController, so the last such collider wins
 * when several overlap. On exit it clears everything only for the collider whose GameObject was
 * stored last.
 */
using UnityEngine;

public class CollisionBridger : MonoBehaviour, ICommandHolderObject
{
    private INavMeshAgentController mAgentController;

    private IUnitController mUnitController;

    private NpcModel mNpcModel;

    private ICommand[] mCommands;

    [SerializeField]
    private GameObject mGameObject;

    private CollisionDetector mCollisiondetector;

    public int Id { get { return mNpcModel != null ? mNpcModel.Id : -1; } }

    public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Npc; } }

    /// <summary>
    /// Reports the tracked NPC's model position rather than this object's, or zero when no NPC is
    /// tracked.
    /// </summary>
    public Vector3 LocalPosition{ get { return mNpcModel != null ? mNpcModel.Position : Vector3.zero; } }

    public ICommand[] Commands { get { return mCommands; } }

    /// <summary>
    /// ユニットコントローラを返します。
    /// </summary>
    /// <returns></returns>
    public IUnitController UnitController
    {
        get
        {
            return mUnitController;
        }
    }

    /// <summary>
    /// ナビメッシュコントローラを返します.
    /// </summary>
    /// <returns></returns>
    public INavMeshAgentController NavMeshAgentController
    {
        get
        {
            return mAgentController;
        }
    }

    public void HideOutline()
    {

    }

    public void ShowOutline()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Captured from an entering collider that has a detector, including ones rejected below. It
        // is cleared only when the tracked NPC exits.
        var detector = other.GetComponent<CollisionDetector>();
        if (detector != null) {
            mCollisiondetector = detector;
        }

        var holder = other.GetComponent<ICommandHolderObject>();
        if (holder == null) {
            return;
        }

        var npc = other.GetComponent<NpcController>();
        if (npc == null) {
            return;
        }

        mGameObject = other.gameObject;
        mCommands = holder.Commands;
        mAgentController = npc.NavMeshAgentController;
        mUnitController = npc.UnitController;
        mNpcModel = UserManager.Instance.User.GetNpc(npc.Id);
    }

    void OnTriggerStay(Collider other)
    {
        // Capture is repeated on every stay frame. If several NPCs overlap and the tracked one
        // leaves, a remaining NPC is picked up again without a new enter.
        var holder = other.GetComponent<ICommandHolderObject>();
        if (holder == null) {
            return;
        }

        var npc = other.GetComponent<NpcController>();
        if (npc == null) {
            return;
        }

        mGameObject = other.gameObject;
        mCommands = holder.Commands;
        mAgentController = npc.NavMeshAgentController;
        mUnitController = npc.UnitController;
        mNpcModel = UserManager.Instance.User.GetNpc(npc.Id);
    }

    void OnTriggerExit(Collider other)
    {
        if (mGameObject == null) {
            return;
        }

        // The stored and exiting objects are compared by hash code. An exit that does not match
        // leaves the tracked NPC in place.
        if (mGameObject.GetHashCode() != other.gameObject.GetHashCode()) {
            return;
        }

        mGameObject = null;
        mCommands = null;
        mAgentController = null;
        mUnitController = null;
        mNpcModel = null;

        if (mCollisiondetector != null) {
            mCollisiondetector.Clear();
        }
        mCollisiondetector = null;
    }
}

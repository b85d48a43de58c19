/*
 * Shows the dish renderer only while a tracked NPC has the Eat status bit. The first NPC to enter
 * the trigger is looked up in the user's data and kept in mNpc. Enter, stay, exit and enable
 * events then re-read that NPC's status through SwitchRendererEnabled.
 */
using UnityEngine;
using Define;

using static Define.Character.Npc.AI;

public class DishSwitcher : MonoBehaviour {
    //===============================================================
    public DishSwitcher() {
    }
    //===============================================================
    // インスペクタで設定

    /// <summary>
    /// 料理gameObject
    /// </summary>
    [SerializeField] private Renderer mRenderer = null;

    //===============================================================
    // プロパティ
    private NpcModel mNpc = null;

    //===============================================================
    // 関数
    private void Awake() {
        // Hidden from the start; nothing shows it until an NPC is tracked.
        if (mRenderer != null) {
            mRenderer.enabled = false;
        }
    }
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer != Layer.INDEX_CHARACTER) {
            return;
        }
        // One NPC at a time: later arrivals are ignored until the tracked one leaves or stops
        // eating.
        if (mNpc != null) {
            return;
        }
        var commandHolderObject = other.GetComponent<ICommandHolderObject>();
        if (commandHolderObject != null && commandHolderObject.Type == Define.Object.TypeEnum.Npc) {
            mNpc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(commandHolderObject.Id);
            SwitchRendererEnabled();
        }
    }
    private void OnTriggerStay(Collider other) {
        if (other.gameObject.layer != Layer.INDEX_CHARACTER) {
            return;
        }
        // Any character-layer collider, NPC or not, refreshes the tracked NPC's state; with none
        // tracked this does nothing.
        SwitchRendererEnabled();
    }
    private void OnTriggerExit(Collider other) {
        if (other.gameObject.layer != Layer.INDEX_CHARACTER) {
            return;
        }
        var commandHolderObject = other.GetComponent<ICommandHolderObject>();
        if (commandHolderObject != null && commandHolderObject.Type == Define.Object.TypeEnum.Npc) {
            // Refreshed before clearing, so the renderer keeps the state it had as the NPC left.
            SwitchRendererEnabled();
            // Clears only when the leaving NPC is the tracked one.
            if (mNpc != null && mNpc.Id == commandHolderObject.Id) {
                mNpc = null;
            }
        }
    }
    private void OnEnable() {
        SwitchRendererEnabled();
        // An NPC that is no longer eating is dropped, so a new arrival can be tracked.
        if (mNpc != null && !BitUtility.Has(mNpc.Status, StatusEnum.Eat)) {
            mNpc = null;
        }
    }
    private void SwitchRendererEnabled() {
        if (mNpc == null || mRenderer == null) {
            return;
        }
        mRenderer.enabled = BitUtility.Has(mNpc.Status, StatusEnum.Eat);
    }
}

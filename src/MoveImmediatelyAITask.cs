/*
 * Moves the NPC to its hook, walking only while it is on the player's map and teleporting
 * otherwise. Execute either warps at once or subscribes WarpWorkplace to the agent's off-mesh-link
 * event and starts walking. In the second case, each link crossing becomes a chance to warp. Each
 * path that calls the stored end callback unsubscribes WarpWorkplace just before, and so does the
 * skipped path.
 */
using UnityEngine;

/// <summary>
/// 勤務地へ瞬時に移動するタスク
/// </summary>
public class MoveImmediatelyAITask : INpcAITask
{
    private NpcModel mNpc;

    private HookModel mHook;

    private INavMeshAgentController mNavMeshAgentController;

    /// <summary>
    /// Kept from Execute so that WarpWorkplace and the walk callback can finish the task later,
    /// outside the Execute call.
    /// </summary>
    private System.Action mEndedCallback;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MoveImmediatelyAITask()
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
        mHook = hook;
        mNavMeshAgentController = agent;
    }

    /// <summary>
    /// タスクを実行
    /// </summary>
    /// <param name="ended_callback">終了通知</param>
    public void Execute(System.Action ended_callback)
    {
        // Stored first because the branch below can finish synchronously through WarpWorkplace.
        mEndedCallback = ended_callback;

        // 移動を開始
        mNpc.Status = BitUtility.On(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
        // Compares the NPC's map with the player's map. A mismatch means nobody can watch the NPC,
        // so it warps instead of walking.
        if (mNpc.CurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)
        {
            // NPCがプレイヤーのいるマップから離れている場合、勤務地に瞬時に移動する
            WarpWorkplace(-1, -1);
        }
        else
        {
            // Subscribed before the walk starts so that an early link is caught. WarpWorkplace
            // ignores the two map ids it receives.
            mNavMeshAgentController.OnOffMeshLinkCallback += WarpWorkplace;
            GoToDestination();
        }
    }

    /// <summary>
    /// タスクを強制的に実行（飛ばし時）
    /// </summary>
    public void ExecuteWhenSkipped()
    {
        // Unsubscribes first so that a later link event cannot re-enter WarpWorkplace once the
        // task has been forced to its end.
        mNavMeshAgentController.OnOffMeshLinkCallback -= WarpWorkplace;
        mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
        mNavMeshAgentController.ChangeStateNone();
        mNavMeshAgentController.Warp(mHook.Position);
        mNpc.Position = mHook.Position;
        mNpc.CurrentMapId = mHook.MapId;
    }

    /// <summary>
    /// タスク実行前に付与するステータスを取得
    /// </summary>
    /// <returns>実行前に付与するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOnStatus()
    {
        // 実行前には何もステータスを付与しない
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    /// <summary>
    /// タスク実行後に剥奪するステータスを取得
    /// </summary>
    /// <returns>実行後に剥奪するステータス</returns>
    public Define.Character.Npc.AI.StatusEnum GetOffStatus()
    {
        // 実行後には何もステータスを剥奪しない
        return Define.Character.Npc.AI.StatusEnum.None;
    }

    /// <summary>
    /// 勤務地まで移動する
    /// </summary>
    private void GoToDestination()
    {
        // This can run more than once per task: from Execute, and again from WarpWorkplace. Each
        // call rebuilds the route from the current CurrentMapId, which WarpWorkplace may have just
        // changed.
        mNavMeshAgentController.GoToDestination
        (
            SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination(mNpc.CurrentMapId, mHook.MapId, mHook.Position),
            () =>
            {
                mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
                mNavMeshAgentController.ChangeStateNone();
                mNavMeshAgentController.OnOffMeshLinkCallback -= WarpWorkplace;
                mEndedCallback();
            }
        );
    }

    /// <summary>
    /// 勤務地のワープポイントまで移動する
    /// </summary>
    /// <param name="from_map_id">移動元マップのID</param>
    /// <param name="to_map_id">移動先マップのID</param>
    private void WarpWorkplace(int from_map_id = -1, int to_map_id = -1)
    {
        // ワープポイントまで移動させる
        HookModel entrance = null;
        // Looks for the destination map's Entrance hook. That hook is handed back with ReturnHook
        // as soon as its position and direction have been used.
        if (!SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(mHook.MapId, Define.Hook.Attribute.Entrance, out entrance))
        {
            // With no entrance, the NPC walks instead. When reached from the link event, the
            // subscription is left in place, so the next link tries again.
            GoToDestination();
            return;
        }
        // Faces and places the agent at the entrance before any decision about the rest of the
        // trip.
        mNavMeshAgentController.LookAtImmediately(entrance.FixDirection);
        mNavMeshAgentController.Warp(entrance.Position);
        SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(entrance.Id);
        // The model receives the hook's own position, not the entrance's, even though the agent
        // now stands at the entrance.
        mNpc.CurrentMapId = mHook.MapId;
        mNpc.Position = mHook.Position;

        // CurrentMapId was just set to the hook's map, so this compares the destination with the
        // player's map. With the player on map 3 and the hook on map 5, the NPC warps straight to
        // the hook and finishes. With the hook on map 3, it walks the rest of the way.
        if (mNpc.CurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)
        {
            // 勤務地にワープ
            mNavMeshAgentController.Warp(mHook.Position);
            // Finishes the same way as the walk callback does: Move is cleared, the agent is
            // reset, the handler is unsubscribed and then the end is signalled.
            mNpc.Position = mHook.Position;
            mNpc.Status = BitUtility.Off(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Move);
            mNavMeshAgentController.ChangeStateNone();
            mNavMeshAgentController.OnOffMeshLinkCallback -= WarpWorkplace;
            mEndedCallback();
        }
        else
        {
            // Unsubscribes before walking so that the final stretch on the player's map cannot
            // trigger a second warp.
            mNavMeshAgentController.OnOffMeshLinkCallback -= WarpWorkplace;
            GoToDestination();
        }
    }
}

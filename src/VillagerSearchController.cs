/*
 * Guide object that hovers beside the player and points toward the NPC being searched for. The
 * NavMeshAgent serves only as a pathfinder: every late update its position is pinned to the
 * player, and its steeringTarget gives the direction to point. That direction is smoothed and the
 * object is placed DISTANCE along it from the player, raised by OFFSET_POSITION. The destination
 * is the NPC itself on the same map, or else the current point of a RouteManager route. Map
 * changes advance the route.
 */
using UnityEngine;

/// <summary>
/// Initialize reads this agent with GetComponent, so the attribute ensures it exists.
/// </summary>
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]

public class VillagerSearchController : MonoBehaviour, IGadgetController
{
  private FarmPlayerController mPlayerController;
  private UnityEngine.AI.NavMeshAgent mNavMeshAgent;
  private NpcModel mTarget;
  private static readonly Vector3 OFFSET_POSITION = new Vector3(0.0f, 0.5f, 0.0f);
  private static readonly float DISTANCE = 0.7f;
  private static readonly float UPDATE_TIME = 1.0f;
  private static readonly float ROTATE_LIMIT = 30.0f;
  private static readonly float ROTATE_RATE = 0.1f;
  private static readonly float NAVMESH_AREA_COST = 1.0f;
  /// <summary>
  /// Accumulates frame time so that re-pathing happens at most once per UPDATE_TIME.
  /// </summary>
  private float mDeltaTime;
  private int mCurrentMapId;
  /// <summary>
  /// The NPC's map at the last route build, used to notice when the NPC moves to another map.
  /// </summary>
  private int mTargetCurrentMapId;
  /// <summary>
  /// The last applied direction, which starts as forward and is reused while a path is pending.
  /// </summary>
  private Vector3 mOldVector;
  private Vector3 mNextVector;
  private RouteManager.Route mRoute;
  private int mCurrentRouteIndex;

  public void Initialize (FarmPlayerController player)
  {
    mNavMeshAgent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
    mPlayerController = player;

    // Warp moves the agent to the player without walking a path.
    mNavMeshAgent.Warp(mPlayerController.LocalPosition);

    mDeltaTime = 0.0f;
    mCurrentMapId = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
    mTarget = SingletonMonoBehaviour<UserManager>.Instance.User.SearchNpc;
    mTargetCurrentMapId = mTarget.CurrentMapId;
    mOldVector = Vector3.forward;
    // Every area up to LAST_AREA_INDEX, exclusive, gets cost 1, so the path ignores per-area
    // costs.
    SetAreaMinCost ();

    mNavMeshAgent.Warp(mPlayerController.LocalPosition);

    // ルート初期化
    InitializeRoute ();
  }

  public void GadgetUpdate ()
  {
    // 一定の時間にTargetの位置を更新する
    mDeltaTime += Time.deltaTime;
    if (mDeltaTime >= UPDATE_TIME) {
      // 目的地の座標が違う場合更新する
      if (mNavMeshAgent.destination != mTarget.Position)
      {
        UpdateDestination ();
      }
      // Any leftover time is dropped, so the next check comes one full interval later.
      mDeltaTime = 0.0f;
    }

    // マップ移動したかを調べて、移動していたら座標をセットする
    if (mCurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) {
      mNavMeshAgent.Warp(mPlayerController.LocalPosition);
      mCurrentMapId = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;

      // 次のマップへの位置に更新
      UpdateDestinationMapMovement ();
    }

    // 経路が計算できるか
    if (mNavMeshAgent.pathPending == false) {
      // 次の1歩をキャラよりの早さに合わせて、ゆっくりと回転させる
      Vector3 vector = mNavMeshAgent.steeringTarget - mPlayerController.LocalPosition;
      vector.Normalize ();
      // 回転量
      float angle = Vector3.Angle (mOldVector, vector);
      Vector3 next_vector = Vector3.zero;
      // The threshold scales with frame time: at 60 fps it is 30 × 0.0167 ≈ 0.5 degrees. Larger
      // turns move only 10% of the way each frame. For example, from forward to right the result
      // is (0.1, 0, 0.9), which is about 0.906 long, so the offset shrinks slightly while turning.
      if (angle > ROTATE_LIMIT * Time.deltaTime) {
        next_vector = Vector3.Lerp (mOldVector, vector, ROTATE_RATE);
      }
      else {
        next_vector = vector;
      }
      mNextVector = next_vector;
    }
  }

  public void GadgetLateUpdate ()
  {
    // 次の1歩の位置を移動先とする
    // 滑らかな動きにするために、LateUpdateで処理させる
    mNavMeshAgent.nextPosition = mPlayerController.LocalPosition;
    // 向きと位置の更新
    if (mNavMeshAgent.pathPending == false) {
      // プレイヤーからオフセット分離れた位置に追従させる
      transform.position = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position + (mNextVector * DISTANCE) + OFFSET_POSITION;
      // The object's forward axis points world up and its up axis points along the direction.
      transform.rotation = Quaternion.LookRotation (Vector3.up, mNextVector);
      // Storing the direction gives the next frame's angle check its starting point.
      mOldVector = mNextVector;
    } else {
      // While a path is pending, the last direction is kept so the object still follows the
      // player.
      transform.position = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position + (mOldVector * DISTANCE) + OFFSET_POSITION;
      transform.rotation = Quaternion.LookRotation (Vector3.up, mOldVector);
    }
  }

  public void Destroy ()
  {
    GameObject.Destroy (gameObject);
  }

  // マップ移動中
  public void MapMovementCallback ()
  {
  }

  // マップ移動完了
  public void CompleteCallback ()
  {
  }

  // エリアのコストを設定する
  private void SetAreaMinCost ()
  {
    for (int i = 0; i < Define.NavMeshArea.LAST_AREA_INDEX; i++) {
      mNavMeshAgent.SetAreaCost (i, NAVMESH_AREA_COST);
    }
  }

  // ルート初期化
  private void InitializeRoute ()
  {
    // 目的地がマップ内部にあったら、目的地までルートを作る
    if (mTarget.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) {
      // When the NPC is on the player's map, the route is not needed.
      mNavMeshAgent.SetDestination(mTarget.Position);
      return;
    }

    // 目的地までの移動するルートを取得
    mRoute = SingletonMonoBehaviour<RouteManager>.Instance.GetRoute (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, mTarget.CurrentMapId);
    // When no route exists between the maps, the agent is aimed at the NPC's position anyway.
    if (mRoute == null) {
      // ルートがなければ目的地に設定
      mNavMeshAgent.SetDestination(mTarget.Position);
      return;
    }

    // 初期位置は0
    mCurrentRouteIndex = 0;
    // Rebuilding always starts again from the first route point.
    RouteManager.RoutePoint route_point = mRoute.GetRoutePoint (mCurrentRouteIndex);
    // 通過点のマップがプレイヤーと同じならそこを目的地にする
    if (route_point.ParentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) {
      mNavMeshAgent.SetDestination(route_point.Position);
      return;
    }

    // 通常は到達しないが、目的地に設定する
    mNavMeshAgent.SetDestination(mTarget.Position);
  }

  // NavMeshAgentの行き先更新
  private void UpdateDestination ()
  {
    // 目的地がマップ内部にあったら、目的地までルートを作る
    if (mTarget.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) {
      mNavMeshAgent.SetDestination(mTarget.Position);
      return;
    }

    // 追従対象のマップが変更された場合は再取得
    if (mTargetCurrentMapId != mTarget.CurrentMapId) {
      mTargetCurrentMapId = mTarget.CurrentMapId;
      // ルート初期化
      InitializeRoute ();
      return;
    }

    // ルートがなければ目的地に設定
    if (mRoute == null) {
      mNavMeshAgent.SetDestination(mTarget.Position);
      return;
    }

    // 次の座標取得
    RouteManager.RoutePoint route_point = mRoute.GetRoutePoint (mCurrentRouteIndex);
    // This re-applies the current route point, which changes only when the player changes maps.
    mNavMeshAgent.SetDestination(route_point.Position);
  }

  // マップ移動後の座標
  private void UpdateDestinationMapMovement ()
  {
    if (mRoute != null) {
      // 現在のマップIDがルート上にあって、次の座標がプレイヤーと同じならそこを目的地にする
      if (mRoute.ContainsMapId (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)) {
        mCurrentRouteIndex++;
        RouteManager.RoutePoint route_point = mRoute.GetRoutePoint (mCurrentRouteIndex);
        if (route_point.ParentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) {
          mNavMeshAgent.SetDestination(route_point.Position);
          return;
        }
      }
    }

    // ルート初期化
    InitializeRoute ();
  }
}

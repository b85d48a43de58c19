/*
 * Classifies action ids for animation playback. ShouldBlend decides whether switching from the
 * played action to a new one should blend, and it uses IsMoveAction for the locomotion group.
 * ConvertActionIdToFaceType maps an action to a facial expression. All three are pure lookups over
 * Define.Action.Id with no shared state.
 */
using UnityEngine;

public static class ActionUtility {
  public static bool ShouldBlend(Define.Action.Id action_id, Define.Action.Id played_action_id) {
    // ブレンドアウトのないアクション
    if (played_action_id == Define.Action.Id.Wakeup)    { return false; }
    if (played_action_id == Define.Action.Id.StandUp)    { return false; }

    // 移動系はブレンドを行う
    if (IsMoveAction(action_id)) {
      return true;
    }

    // 待機モーション系はブレンドを行う
    if (action_id == Define.Action.Id.Idle)      { return true; }
    if (action_id == Define.Action.Id.Sit)       { return true; }
    if (action_id == Define.Action.Id.SitEat)    { return true; }
    if (action_id == Define.Action.Id.Sleeping)  { return true; }
    if (action_id == Define.Action.Id.PushIdle)  { return true; }
    if (action_id == Define.Action.Id.LiftIdle)  { return true; }
    if (action_id == Define.Action.Id.Ride)      { return true; }
    if (action_id == Define.Action.Id.ShootEnd)  { return true; }
    if (action_id == Define.Action.Id.Talk)      { return true; }
    if (action_id == Define.Action.Id.Eat)       { return true; }
    
    // Any id not listed above and not accepted by IsMoveAction gets a hard cut with no blend.
    return false;
  }

  public static bool IsMoveAction(Define.Action.Id action_id) {
    if (action_id == Define.Action.Id.Walk)      { return true; }
    if (action_id == Define.Action.Id.WalkBack)  { return true; }
    if (action_id == Define.Action.Id.Run)       { return true; }
    if (action_id == Define.Action.Id.Tiptoe)    { return true; }
    if (action_id == Define.Action.Id.Push)      { return true; }
    if (action_id == Define.Action.Id.PushBack)  { return true; }
    if (action_id == Define.Action.Id.LiftWalk)  { return true; }
    if (action_id == Define.Action.Id.RideRun)   { return true; }
    if (action_id == Define.Action.Id.RideWalk)  { return true; }
    return false;
  }

  public static Define.Character.Face.TypeEnum ConvertActionIdToFaceType(Define.Action.Id action_id) {
    switch (action_id) {
    case Define.Action.Id.Angry:  return Define.Character.Face.TypeEnum.Angry;
    }
    // Only Angry has its own face; every other action, including ids added later to the enum,
    // falls back to Default.
    return Define.Character.Face.TypeEnum.Default;
  }
}

/*
 * Maps bug ids to prefab paths and turns an ActionPatternEnum value into the movement object that
 * drives a bug; it also holds bug timing constants. GetActionPatternController is the one place
 * that builds a pattern from the enum, so a new pattern needs both an enum member and a case
 * there.
 */
namespace Define
{
    public static class Bug
    {
        // 移動や飛行の挙動状態
        public enum ActionPatternEnum
        {
            None            = -1,   // none

            CircularFlying  = 1,    // 円運動
            Hopping         = 2,    // 飛び跳ねる
            StickTree       = 3,    // 木にひっつく
            HoveringMove    = 4,    // 止って滞空状態を繰り返す
            CrawlGround     = 5,    // 地面をクロールする
            ExponentialMove = 6,   // 指数関数移動の動き
        };

        public static string GetResourcePath(int bug_id)
        {
            return "Prefabs/Bug/pre_bug_" + bug_id;
        }

        /// <summary>
        /// Each case builds a new pattern from the same speed, transform, unit and nav-agent
        /// arguments. None, and any value without a case such as 0 (no member has it), falls
        /// through to null, so callers must handle a missing pattern.
        /// </summary>
        public static BugActionPattern GetActionPatternController(
            Bug.ActionPatternEnum action_pattern,
            float move_speed,
            UnityEngine.Transform tran,
            IUnitController unit,
            INavMeshAgentController nav
        ) {
            switch (action_pattern)
            {
                case Define.Bug.ActionPatternEnum.CircularFlying:
                    return new CircularFlyingActionPattern(move_speed, tran, unit, nav);
                case Define.Bug.ActionPatternEnum.Hopping:
                    return new HoppingActionPattern(move_speed, tran, unit, nav);
                case Define.Bug.ActionPatternEnum.StickTree:
                    return new StickTreeActionPattern(move_speed, tran, unit, nav);
                case Define.Bug.ActionPatternEnum.HoveringMove:
                    return new HoveringMoveActionPattern(move_speed, tran, unit, nav);
                case Define.Bug.ActionPatternEnum.CrawlGround:
                    return new CrawlGroundActionPattern(move_speed, tran, unit, nav);
                case Define.Bug.ActionPatternEnum.ExponentialMove:
                    return new ExponentialMoveActionPattern(move_speed, tran, unit, nav);
            } //switch
            return null;
        } //GetActionPatternController()

        /// <summary>
        /// 24 hours in minutes, one in-game day.
        /// </summary>
        public static readonly int POP_INTERVAL = Time.CALC_HOUR_MINUTES * 24;
        public const float FADE_OUT_SPEED = 1.25f;
        public const float CATCH_SWING_DOWNWARD_TIME = 0.3f;
    }
}

using UnityEngine;

/// <summary>
/// ボーナスタイムターゲット状態
/// </summary>
public class TargetBonusTimeState : ITargetState
{
    #region Private
    /// <summary>
    /// 射的状態
    /// </summary>
    private ShootingPlayState mShootingPlayState;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="play">射的の現在のステート</param>
    public TargetBonusTimeState(ShootingPlayState play)
    {
        mShootingPlayState = play;
    }

    /// <summary>
    /// プレイヤーが的を射的た時
    /// </summary>
    public void TargetAction()
    {
        // A hit on this target scores like a normal target and also counts toward the next bonus
        // target.
        mShootingPlayState.TargetNormalAction();
    }
}

/*
 * Links a bonus target to the play state: a hit is forwarded to TargetBonusAction, which adds
 * score and advances bonus progress.
 */
using UnityEngine;

/// <summary>
/// ボーナスターゲット状態
/// </summary>
public class TargetBonusState : ITargetState
{
    #region Private
    private ShootingPlayState mShootingPlayState;
    #endregion
    public TargetBonusState(ShootingPlayState play)
    {
        mShootingPlayState = play;
    }

    /// <summary>
    /// ターゲットを命中させたときの処理
    /// </summary>
    public void TargetAction()
    {
        mShootingPlayState.TargetBonusAction();
    }
}

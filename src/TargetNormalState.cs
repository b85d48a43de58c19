using UnityEngine;

/// <summary>
/// ターゲット通常状態
/// </summary>
public class TargetNormalState : ITargetState
{
    #region Private
    /// <summary>
    /// 射的メインステート
    /// </summary>
    private ShootingPlayState mShootingPlayState;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="play">射的プレイ状態</param>
    public TargetNormalState(ShootingPlayState play)
    {
        mShootingPlayState = play;
    }

    /// <summary>
    /// プレイヤーが的を射的た時の処理
    /// </summary>
    public void TargetAction()
    {
        // Each hit adds one to the score and one to the hit count that unlocks a bonus target.
        mShootingPlayState.TargetNormalAction();
    }
}

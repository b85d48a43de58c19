using UnityEngine;

/// <summary>
/// ターゲットペナルティ状態
/// </summary>
public class TargetPenaltyState : ITargetState
{
    #region Private
    /// <summary>
    /// 射的メインステート
    /// </summary>
    private ShootingPlayState mShootingPlayState;
    /// <summary>
    /// ターゲット場所
    /// </summary>
    private Vector3 mPosition;
    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="play">射的進行状態</param>
    public TargetPenaltyState(ShootingPlayState play,Vector3 pos)
    {
        mShootingPlayState = play;
        mPosition = pos;
    }

    /// <summary>
    /// プレイヤーが的を射的たときの処理
    /// </summary>
    public void TargetAction()
    {
        // The penalty uses the target's position stored at construction, not its position at the
        // time of the hit.
        mShootingPlayState.TargetPenaltyAction(mPosition);
    }
}

/*
 * Base behaviour for a bug. Each frame, Update runs the subclass's UpdateAction first; then, while
 * a move is active, it turns the transform to face the stored direction and advances it by
 * direction × speed × delta time. Subclasses either start and stop that built-in move with
 * StartMovement and StopMovement, or move the transform themselves. FlyAway turns the nav agent
 * off and launches such a move. Ellimination only raises a flag for the owner to read, and the
 * chirp and elimination flags are public read-only state for outside code.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 虫 の 行動パターンの継承元.
/// </summary>
public abstract class BugActionPattern
{
    /// <summary>実際に進む方向.</summary>
    private Vector3 mMovementDirection;

    /// <summary>飛び去るときに鳴らす情景SEのID.</summary>
    private int mFlyAwaySoundId = -1;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="speed">移動速度</param>
    /// <param name="tran">虫のTransform</param>
    /// <param name="unit">虫のIUnitRontroller</param>
    /// <param name="nav">虫のINavMeshAgentController</param>
    public BugActionPattern(float speed, Transform tran, IUnitController unit, INavMeshAgentController nav)
    {
        this.Transform = tran;
        this.UnitController = unit;
        this.NavMeshController = nav;
        this.MovementSpeed = speed;
        this.IsMove = false;
        this.IsElimination = false;
        this.IsChirp = true;
    }

    /// <summary>虫のTransform.</summary>
    protected Transform Transform
    {
        get;
        private set;
    }

    /// <summary>虫のIUnitRontroller.</summary>
    protected IUnitController UnitController
    {
        get;
        private set;
    }

    /// <summary>虫のINavMeshAgentController.</summary>
    protected INavMeshAgentController NavMeshController
    {
        get;
        private set;
    }

    /// <summary>移動速度.</summary>
    protected float MovementSpeed
    {
        get;
        private set;
    }

    /// <summary>移動している状態か.</summary>
    protected bool IsMove
    {
        get;
        private set;
    }

    /// <summary>虫が鳴いている状態か.</summary>
    public bool IsChirp
    {
        get;
        private set;
    }

    /// <summary>除去された状態(リクエストを投げて消える)になっているか.</summary>
    public bool IsElimination
    {
        get;
        private set;
    }

    /// <summary>
    /// 飛び去る時に鳴らすSEのセット.
    /// </summary>
    /// <param name="sound_id">鳴らすSEのID</param>
    public void SetFlyAwaySoundId(int sound_id)
    {
        mFlyAwaySoundId = sound_id;
    }

    /// <summary>
    /// 時間経過.
    /// </summary>
    /// <param name="delta_time">経過時間</param>
    public void Update(float delta_time)
    {
        // UpdateAction runs before the move step, so a StartMovement or StopMovement call made
        // this frame already applies to this frame's step.
        UpdateAction(delta_time);
        if (IsMove)
        {
            this.Transform.rotation = Quaternion.LookRotation(mMovementDirection);
            // The step is not normalised here, so its length is speed × delta time × direction
            // length. For example, speed 2, 0.5 s and a unit direction move the bug 1 unit.
            this.Transform.position += mMovementDirection * MovementSpeed * delta_time;
        }
    }

    /// <summary>
    /// 移動の開始.
    /// </summary>
    /// <param name="dir">移動する方向</param>
    protected void StartMovement(Vector3 dir)
    {
        IsMove = true;
        mMovementDirection = dir;
    }

    /// <summary>
    /// 移動の終了.
    /// </summary>
    protected void StopMovement()
    {
        IsMove = false;
    }

    /// <summary>
    /// 飛び去る動作.
    /// </summary>
    protected void FlyAway()
    {
        // Chirping stops as soon as the bug starts to fly away.
        IsChirp = false;
        NavMeshController.SetEnabled(false);
		// ジャンプして葉っぱから落ちても真っすぐ飛ぶとは限らないので斜め方向
		Vector3 __direction = (Random.Range(0, 2) == 0 ? -Transform.right + Vector3.forward : Transform.right + Vector3.right).normalized;
        // The direction above is normalised, so the flight covers MovementSpeed units per second.
        // The integer Random.Range(0, 2) yields 0 or 1, so each of the two diagonals is picked
        // half the time.
        StartMovement(__direction);
        UnitController.PlayAction(Define.Action.Id.Fly, Define.Action.TRANSITION_DURATION);
        // SE再生
        if (mFlyAwaySoundId != -1)
        {
            // A sound ID of -1, the initial value, means SetFlyAwaySoundId was never given a
            // sound, and nothing plays.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mFlyAwaySoundId);
        }
    }

    /// <summary>
    /// 自然消滅する動作.
    /// </summary>
    protected void Ellimination()
    {
        // Only the flag is set; removing the bug is left to whatever reads IsElimination.
        IsElimination = true;
    }

    /// <summary>
    /// 近い場所に移動できる座標があるかの確認.
    /// </summary>
    /// <param name="pos">元の座標</param>
    /// <param name="available_pos">backに返却する近い座標</param>
    /// <returns>true,false</returns>
    protected bool CheckAvailablePosition(Vector3 pos, out Vector3 available_pos) {
        // available_pos is filled in either case. The result is true only when the sampled point
        // equals the input under Unity's tolerant Vector3 equality, meaning the input already lies
        // where the agent can go.
        available_pos = NavMeshController.GetAvailablePosition(pos);
        return pos == available_pos;
    }

    /// <summary>
    /// 時間経過更新.
    /// </summary>
    /// <param name="delta_time">経過時間</param>
    protected abstract void UpdateAction(float delta_time);


    /// <summary>
    /// 到達時の動作.
    /// </summary>
    /// <param name="approach_tran">到達したコライダーのTransform</param>
    /// <param name="approach_unit">到達したコライダーのUnitController</param>
    public abstract void OnApproach(Transform approach_tran, IUnitController approach_unit);

    /// <summary>
    /// 離れた時の動作.
    /// </summary>
    /// <param name="approach_tran">離れたコライダーのTransform</param>
    /// <param name="approach_unit">離れたコライダーのUnitController</param>
    public abstract void OnLeave(Transform approach_tran, IUnitController approach_unit);

    /// <summary>
    /// フェードアウトの開始時コールバック.
    /// </summary>
    public virtual void OnFadeOut() {
    }
}

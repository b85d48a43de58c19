using UnityEngine;

/// <summary>
/// Per-frame state for pushing a snowball: Setup enables input, Grab moves the snowball each frame,
/// Break or Interruption both lead to End, and End returns to Free.
/// </summary>
public class FarmMakeSnowmanState : IFarmState
{
    private enum State
    {
        Setup,
        Grab,
        Break,
        Interruption,
        End,

        None = -1
    }

    private static readonly float SNOWBALL_POSITION_OFFSET_SMALL = 0.8f;
    private static readonly float SNOWBALL_POSITION_OFFSET_MIDDLE = 1.2f;
    private static readonly float SNOWBALL_POSITION_OFFSET_LARGE = 1.5f;

    private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

    private FarmPlayerController mPlayerController = null;

    private FarmCameraController mCameraController = null;

    private SnowballController mSnowballController = null;

    private SnowmanFactory mSnowmanFactory = null;

    private EffectController mSizeUpEffect = null;

    /// <summary>
    /// Break effect slots: 0-1 small, 2-3 middle, 4-5 large, as filled in BeginCallback. Each size
    /// has two slots so both balls in a collision can play one.
    /// </summary>
    private EffectController[] mBreakEffects = new EffectController[6];

    private NpcGroupController mNpcGroupController = null;

    private AnimalGroupController mAnimalGroupController = null;

    private BugGroupController mBugGroupController = null;

    private State mState = State.None;

    private Transform mPlayerTransform = null;
    private Transform mSnowballTransform = null;
    private NavMeshAgentController mSnowballAgentController = null;
    private int mCurrentNavMeshArea = -1;

    private bool mIsEnableUpdate = false;

    private System.Action<
        WarpPointModel,
        bool,
        System.Action> mPlayerMapMovement = null;

    private bool mIsPlayedSizeUpEffect = false;
    /// <summary>
    /// Marks a break effect whose playback was handed to a snowball. EndCallback removes only the
    /// effects still marked false.
    /// </summary>
    private bool[] mIsPlayedBreakEffects = new bool[6];

    public FarmMakeSnowmanState(
        System.Action<Define.Scene.Farm.StateEnum> callback,
        System.Action<WarpPointModel, bool, System.Action> map_movement,
        FarmPlayerController player,
        FarmCameraController camera,
        NpcGroupController npcs,
        AnimalGroupController animals,
        BugGroupController bugs
    )
    {
        mChangeStateCallback = callback;
        mPlayerMapMovement = map_movement;
        mPlayerController = player;
        mCameraController = camera;

        mSnowmanFactory = new SnowmanFactory();

        mNpcGroupController = npcs;
        mAnimalGroupController = animals;
        mBugGroupController = bugs;
    }

    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // The cast runs before the null check, so a collided object that is not a
        // SnowballController also falls back to Free.
        mSnowballController = collided_obj as SnowballController;

        if (mPlayerController == null ||
            mCameraController == null ||
            mSnowballController == null ||
            collided_obj == null ||
            stacked_command == null)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        ResponseModel response = null;
        // A failed command still requests Free but does not return, so setup below still runs.
        if (stacked_command.Execute(out response) == false)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
        }

        // Input stays off until SetUp turns it back on on the first Grab frame, so no stick input
        // reaches the ball before it is positioned.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        mSnowballAgentController = mSnowballController.NavMeshAgentController as NavMeshAgentController;

        mPlayerController.IsNormalMoveMode = false;
        mPlayerController.IsAutoMoveAction = false;
        mPlayerTransform = mPlayerController.transform;
        mSnowballTransform = mSnowballController.transform;

        mState = State.Setup;
        // Start from walkable so the first GetNavMeshArea lookup has a mask to exclude.
        mCurrentNavMeshArea = Define.NavMeshArea.INDEX_WALKABLE;
        mIsEnableUpdate = true;

        if (mNpcGroupController != null)
        {
            mNpcGroupController.Resume();
        }

        if (mAnimalGroupController != null)
        {
            mAnimalGroupController.Resume();
        }

        if (mBugGroupController != null)
        {
            mBugGroupController.Resume();
        }

        // Effects are created asynchronously and may not be ready on the first frames. A null
        // result leaves the slot empty, and EndCallback then skips that empty slot.
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.SNOWBALL_SIZEUP_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mSizeUpEffect = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mSizeUpEffect.Stop(false);

                mIsPlayedSizeUpEffect = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.SMALL_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[0] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[0].Stop(false);

                mIsPlayedBreakEffects[0] = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.SMALL_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[1] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[1].Stop(false);

                mIsPlayedBreakEffects[1] = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.MIDDLE_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[2] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[2].Stop(false);

                mIsPlayedBreakEffects[2] = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.MIDDLE_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[3] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[3].Stop(false);

                mIsPlayedBreakEffects[3] = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.LARGE_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[4] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[4].Stop(false);

                mIsPlayedBreakEffects[4] = false;
            }
        );

        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            Define.Snowman.LARGE_SNOWBALL_BREAK_EFFECT_ID,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                mBreakEffects[5] = effect;

                // ここで再生しちゃうとすぐにまとまっちゃうっぽい
                mBreakEffects[5].Stop(false);

                mIsPlayedBreakEffects[5] = false;
            }
        );
    }

    /// <summary>
    /// Stamina is checked before anything else. This only requests Overwork, and the rest of the
    /// frame still runs.
    /// </summary>
    public void Update()
    {
        // 雪玉化中にスタミナが尽きたら強制的に終了する
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Overwork);
        }

        // 雪玉とのInteractionが決まったら、雪玉を操作する
        if (mSnowballController == null)
        {
            // 外部の動作で、雪玉とのInteractionが切れたのでこのStateを終了させる
            End();

            return;
        }

        // Cleared once a warp starts, so the warp is not triggered again while the map change
        // finishes.
        if (mIsEnableUpdate == false)
        {
            return;
        }

        WarpPointModel warp_point = null;
        if (mPlayerController != null &&
            SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint(
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId,
                mPlayerController.LocalPosition,
                out warp_point) &&
            warp_point != null
        )
        {
            // マップのイベントオープン状態を更新しておく
            SingletonMonoBehaviour<EventManager>.Instance.SetMapEvent(warp_point.DestinationMapId);
            SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();

            // イベントスキップ中はマップイベントの確認をしない
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
            {
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = warp_point.DestinationMapId;
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
                mIsEnableUpdate = false;
                return;
            }

            mIsEnableUpdate = false;

            mPlayerMapMovement(
                warp_point,
                true,
                () =>
                {
                    // このイベントの終了にする
                    End();
                }
            );
            return;
        }

        switch (mState)
        {
            case State.Setup:
            {
                SetUp();
            }
            break;

            case State.Grab:
            {
                Grab();
            }
            break;

            case State.Break:
            {
                Break();
            }
            break;

            case State.End:
            {
                End();
            }
            break;

            case State.Interruption:
            {
                Interruption();
            }
            break;

            default:
            {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }
            break;
        }
    }

    /// <summary>
    /// Runs after Update so the camera follows the player position after this frame's movement.
    /// </summary>
    public void LateUpdate()
    {
        // ズームした際に、Playerが意図しない画面外へ移動することがあるため、カメラの注視位置を更新する
        if (mCameraController != null && mPlayerController != null)
        {
            mCameraController.SetLookAtPos(mPlayerTransform.localPosition);
        }
    }

    /// <summary>
    /// Restores what BeginCallback turned off: normal movement, input, and the paused NPC, animal
    /// and bug groups. It assumes BeginCallback got past its null checks.
    /// </summary>
    public void EndCallback()
    {
        mPlayerController.IsNormalMoveMode = true;
        mPlayerController.IsAutoMoveAction = true;
        mPlayerController.PlayAction(Define.Action.Id.Idle);
        mPlayerController.CollisionDetector.Clear();

        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

        if (mNpcGroupController != null)
        {
            mNpcGroupController.Stay();
        }

        if (mAnimalGroupController != null)
        {
            mAnimalGroupController.Stay();
        }

        if (mBugGroupController != null)
        {
            mBugGroupController.Stay();
        }

        if (mIsPlayedSizeUpEffect == false && mSizeUpEffect != null)
        {
            mSizeUpEffect.Remove();
        }

        for (int i = 0; i < 6; i++)
        {
            if (mIsPlayedBreakEffects[i] == false && mBreakEffects[i] != null)
            {
                mBreakEffects[i].Remove();
            }
        }
    }

    public void InputButtonCallback(InputButtonModel buttons)
    {
        // 操作系は何もしない
    }

    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        // 操作系は何もしない
    }

    public void InputButtonUpCallback(InputButtonModel buttons)
    {
        // 中断
        if (buttons.Has(InputDefine.ButtonId.B))
        {
            mState = State.Interruption;
        }
    }

    public void InputAnalogStickLCallback(Vector2 state)
    {
        mPlayerController.InputAnalogStickLCallback(state);

        // Pulling back plays PushBack and any other direction plays Push. The snowball moves the
        // same way in both cases.
        if (state.y < 0.0f)
        {
            mPlayerController.PlayAction(Define.Action.Id.PushBack);

            if (mState == State.Grab)
            {
                MoveSnowball(state);
            }
        }
        else
        {
            mPlayerController.PlayAction(Define.Action.Id.Push);

            if (mState == State.Grab)
            {
                MoveSnowball(state);
            }
        }

        // 左アナログ中に雪玉の当たり判定に触れたら変身を中断する
        if (GetCollidedSnowball(mSnowballController.CollisionDetector.CollidedObjects(false)) &&
            mState == State.Grab
        )
        {
            mState = State.Interruption;
        }
    }

    public void InputAnalogStickLReleaseCallback()
    {
        mPlayerController.InputAnalogStickLReleaseCallback();

        // 待機に戻す
        mPlayerController.PlayAction(Define.Action.Id.PushIdle);
    }

    public void InputAnalogStickRCallback(Vector2 state)
    {
        if (mCameraController == null)
        {
            return;
        }

        if (state.y < 0.0f)
        {
            // ズーム （引き）
            mCameraController.ZoomOut();
        }
        else if (state.y > 0.0f)
        {
            // ズーム （寄り）
            mCameraController.ZoomIn();
        }
    }

    public void InputAnalogStickRReleaseCallback()
    {
        // カメラ移動系は何もしない
    }

    private void SetUp()
    {
        // プレイヤーを変身状態にする
        mPlayerController.PlayAction(Define.Action.Id.PushIdle);

        // 入力をEnableにする
        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

        mState = State.Grab;
    }

    /// <summary>
    /// Keeps the snowball at a size-dependent distance in front of the player every frame and
    /// breaks it once it leaves a permitted NavMesh area.
    /// </summary>
    private void Grab()
    {
        mSnowballController.NavMeshAgentController.Warp(GetSnowballPositionFormPlayer());

        // 雪玉の向きをプレイヤーに合わせる
        mSnowballTransform.rotation = mPlayerController.transform.rotation;

        // 今いるエリアを取得する
        int area = 0;
        // Excludes the current area from the lookup so only a change of area updates
        // mCurrentNavMeshArea. If the lookup fails, the last known area is kept.
        if (mSnowballAgentController.GetNavMeshArea(mSnowballTransform.localPosition, ~mCurrentNavMeshArea, out area))
        {
            mCurrentNavMeshArea = area;
        }

        // 今いるエリアで雪玉が生成可能か判定し、まとまれなかったら変身中断
        int masked_area = mCurrentNavMeshArea & Define.Snowman.PERMISSION_AREA;

        if (masked_area == 0)
        {
            mState = State.Break;
        }
    }

    private void Break()
    {
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        mSnowballController.Break(
            mBreakEffects[Define.Snowman.GetPlayerEffectIndex(mSnowballController.Size)],
            true
        );
        // The index is computed again after Break, so it matches the call above only if Break does
        // not change Size.
        mIsPlayedBreakEffects[Define.Snowman.GetPlayerEffectIndex(mSnowballController.Size)] = true;

        mState = State.End;
    }

    private void Interruption()
    {
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        mSnowballController.DisableCollisionDetector();

        mState = State.End;
    }

    private void End()
    {
        mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
    }

    /// <summary>
    /// Sizes other than Small, Middle or Large fall through to the world origin.
    /// </summary>
    private Vector3 GetSnowballPositionFormPlayer()
    {
        switch (mSnowballController.Size)
        {
            case Define.Snowman.SizeEnum.Small:
            {
                return mPlayerTransform.position + (mPlayerTransform.forward * SNOWBALL_POSITION_OFFSET_SMALL);
            }

            case Define.Snowman.SizeEnum.Middle:
            {
                return mPlayerTransform.position + (mPlayerTransform.forward * SNOWBALL_POSITION_OFFSET_MIDDLE);
            }

            case Define.Snowman.SizeEnum.Large:
            {
                return mPlayerTransform.position + (mPlayerTransform.forward * SNOWBALL_POSITION_OFFSET_LARGE);
            }
        }

        return Vector3.zero;
    }

    private bool GetCollidedSnowball(ICommandHolderObject[] collided_objs)
    {
        if (collided_objs == null ||
            mSnowballController == null
        )
        {
            return false;
        }

        // プレイヤー以外で当たり判定に入った雪玉だけを集める
        System.Collections.Generic.List<SnowballController> snowballs = new System.Collections.Generic.List<SnowballController>();

        for (int i = 0; i < collided_objs.Length; i++)
        {
            SnowballController snowball = collided_objs[i] as SnowballController;

            if (snowball == null ||
                snowball.GetHashCode() == mSnowballController.GetHashCode())
            {
                continue;
            }

            snowballs.Add(snowball);
        }

        // 雪玉の大きさによる特殊効果（雪だるまの生成など）処理
        for (int i = 0; i < snowballs.Count; i++)
        {
            // Only a larger snowball makes a snowman. The new snowman takes that ball's position
            // and size, and both balls break without their own end handling.
            if (mSnowballController.Size < snowballs[i].Size)
            {
                // 雪玉から雪だるまが生まれる
                mSnowmanFactory.CreateSnowman(
                    mSnowballTransform.parent,
                    snowballs[i].LocalPosition,
                    snowballs[i].Size
                );

                // 小さい方の雪玉を崩して当たり判定を消しておく
                mSnowballController.Break(
                    mBreakEffects[Define.Snowman.GetPlayerEffectIndex(mSnowballController.Size)],
                    false
                );

                // 大きい方の雪玉を崩して当たり判定を消し去る
                snowballs[i].Break(
                    mBreakEffects[1], // Smallの雪玉のから見た威力の効果
                    false
                );

                // 再生済みフラグを折っておく
                mIsPlayedBreakEffects[Define.Snowman.GetPlayerEffectIndex(mSnowballController.Size)] = true;
                mIsPlayedBreakEffects[Define.Snowman.GetOtherEffectIndex(snowballs[i].Size)] = true;

                // プレイヤーの持つ雪玉も相手の雪玉も当たり判定を全て消去させておく
                mSnowballController.CollisionDetector.Clear();

                // 演出
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(7001300);

                // Returns at the first merge, so any further collided snowballs are ignored this
                // frame.
                return true;
            }
            else if (mSnowballController.Size == snowballs[i].Size)
            {
                // 同じサイズの雪玉にぶつかったら自分のサイズの威力で雪玉を崩す
                mState = State.Break;
                snowballs[i].Break(
                    mBreakEffects[Define.Snowman.GetOtherEffectIndex(snowballs[i].Size)],
                    true
                );
                mIsPlayedBreakEffects[Define.Snowman.GetOtherEffectIndex(snowballs[i].Size)] = true;
            }
            else
            {
                // 小さい雪玉を崩す。この場合はプレイヤーは崩さない
                snowballs[i].Break(
                    mBreakEffects[Define.Snowman.GetOtherEffectIndex(snowballs[i].Size)],
                    true
                );
                mIsPlayedBreakEffects[Define.Snowman.GetOtherEffectIndex(snowballs[i].Size)] = true;

                // プレイヤーの持つ雪玉だけ当たり判定を全て消去させておく
                mSnowballController.CollisionDetector.Clear();
            }
        }

        return false;
    }

    private void MoveSnowball(Vector2 state)
    {
        // SizeUp may call the first callback, which ends the push with a Break, and the second
        // once the size-up effect has been played.
        mSnowballController.SizeUp(
            () =>
            {
                mState = State.Break;
            },
	        () =>
            {
                mIsPlayedSizeUpEffect = true;
            },
            mSizeUpEffect
        );

        Quaternion rotate = Quaternion.identity;

        if (state.y > 0.0f)
        {
            // 手前から動かしたら手前方向に雪玉が回る（回転軸は右方向）
            rotate = Quaternion.AngleAxis(Define.Snowman.ROTATE_RATE * Time.deltaTime, mSnowballController.transform.right);
        }
        else if (state.y < 0.0f)
        {
            // 奥から動かしたら奥方向に雪玉が回る（回転軸は左方向）
            rotate = Quaternion.AngleAxis(-Define.Snowman.ROTATE_RATE * Time.deltaTime, mSnowballController.transform.right);
        }
        else if (state.x > 0.0f)
        {
            // 右から動かしたら右方向に雪玉が回る（回転軸は手前方向）
            rotate = Quaternion.AngleAxis(-Define.Snowman.ROTATE_RATE * Time.deltaTime, mSnowballController.transform.forward);
        }
        else if (state.x < 0.0f)
        {
            // 左から動かしたら左方向に雪玉が回る（回転軸は奥方向）
            rotate = Quaternion.AngleAxis(Define.Snowman.ROTATE_RATE * Time.deltaTime, mSnowballController.transform.forward);
        }

        // Rotation is applied only to the child transform, so the visible ball rolls while the
        // agent's own facing stays matched to the player. For example, with ROTATE_RATE 180 at 60
        // fps the ball turns 3 degrees per frame.
        Quaternion target = rotate * mSnowballController.ChildrenTransform.rotation;

        mSnowballController.ChildrenTransform.rotation = target;
    }
}

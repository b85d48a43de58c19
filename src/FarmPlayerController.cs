/*
 * Drives the farm player character. Initialize builds the character and bag units, wires up the
 * collision detectors and restores the saved position and rotation from the user's player data.
 * Stick and button callbacks turn input into camera-relative directions, pick an animation and
 * speed from how far the stick is pushed, and move the character through the nav mesh agent
 * controller. Update writes the position and rotation back to the user's player data every frame,
 * so Initialize must run first because it assigns mTransform. IsFreeze, IsRide, IsLiftUp and
 * IsNormalMoveMode are set from outside and change how input is handled.
 */
using System.Collections;
using UnityEngine;

public class FarmPlayerController : MonoBehaviour
{
  [SerializeField]
  private NavMeshAgentController mAgentController = null;
  [SerializeField]
  private CollisionDetector mCollisionDetector = null;
  [SerializeField]
  private ExecuteCollisionDetector mExecuteCollisionDetector = null;
  //
  private UnitController mUnitController = null;
  /// <summary>
  /// Recreated by UpdateBag. The reference is kept so the previous bag object can be destroyed
  /// first.
  /// </summary>
  private UnitController mBagController = null;
  private Transform mTransform = null;

  // 移動 : Begin
  private bool mIsNormalMoveMode = true;

  /// <summary>
  /// When false and not riding, stick input moves at walk speed without changing the animation, and
  /// releasing the stick does not return to Idle.
  /// </summary>
  private bool mIsAutoMoveAction = true;

  /// <summary>
  /// Holds the raw stick vector until Move replaces it with the flattened, normalized direction.
  /// </summary>
  private Vector3 mMoveDirection = new Vector3();

  private Vector3 mLookDirection = new Vector3();

  /// <summary>
  /// True from stick input until release or ResetPlayerMoving. While it is set, button facing
  /// changes are ignored.
  /// </summary>
  private bool mIsMoving = false;
  // 移動 : End
  private EffectController mGradeupEffect = null;
  /// <summary>
  /// While true, LateUpdate keeps the grade-up effect on the player's position.
  /// </summary>
  private bool mIsGradup = false;

  private bool mIsLiftUp = false;

  private bool mIsRide = false;
  private bool mIsUsingSLChimney = false;

  private bool mIsFreeze = false;

  private bool mIsCollidedDoor = false;

  public IUnitController UnitController { get { return mUnitController; } }
  public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }
  public ICollisionDetector CollisionDetector { get { return mCollisionDetector; } }
  public Vector3 LocalPosition { get { return mTransform.localPosition; } }
  public Vector3 LookDirection { get { return mLookDirection; } }

  public bool IsNormalMoveMode
  {
    get { return mIsNormalMoveMode; }
    set { mIsNormalMoveMode = value; }
  }

  public bool IsAutoMoveAction
  {
    get { return mIsAutoMoveAction; }
    set { mIsAutoMoveAction = value; }
  }

  public bool IsLiftUp
  {
    get { return mIsLiftUp; }
    set { mIsLiftUp = value; }
  }

  public bool IsRide
  {
    get { return mIsRide; }
    set { mIsRide = value; }
  }

  public bool IsUsingSLChimney
  {
    get { return mIsUsingSLChimney; }
    set { mIsUsingSLChimney = value; }
  }

  public bool IsFreeze
  {
    get { return mIsFreeze; }
    set { mIsFreeze = value; }
  }

  public bool IsCollidedDoor { get { return mIsCollidedDoor; } }

  /// <summary>
  /// Order matters here: mTransform is set before the units are created under it, and
  /// mUnitController must exist before UpdateBag adds the bag to it as a child.
  /// </summary>
  public void Initialize()
  {
    mTransform = transform;

    mUnitController = UnitFactory.Instance.CreateCharacter(100, 0, mTransform);
    UpdateBag();
    this.gameObject.AddComponent<FootStepController>();
    this.gameObject.AddComponent<AgentSlipPastController>();
    
    mCollisionDetector.Initialize(mTransform, mUnitController);
    mExecuteCollisionDetector.Initialize(mTransform, mUnitController);
    
    AddAllInventoryItemToUnit();

    // 移動前に位置を補正します
    var player = UserManager.Instance.User.Player;
    // The saved position goes through the agent controller, while the saved rotation is applied
    // directly to the transform.
    NavMeshAgentController.Warp(player.Position, false);
    mTransform.localRotation = player.Rotation;

    // mGradeupEffect is only assigned in this callback, where it starts stopped. PlayGradeupEffect
    // and StopGradeupEffect use it without a null check.
    SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.GradeupLiquid, (effect) =>
    {
      if (effect == null) return;
      mGradeupEffect = effect;
      mGradeupEffect.Stop(false);
      mIsGradup = false;
    }, false);

    // 使用中のガジェットが制限時間内なら頭を大きくします
    var brain_gym = UserManager.Instance.User.GetUsingGadget(Define.Item.ID_BODY_PUMP);
    if (brain_gym != null)
    {
      var using_time = new TimeModel(brain_gym.UsedTime);
      var current_time = SingletonMonoBehaviour<EventManager>.Instance.RequestSkipTime;
      if (using_time != null && current_time != null)
      {
        using_time.AdvanceHours(Define.Item.GetTimeLimit(Define.Item.ID_BODY_PUMP));
        var using_elapsed_time = TimeUtility.ConvertTimeToElapsedMinutes(using_time.Hour, using_time.Minute);
        var current_elapsed_time = TimeUtility.ConvertTimeToElapsedMinutes(current_time.Hour, current_time.Minute);
        if (using_elapsed_time > current_elapsed_time)
        {
          // Going through the coroutine means input is also re-enabled when it finishes.
          HugeHead(0.0f);
        }
      }
      else
      {
        HugeHead(0.0f);
      }
    }

    // When the agent reports an invalid path while enabled, it warps 2 units opposite to its
    // facing. For example, at (0,0,5) facing +z it lands at (0,0,3).
    mAgentController.PathInvalidCallback = () =>
    {
      if (mAgentController.IsEnabled())
      {
        var back_dir = mAgentController.transform.forward.normalized;
        var back_move_short = back_dir * 2.0f;
        var warp_position = new Vector3(
          mAgentController.transform.localPosition.x - back_move_short.x,
          mAgentController.transform.localPosition.y - back_move_short.y,
          mAgentController.transform.localPosition.z - back_move_short.z
        );
        mAgentController.Warp(warp_position, true);
      }
    };
  }

  private void Update()
  {
    // The saved player data follows the transform every frame, which is what Initialize reads back
    // on the next start.
    UserManager.Instance.User.Player.Position = mTransform.localPosition;
    UserManager.Instance.User.Player.Rotation = mTransform.localRotation;
  }

  private void LateUpdate()
  {
    // Runs in LateUpdate so the effect follows movement already applied this frame.
    if (mIsGradup)
    {
      mGradeupEffect.SetLocalPosition(mTransform.localPosition);
    }
  }

  private void OnDestroy()
  {
    if (mGradeupEffect != null)
    {
      mGradeupEffect.Remove();
    }
  }

  public void InputButtonDownCallback(InputButtonModel buttons)
  {
    // Facing buttons do nothing while the stick is held, in grab mode, or while frozen.
    if (mIsMoving || !IsNormalMoveMode || IsFreeze)
    {
      return;
    }

    if (buttons.Has(InputButtonModel.Buttoninfo.Button.LEFT_UP))
    {
      // Each direction button sets a diagonal that is later made camera-relative. If no button
      // matches, the previous look direction is passed through TransformDirection again.
      mLookDirection.Set(1.0f, 0.0f, 1.0f);
    }
    else if (buttons.Has(InputButtonModel.Buttoninfo.Button.LEFT_RIGHT))
    {
      mLookDirection.Set(1.0f, 0.0f, -1.0f);
    }
    else if (buttons.Has(InputButtonModel.Buttoninfo.Button.LEFT_DOWN))
    {
      mLookDirection.Set(-1.0f, 0.0f, -1.0f);
    }
    else if (buttons.Has(InputButtonModel.Buttoninfo.Button.LEFT_LEFT))
    {
      mLookDirection.Set(-1.0f, 0.0f, 1.0f);
    }

    // The guard above ensures normal mode here, so the vector is rotated by the camera, flattened
    // and normalized. For example, (1,0,1) becomes length 1.
    mLookDirection = TransformDirection(mLookDirection);

    NavMeshAgentController.LookAtImmediately(mLookDirection);
  }

  public void InputAnalogStickLCallback(Vector2 state)
  {
    if (IsFreeze)
    {
      return;
    }

    mIsMoving = true;
    NavMeshAgentController.ResetAvoidancePriority();

    // Stick x maps to x and stick y maps to z before the camera rotation.
    mMoveDirection.Set(state.x, 0.0f, state.y);
    // The rate comes from the raw stick vector, before Move overwrites mMoveDirection.
    var rate = ConvertInputToRate(mMoveDirection);

    if (IsRide)
    {
      PlayAction(ConvertRateToAction(rate));
      Move(ConvertRateToSpeed(rate));
    }
    else
    {
      if (mIsAutoMoveAction)
      {
        PlayAction(ConvertRateToAction(rate));
        Move(ConvertRateToSpeed(rate));
      }
      else
      {
        // No PlayAction is called here, so whatever animation is playing continues.
        Move(Define.Character.Player.WALK_SPEED); // 強制Walk
      }
    }
  }

  public void InputAnalogStickLReleaseCallback()
  {
    mIsMoving = false;
    // This undoes the avoidance change made while moving. ResetPlayerMoving does the same thing
    // without touching the animation.
    NavMeshAgentController.SetAvoidancePriority(0);

    if (IsRide)
    {
      // While riding, Ride is played and stays in place of Idle.
      PlayAction(Define.Action.Id.Ride);
    }
    // 歩行アニメーション自動の場合はIdleに必ず戻しておく
    else if (mIsAutoMoveAction)
    {
      PlayAction(Define.Action.Id.Idle);
    }
  }

  public void PlayAction(Define.Action.Id action_id, System.Action end_callback = null, System.Action start_callback = null)
  {
    if (mUnitController == null)
    {
      return;
    }

    // Only Idle and Walk have lift variants. Run and Tiptoe play unchanged while lifting.
    if (mIsLiftUp)
    {
      if (action_id == Define.Action.Id.Idle)
      {
        action_id = Define.Action.Id.LiftIdle;
      }
      else if (action_id == Define.Action.Id.Walk)
      {
        action_id = Define.Action.Id.LiftWalk;
      }
    }

    mUnitController.PlayAction(action_id, Define.Action.TRANSITION_DURATION, end_callback, start_callback);
  }

  public void LookAt(Vector3 target, System.Action rotated_callback = null)
  {
    if (mAgentController != null)
    {
      // The caller's callback runs first, then FinishLookAt returns the agent state to none.
      // Appending to a null delegate is valid.
      rotated_callback += FinishLookAt;
      mAgentController.LookAt(target, rotated_callback);
    }
  }

  public void FinishLookAt()
  {
    if (mAgentController != null)
    {
      mAgentController.ChangeStateNone();
    }
  }

  /// <summary>
  /// Null slots are skipped, and every other item is attached at the R_Item_loc node of the
  /// character unit.
  /// </summary>
  public void AddAllInventoryItemToUnit()
  {
    var items = UserManager.Instance.User.Inventory.Slots;
    for (var i = 0; i < items.Length; i++)
    {
      if (items[i] == null)
      {
        continue;
      }

      UnitFactory.Instance.AddItem(items[i].Id, UnitNodeHolder.TypeEnum.R_Item_loc, mUnitController);
    }
  }

  /// <summary>
  /// Replaces the bag with one matching the inventory level. slot_type is level minus one, so level
  /// 1 gives 0.
  /// </summary>
  public void UpdateBag()
  {
    if (mBagController != null)
    {
      // Unity's Destroy is deferred to the end of the frame, but the reference is replaced
      // immediately below.
      Destroy(mBagController.gameObject);
    }

    var level = UserManager.Instance.User.Inventory.Level;
    var slot_type = level - 1;

    mBagController = UnitFactory.Instance.CreateCharacter(200, slot_type, mTransform);
    // All children are cleared before the new bag is added, so the unit ends up holding the new
    // bag.
    mUnitController.ClearChild();
    mUnitController.AddChild(mBagController);
  }

  public void HugeHead(float wait_seconds)
  {
    // The coroutine runs on this component, so disabling or destroying it stops the pending scale
    // change.
    StartCoroutine(HugeHeadCoroutine(wait_seconds));
  }

  /// <summary>
  /// Unlike HugeHead, this neither waits nor re-enables input.
  /// </summary>
  public void HugeHeadImmediately()
  {
    var huge_head_transform = mUnitController.GetNode(UnitNodeHolder.TypeEnum.Head);
    huge_head_transform.localScale = Define.Character.Player.HUGE_HEAD_SCALE;
  }

  public void ReductionHead()
  {
    var huge_head_transform = mUnitController.GetNode(UnitNodeHolder.TypeEnum.Head);
    huge_head_transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
  }

  public void PlayGradeupEffect()
  {
    mIsGradup = true;

    // The effect is activated and positioned before Play so it appears at the player.
    SystemUtility.Activate(mGradeupEffect);
    mGradeupEffect.SetLocalPosition(mTransform.localPosition);
    mGradeupEffect.Play(true);
  }

  public void StopGradeupEffect()
  {
    mIsGradup = false;
    mGradeupEffect.Stop(false);
  }

  public void EnableSLChimney()
  {
    // GetComponentsInChildren returns an empty array rather than null when no animators are found.
    // Inactive children are not included.
    var animators = gameObject.GetComponentsInChildren<Animator>();
    if (animators == null)
    {
      return;
    }

    for (var i = 0; i < animators.Length; i++)
    {
      animators[i].speed = Define.Character.Player.USING_SLCHIMNEY_ANIM_SPEED;
    }
  }

  public void DisableSLChimney()
  {
    var animators = gameObject.GetComponentsInChildren<Animator>();
    if (animators == null)
    {
      return;
    }

    for (var i = 0; i < animators.Length; i++)
    {
      animators[i].speed = Define.Character.Player.NORMAL_ANIM_SPEED;
    }
  }

  public void SetCollidedDoor(bool is_collided)
  {
    mIsCollidedDoor = is_collided;
  }

  public void ResetPlayerMoving()
  {
    mIsMoving = false;
    NavMeshAgentController.SetAvoidancePriority(0);
  }

  private void Move(float speed)
  {
    // mMoveDirection is replaced by its flattened unit form. The next stick callback resets it
    // from raw input.
    mMoveDirection = TransformDirection(mMoveDirection);

    var vector = Vector3.zero;
    if (mIsNormalMoveMode)
    {
      // In normal mode the character moves along the camera-relative direction and turns to face
      // it.
      vector = mMoveDirection * speed;
      mTransform.LookAt(LocalPosition + mMoveDirection);
    }
    else
    {
      // In grab mode the camera is skipped: z drives forward or back at a fixed speed and x yaws
      // the character by up to 1 degree per call. For example, stick (1,0) only rotates.
      vector = mTransform.forward * mMoveDirection.z * Define.Character.Player.GRAB_MODE_MOVE_SPEED;
      mTransform.Rotate(0.0f, mMoveDirection.x, 0.0f);
    }
    // Frame time scales the vector only when it is under one second. Longer frames apply the
    // per-second vector in a single step.
    vector = (1.0f > Time.deltaTime) ? vector * Time.deltaTime : vector;

    if (mAgentController != null)
    {
      mAgentController.Move(vector);
    }
  }

  private float ConvertInputToRate(Vector3 move_direction)
  {
    // Squared lengths make the rate quadratic. A stick at half of MAX_MOVEMENT's length gives
    // 0.25, and anything beyond it is clamped to 1.
    var rate = move_direction.sqrMagnitude / Define.Character.Player.MAX_MOVEMENT.sqrMagnitude;
    if (rate > 1.0f)
    {
      rate = 1.0f;
    }
    return rate;
  }

  private Define.Action.Id ConvertRateToAction(float rate)
  {
    // Riding has only two tiers, so any rate below RUN_RATE gives RideWalk.
    if (IsRide)
    {
      if (rate >= Define.Character.Player.RUN_RATE)
      {
        return Define.Action.Id.RideRun;
      }
      return Define.Action.Id.RideWalk;
    }

    // Thresholds are checked from the highest down, and anything below WALK_RATE falls through to
    // Tiptoe.
    if (rate >= Define.Character.Player.RUN_RATE)
    {
      return Define.Action.Id.Run;
    }
    else if (rate >= Define.Character.Player.WALK_RATE)
    {
      return Define.Action.Id.Walk;
    }
    return Define.Action.Id.Tiptoe;
  }

  private float ConvertRateToSpeed(float rate)
  {
    if (IsRide)
    {
      if (rate >= Define.Character.Player.RUN_RATE)
      {
        return Define.Character.Player.RIDE_RUN_SPEED;
      }
      return Define.Character.Player.RIDE_WALK_SPEED;
    }

    if (rate >= Define.Character.Player.RUN_RATE)
    {
      // SLChimney use swaps in its own speed for each of the three tiers.
      return mIsUsingSLChimney ? Define.Character.Player.USING_SLCHIMNEY_RUN_SPEED : Define.Character.Player.RUN_SPEED;
    }
    else if (rate >= Define.Character.Player.WALK_RATE)
    {
      return mIsUsingSLChimney ? Define.Character.Player.USING_SLCHIMNEY_WALK_SPEED : Define.Character.Player.WALK_SPEED;
    }
    return mIsUsingSLChimney ? Define.Character.Player.USING_SLCHIMNEY_TIPTOE_SPEED : Define.Character.Player.TIPTOE_SPEED;
  }

  private Vector3 TransformDirection(Vector3 direction)
  {
    if (mIsNormalMoveMode)
    {
      // The height is zeroed after rotation so camera pitch does not tilt movement. Normalizing a
      // zero vector leaves it zero.
      direction = Camera.main.transform.TransformDirection(direction);
    }
    direction.y = 0.0f;
    direction.Normalize();
    return direction;
  }

  private IEnumerator HugeHeadCoroutine(float wait_seconds)
  {
    yield return new WaitForSeconds(wait_seconds);

    var huge_head_transform = mUnitController.GetNode(UnitNodeHolder.TypeEnum.Head);
    huge_head_transform.localScale = Define.Character.Player.HUGE_HEAD_SCALE;
    // Input is re-enabled only after the head has been scaled.
    SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
  }
}

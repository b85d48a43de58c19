/*
 * Drives a Unity NavMeshAgent through a small state machine with four activities: staying put,
 * walking a list of waypoints, wandering around a centre, and turning on the spot; Update advances
 * the current state every frame. Public calls such as GoToDestination, Wander, LookAt, Stay and
 * ClearDestination only set shared fields and switch state, and the Begin and Update callbacks
 * registered in Awake then issue the agent commands. While walking to a destination, Update also
 * finds a door, either by box cast or through FarmManager. It opens the door, holds the agent for
 * one frame, and closes the door once the agent is away. Off-mesh links are never traversed
 * automatically; each one is completed at once and reported through OnOffMeshLinkCallback.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

[RequireComponent(typeof(NavMeshAgent))]
public class NavMeshAgentController : MonoBehaviour, INavMeshAgentController
{
    /// <summary>
    /// The box has zero width and depth and a half-height of 1.5, so the cast in CheckRaycastObject
    /// sweeps a vertical segment 3 units tall forward by 2 units.
    /// </summary>
    private static readonly Vector3 BOXCAST_HALF_EXTENTS = new Vector3(0f, 1.5f, 0f);

    /// <summary>
    /// Wander targets are offset from the centre by a random amount in [-3, 3] on both x and z, so
    /// they fall inside a 6 by 6 square.
    /// </summary>
    private readonly float WANDER_RANGE = 3f;
    /// <summary>
    /// These are the bounds of the random wait drawn in BeginWanderWaitStateCallback; with a
    /// minimum of 0, the agent can set off again at once.
    /// </summary>
    private readonly float MIN_WANDER_INTERVAL = 0f;
    private readonly float MAX_WANDER_INTERVAL = 8f;
    /// <summary>
    /// Passed as the third argument of the rotation easer's Setup by the two-argument LookAt
    /// overload.
    /// </summary>
    private readonly float LOOK_AT_TIME = 0.5f;

    /// <summary>
    /// Used both as the search radius for FarmManager's door lookup and as the limit on squared
    /// distance for closing a door. As a result, the door closes once the agent is more than about
    /// 3.74 units (the square root of 14) from it.
    /// </summary>
    private readonly float SEARCH_DOOR_RANGE = 14.0f;

    private enum State
    {
        /// <summary>
        /// None has no callbacks, and Resume treats it as nothing to resume.
        /// </summary>
        None = -1,
        Stay = 0,
        GoToDestination,
        Wander,
        WanderWait,
        LookAt,
    }

    private NavMeshAgent mNavMeshAgent = null;
    private StateMachine<State> mStateMachine = new StateMachine<State>();
    /// <summary>
    /// Saved by Stay and consumed by Resume; None makes Resume do nothing.
    /// </summary>
    private State mResumeState = State.None;

    /// <summary>
    /// These agent values are read once in Awake so the Reset methods can restore them.
    /// </summary>
    private int mAvoidancePriority;
    private ObstacleAvoidanceType mObstacleAvoidanceType;

    /// <summary>
    /// Set by GoToDestination, cleared by ClearDestination, and invoked when the last waypoint is
    /// reached.
    /// </summary>
    private Action mArrivedCallback = null;

    // Rotate
    private Action mRotatedCallback = null;
    /// <summary>
    /// Index into mDestinations of the waypoint the agent is currently walking to.
    /// </summary>
    private int mCurrentRoot;

    // Move
    private Vector3[] mDestinations;

    // Wander
    private Vector3 mWanderCentralPosition;
    /// <summary>
    /// Times the random pause of WanderWait; it advances only while UpdateWanderWaitStateCallback
    /// runs.
    /// </summary>
    private WaitTimer mWaitTimer = new WaitTimer();

    // LookAt
    private Quaternion mStartRotation;
    private Quaternion mTargetRotation;
    /// <summary>
    /// Eases from 0 to 1; the eased value is the blend factor between the start and target
    /// rotations.
    /// </summary>
    private FloatQuinticEaser mRotationEaser = new FloatQuinticEaser();

    // Door
    private bool mIsAutoControlDoor = false;
    /// <summary>
    /// When true, doors and switchers are found by box cast; when false, doors are found through
    /// FarmManager.
    /// </summary>
    private bool mIsUseRayCast = false;

    /// <summary>
    /// True from the frame the held door is first opened until that door is released.
    /// </summary>
    private bool mIsDoorOpened = false;
    private AbstractDoorObjectController mDoorObjectController = null;

    /// <summary>
    /// Holds the agent's speed while the agent is stopped at a door; -1 marks that the speed has
    /// already been restored.
    /// </summary>
    private float mTempSpeed = 0.0f;

    //Script Point
    private bool mIsAutoSwitchActiveObject = false;

    private void Awake()
    {
        // RequireComponent makes Unity add a NavMeshAgent; the null check only guards the reads
        // that follow.
        mNavMeshAgent = GetComponent<NavMeshAgent>();
        if (mNavMeshAgent != null)
        {
            mAvoidancePriority = mNavMeshAgent.avoidancePriority;
            mObstacleAvoidanceType = mNavMeshAgent.obstacleAvoidanceType;

            // With automatic traversal off, the agent halts at off-mesh links, and
            // TryCompleteOffMeshLink finishes them.
            mNavMeshAgent.autoTraverseOffMeshLink = false;
        }

        // Each state gets begin and update callbacks, and Stay and LookAt also get an end callback
        // that undoes isStopped.
        mStateMachine.Register(State.None, null, null);
        mStateMachine.Register(State.Stay, BeginStayStateCallback, null, EndStayStateCallback);
        mStateMachine.Register(State.GoToDestination, BeginGoToDestinationStateCallback, UpdateGoToDestinationStateCallback);
        mStateMachine.Register(State.Wander, BeginWanderStateCallback, UpdateWanderStateCallback);
        mStateMachine.Register(State.WanderWait, BeginWanderWaitStateCallback, UpdateWanderWaitStateCallback);
        mStateMachine.Register(State.LookAt, BeginLookAtStateCallback, UpdateLookAtStateCallback, EndLookAtStateCallback);
    }

    private void Update()
    {
        // The state machine runs before the door handling, so a state change made this frame
        // decides whether the door logic runs.
        mStateMachine.Update();

        if (mStateMachine.CurrentState == State.GoToDestination)
        {
            if (mIsUseRayCast)
            {
                CheckRaycastObject();
            }
            else
            {
                // Outside raycast mode, a door is looked up through FarmManager within
                // SEARCH_DOOR_RANGE, once per frame, until one is held.
                if (mIsAutoControlDoor && mDoorObjectController == null)
                {
                    mDoorObjectController = SingletonMonoBehaviour<FarmManager>.Instance.GetCollideDoorObjectController(this.transform.position, SEARCH_DOOR_RANGE);
                }
            }

            if (mDoorObjectController != null)
            {
                // On the first frame a door is held, it is opened and the agent's speed is saved
                // and set to 0. On the next frame the saved speed is restored and mTempSpeed
                // becomes -1. From then on, each frame reopens the door if it is closed and
                // releases it once the squared distance exceeds 14.
                if (mIsDoorOpened == false)
                {
                    mDoorObjectController.OpenDoor(true);
                    mTempSpeed = mNavMeshAgent.speed;
                    mNavMeshAgent.speed = 0.0f;
                    mIsDoorOpened = true;
                }
                else
                {
                    if (mDoorObjectController.IsOpen == false)
                    {
                        mDoorObjectController.OpenDoor(true);
                    }

                    // Any saved speed, including 0, is above the -1 sentinel, so it is restored
                    // exactly once.
                    if (mTempSpeed > -1.0f)
                    {
                        mNavMeshAgent.speed = mTempSpeed;
                        mTempSpeed = -1.0f;
                    }
                    else if ((this.transform.position - mDoorObjectController.transform.position).sqrMagnitude > SEARCH_DOOR_RANGE)
                    {
                        mDoorObjectController.CloseDoor(false);
                        mDoorObjectController = null;
                        mIsDoorOpened = false;
                    }
                }
            }
        }
        else if (mDoorObjectController != null && mStateMachine.CurrentState == State.None)
        {
            mDoorObjectController.CloseDoor(false);
            mDoorObjectController = null;
            mIsDoorOpened = false;
        }

        // Runs every frame in every state, so a link reached while wandering or walking is
        // completed at once.
        TryCompleteOffMeshLink();

        // path is invalid -> callback
        if (mNavMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid && PathInvalidCallback != null)
        {
            // PathInvalidCallback fires on every frame while the path status stays invalid, not
            // just once.
            PathInvalidCallback();
        }
    }

    /// <summary>
    /// Reads only whether an agent exists and its path status, not isOnNavMesh.
    /// </summary>
    private bool TryCheckOnNavMesh()
    {
        if (mNavMeshAgent == null)
        {
            return false;
        }

        if (mNavMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid)
        {
            return false;
        }

        return true;
    }

    private void BeginStayStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        mNavMeshAgent.isStopped = true;
    }

    private void EndStayStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        mNavMeshAgent.isStopped = false;
    }

    private void BeginWanderStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        // With wandering switched off, the agent drops its path and waits, so the Wander and
        // WanderWait cycle keeps ticking without moving.
        if (mIsNoWander)
        {
            TryCompleteOffMeshLink();
            mNavMeshAgent.ResetPath();
            mStateMachine.ChangeState(State.WanderWait);
            return;
        }

        // This writes index 0, so mDestinations must already hold a slot, which Wander creates.
        // For example, a centre of (10, 0, 5) with draws of 2 and -1 gives the target (12, 0, 4).
        mDestinations[0] = new Vector3(UnityEngine.Random.Range(-WANDER_RANGE, WANDER_RANGE), 0.0f, UnityEngine.Random.Range(-WANDER_RANGE, WANDER_RANGE)) + mWanderCentralPosition;

        NavMeshPath path = new NavMeshPath();
        // If no path to the random point can be computed, the target becomes the NavMesh edge
        // closest to the agent's own position, not to that point.
        if (!mNavMeshAgent.CalculatePath(mDestinations[0], path))
        {
            NavMeshHit hit = new NavMeshHit();
            mNavMeshAgent.FindClosestEdge(out hit);

            mDestinations[0] = hit.position;
        }

        mNavMeshAgent.SetDestination(mDestinations[0]);
    }

    private void UpdateWanderStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        if (mIsNoWander)
        {
            TryCompleteOffMeshLink();
            mNavMeshAgent.ResetPath();
            mStateMachine.ChangeState(State.WanderWait);
            return;
        }

        // Arrival means a squared distance of at most 0.1, which is about 0.32 units.
        if (Vector3.SqrMagnitude(mDestinations[0] - this.transform.localPosition) <= 0.1f)
        {
            TryCompleteOffMeshLink();
            mNavMeshAgent.ResetPath();
            mStateMachine.ChangeState(State.WanderWait);
        }
    }

    private void BeginWanderWaitStateCallback()
    {
        // Each wait has a new random length between 0 and 8, after which wandering picks a fresh
        // target.
        mWaitTimer.Start(UnityEngine.Random.Range(MIN_WANDER_INTERVAL, MAX_WANDER_INTERVAL), () =>
        {
            mStateMachine.ChangeState(State.Wander);
        });
    }

    private void UpdateWanderWaitStateCallback()
    {
        mWaitTimer.Update();
    }

    private void BeginGoToDestinationStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        // Guards against the state being entered before GoToDestination has set any waypoints.
        if (mDestinations == null)
        {
            return;
        }

        mNavMeshAgent.SetDestination(mDestinations[mCurrentRoot]);
    }

    private void UpdateGoToDestinationStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        if (mDestinations == null)
        {
            return;
        }

        // A path reported with no corners is reset, and the current waypoint is set again.
        if ((mNavMeshAgent.hasPath == true) && (mNavMeshAgent.path.corners.Length == 0))
        {
            TryCompleteOffMeshLink();
            mNavMeshAgent.ResetPath();
            mNavMeshAgent.SetDestination(mDestinations[mCurrentRoot]);
        }

        // For example, with three waypoints the index goes 0, 1, 2 as each is reached within the
        // 0.1 squared distance, and the callback runs at the third.
        if (Vector3.SqrMagnitude(mDestinations[mCurrentRoot] - this.transform.localPosition) <= 0.1f)
        {
            if (mCurrentRoot == (mDestinations.Length - 1))
            {
                // Nothing here leaves the state, so the callback runs again on every frame while
                // the agent stays at the last waypoint, until a caller changes the state.
                if (mArrivedCallback != null)
                {
                    mArrivedCallback();
                }
            }
            else
            {
                ++mCurrentRoot;

                mNavMeshAgent.SetDestination(mDestinations[mCurrentRoot]);
            }
        }
    }

    private void BeginLookAtStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        // Velocity is zeroed as well as stopped, so the agent does not drift while the transform
        // turns.
        mNavMeshAgent.isStopped = true;
        mNavMeshAgent.velocity = Vector3.zero;
    }

    private void UpdateLookAtStateCallback()
    {
        mRotationEaser.Update();

        // Only the transform is rotated, from rotations fixed when LookAt was called, so any other
        // rotation applied during the turn is overwritten.
        this.transform.rotation = Quaternion.Lerp(mStartRotation, mTargetRotation, mRotationEaser.EaseOut());

        if (mRotationEaser.IsEnd())
        {
            // After the turn the agent goes to Stay rather than back to its earlier state, and the
            // callback is cleared only after it has run.
            mStateMachine.ChangeState(State.Stay);

            if (mRotatedCallback != null)
            {
                mRotatedCallback();
                mRotatedCallback = null;
            }
        }
    }

    private void EndLookAtStateCallback()
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        mNavMeshAgent.isStopped = false;
    }

    private void CheckRaycastObject()
    {
        // The cast uses an identity orientation rather than the agent's rotation, and it only hits
        // colliders in Define.Layer.MASK_OBSTACLE.
        RaycastHit[] hits = Physics.BoxCastAll(this.transform.position, BOXCAST_HALF_EXTENTS, this.transform.forward, Quaternion.identity, 2.0f, Define.Layer.MASK_OBSTACLE);

        if (hits != null)
        {
            for (int i = 0; i < hits.Length; ++i)
            {
                // switch
                if (mIsAutoSwitchActiveObject == true)
                {
                    // Each switcher hit gets OnEnterExecute on every frame it lies in the cast,
                    // and a hit handled as a switcher is not checked as a door.
                    ActiveObjectSwitcher switcher = hits[i].transform.GetComponent<ActiveObjectSwitcher>();
                    if (switcher != null)
                    {
                        switcher.OnEnterExecute(this.transform, null);
                        continue;
                    }
                }



                // door
                if (mIsAutoControlDoor == true && mDoorObjectController == null)
                {
                    // Only the first door found is kept; later hits are skipped because
                    // mDoorObjectController is no longer null.
                    mDoorObjectController = hits[i].transform.GetComponent<AbstractDoorObjectController>();
                    if (mDoorObjectController != null)
                    {
                        continue;
                    }
                }
            }
        }
    }

    //----
    private bool mIsNoWander = false; 
	/// <summary>
	/// The flag is checked when Wander begins and on each of its updates, so setting it stops a
	/// wander in progress on the next frame.
	/// </summary>
	public void SetNoWander(bool is_no_wander)
	{
		mIsNoWander = is_no_wander;
	}

    #region Event
    /// <summary>
    /// Invoked with the end hook id and then the start hook id when an off-mesh link is completed.
    /// </summary>
    public event Action<int, int> OnOffMeshLinkCallback;
    public Action PathInvalidCallback { set; get; }
    #endregion  // Event

    #region Method
    public bool IsEnabled()
    {
        return mNavMeshAgent.enabled;
    }

    public bool IsMove()
    {
        // Counts as moving while the squared velocity is at least 0.1, or while a LookAt turn is
        // running even at zero velocity.
        return ((mNavMeshAgent != null) && (mNavMeshAgent.velocity.sqrMagnitude >= 0.1f || mStateMachine.CurrentState == State.LookAt));
    }

    public bool IsGoToDestination()
    {
        return mStateMachine.CurrentState == State.GoToDestination;
    }

    public float GetAgentRadius()
    {
        return ((mNavMeshAgent != null) ? mNavMeshAgent.radius : 0.0f);
    }

    public void SetAgentRadius(float radius)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.radius = radius;
        }
    }

    public void SetSpeed(float speed)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.speed = speed;
        }
    }

    public void SetAvoidancePriority(int priority)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.avoidancePriority = priority;
        }
    }

    public void ResetAvoidancePriority()
    {
        if (mNavMeshAgent != null)
        {
            // Restores the priority read in Awake, undoing SetAvoidancePriority.
            mNavMeshAgent.avoidancePriority = mAvoidancePriority;
        }
    }

    public void SetObstacleAvoidanceType(ObstacleAvoidanceType type)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.obstacleAvoidanceType = type;
        }
    }

    public void ResetObstacleAvoidanceType()
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.obstacleAvoidanceType = mObstacleAvoidanceType;
        }
    }

    public void SetUpdateRotation(bool update_rotation)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.updateRotation = update_rotation;
        }
    }
    #endregion  // Method

    #region Abstract
    // Common
    public void SetEnabled(bool is_enabled)
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.enabled = is_enabled;
        }
    }

    public void ChangeStateNone()
    {
        // Clearing mResumeState as well means a later Resume does nothing.
        mResumeState = State.None;
        mStateMachine.ChangeState(State.None);
    }

    public void Stay()
    {
        // For example, Stay during Wander saves Wander, and Resume returns to it; a second Stay
        // before Resume saves Stay instead, so Resume would return to Stay.
        mResumeState = mStateMachine.CurrentState;
        mStateMachine.ChangeState(State.Stay);
    }

    public void Resume()
    {
        if (mResumeState == State.None)
        {
            return;
        }

        mStateMachine.ChangeState(mResumeState);
        // Resume works only once, because the saved state is cleared afterwards.
        mResumeState = State.None;
    }

    public void Warp(Vector3 pos, bool is_force = false)
    {
        // A disabled agent is moved by setting the transform; NavMeshAgent.Warp is used only when
        // the agent is enabled.
        if (IsEnabled() == false)
        {
            this.transform.position = pos;
            return;
        }

        // An enabled agent whose path status is invalid is not moved unless is_force is true.
        if(TryCheckOnNavMesh() == false && is_force == false)
        {
            return;
        }
            
        
        mNavMeshAgent.Warp(pos);
    }

    public void Move(Vector3 offset)
    {
        if (TryCheckOnNavMesh() == false)
        {
            return;
        }

        mNavMeshAgent.Move(offset);
    }
    
    // Wander
    public void Wander(Vector3 central_position)
    {
        // The one-element array is the slot that BeginWanderStateCallback overwrites. Because the
        // state starts in WanderWait, the first move comes after a random wait.
        mDestinations = new Vector3[] { central_position };
        mWanderCentralPosition = central_position;

        mStateMachine.ChangeState(State.WanderWait);
    }

    // GoToDestination
    public void GoToDestination(Vector3[] destinations, Action arrived_callback)
    {
        // The array is kept by reference, so changes the caller makes to it later affect the walk.
        mCurrentRoot = 0;
        mDestinations = destinations;
        mArrivedCallback = arrived_callback;

        mStateMachine.ChangeState(State.GoToDestination);
    }

    public void ClearDestination()
    {
        // The path is reset only when the agent is on the NavMesh; the fields and the state are
        // cleared either way.
        if (mNavMeshAgent != null && mNavMeshAgent.isOnNavMesh == true)
        {
            TryCompleteOffMeshLink();
            mNavMeshAgent.ResetPath();
        }

        mCurrentRoot = 0;
        mDestinations = null;

        mArrivedCallback = null;

        mStateMachine.ChangeState(State.None);
    }

    // LookAt
    public void LookAt(Vector3 target, Action rotated_callback)
    {
        LookAt(target, LOOK_AT_TIME, rotated_callback);
    }

    public void LookAt(Vector3 target, float speed, Action rotated_callback)
    {
        // The height difference is dropped, so the turn is only about the vertical axis.
        Vector3 dir = target - this.transform.localPosition;
        dir.y = 0.0f;

        // A callback from an earlier, unfinished LookAt is invoked before it is replaced, so it is
        // never dropped.
        if (mRotatedCallback != null)
        {
            mRotatedCallback();
        }

        mRotatedCallback = rotated_callback;

        // Within 1 degree, the callback runs at once and the state does not change.
        if (Vector3.Angle(this.transform.forward, dir) <= 1.0f)
        {
            if (mRotatedCallback != null)
            {
                mRotatedCallback();
                mRotatedCallback = null;
            }

            return;
        }

        mTargetRotation = Quaternion.LookRotation(dir);
        mStartRotation = this.transform.rotation;

        mRotationEaser.Setup(0.0f, 1.0f, speed);

        mStateMachine.ChangeState(State.LookAt);
    }

    public void LookAtImmediately(Vector3 target)
    {
        // target is added to the current position, so callers pass a direction rather than a
        // point.
        this.transform.LookAt(this.transform.localPosition + target);
    }

    public Vector3 GetAvailablePosition(Vector3 pos)
    {
        NavMeshPath path = new NavMeshPath();

        // CalculatePath also succeeds for a partial path; in that case the last corner is the
        // nearest reachable point, not pos.
        if (mNavMeshAgent.CalculatePath(pos, path))
        {
            return path.corners[path.corners.Length - 1];
        }
        else
        {
            NavMeshHit hit = new NavMeshHit();
            // The fallback is the edge closest to the agent, not to pos.
            mNavMeshAgent.FindClosestEdge(out hit);

            return hit.position;
        }
    }
    public bool GetNavMeshArea(Vector3 pos, int mask, out int area_mask)
    {        
        NavMeshHit hit = new NavMeshHit();
        // The sample is taken at pos, within 0.1 units.
        bool is_valid = NavMesh.SamplePosition(pos, out hit, 0.1f, mask);

        // area_mask is written even when sampling fails, so only the return value tells whether it
        // is meaningful.
        area_mask = hit.mask;

        return is_valid;
    }
    #endregion // Abstract

    #region Ray
    public void SetAutoControlDoor(bool enabled)
    {
        mIsAutoControlDoor = enabled;

        // Raycast mode is chosen only when no FarmManager instance exists; otherwise doors come
        // from FarmManager.
        mIsUseRayCast = (SingletonMonoBehaviour<FarmManager>.Instance == null);
    }

    public void SetAutoSwtichActiveObject(bool enabled)
    {
        mIsAutoSwitchActiveObject = enabled;
        // This forces raycast mode on, but a later SetAutoControlDoor call recomputes the mode and
        // can turn it off again.
        mIsUseRayCast = true;
    }
    #endregion

    #region MeshAgent
    public int GetAgentAreaMask()
    {
        return mNavMeshAgent.areaMask;
    }

    public void SetAgentAreaMask(int area_mask)
    {
        mNavMeshAgent.areaMask = area_mask;
    }

    public void SetAreaCost(int area_index, float cost)
    {
        mNavMeshAgent.SetAreaCost(area_index, cost);
    }

    public bool CheckRaycast(Vector3 target_pos)
    {
        NavMeshHit hit;
        // NavMeshAgent.Raycast returns true when a NavMesh edge blocks the straight line from the
        // agent to target_pos.
        if (mNavMeshAgent.Raycast(target_pos, out hit))
        {
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// The link's transform names are read as integer hook ids and passed as (end, start). Each id
    /// is -1 if there is no link component or its name is not a number, and the start id is only
    /// read when the end id parses.
    /// </summary>
    private bool TryCompleteOffMeshLink()
    {
        if (mNavMeshAgent.isOnOffMeshLink == true)
        {
            // The link is captured before it is completed, while currentOffMeshLinkData still
            // describes the link the agent is on.
            OffMeshLink link = mNavMeshAgent.currentOffMeshLinkData.offMeshLink;

            mNavMeshAgent.CompleteOffMeshLink();

            if (OnOffMeshLinkCallback != null)
            {
                int end_hook_id = -1;
                int start_hook_id = -1;

                if (link != null && int.TryParse(link.endTransform.name, out end_hook_id))
                {
                    if (!int.TryParse(link.startTransform.name, out start_hook_id))
                    {
                        // Continue
                    }
                }

                OnOffMeshLinkCallback(end_hook_id, start_hook_id);

                // Returns true only when a subscriber exists; a link completed with no subscriber
                // still returns false.
                return true;
            }
        }
        return false;
    }
}

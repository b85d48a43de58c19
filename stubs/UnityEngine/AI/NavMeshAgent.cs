// Stand-in for the Unity engine: UnityEngine.AI.NavMeshAgent (moves straight toward its destination each frame at its speed, through an off-mesh link whose start it reaches when its destination lies nearer the link's end), NavMeshObstacle, OffMeshLink and OffMeshLinkData.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	/// Serialized state (prefab fields), Unity's defaults: mSpeed (3.5), mAngularSpeed (120),
	/// mStoppingDistance (0), mRadius (0.5), mAvoidancePriority (50), mObstacleAvoidanceType
	/// (HighQuality), mAreaMask (-1), mAutoTraverseOffMeshLink (true), mUpdatePosition (true),
	/// mUpdateRotation (true).
	public sealed class NavMeshAgent : Behaviour
	{
		[SerializeField] float mSpeed = 3.5f;
		[SerializeField] float mAngularSpeed = 120.0f;
		[SerializeField] float mStoppingDistance;
		[SerializeField] float mRadius = 0.5f;
		[SerializeField] int mAvoidancePriority = 50;
		[SerializeField] ObstacleAvoidanceType mObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		[SerializeField] int mAreaMask = NavMesh.AllAreas;
		[SerializeField] bool mAutoTraverseOffMeshLink = true;
		[SerializeField] bool mUpdatePosition = true;
		[SerializeField] bool mUpdateRotation = true;

		readonly float[] mAreaCosts = new float[32];
		Vector3 mSimulatedPosition;
		bool mHasPath;
		Vector3 mDestination;
		bool mIsStopped;
		Vector3 mVelocity;
		NavMeshPathStatus mPathStatus = NavMeshPathStatus.PathComplete;
		OffMeshLink mLink;

		public NavMeshAgent()
		{
			for (int i = 0; i < mAreaCosts.Length; i++)
			{
				mAreaCosts[i] = 1.0f;
			}
		}

		public float speed
		{
			get { return mSpeed; }
			set { mSpeed = value; }
		}

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}

		public int avoidancePriority
		{
			get { return mAvoidancePriority; }
			set { mAvoidancePriority = value; }
		}

		public ObstacleAvoidanceType obstacleAvoidanceType
		{
			get { return mObstacleAvoidanceType; }
			set { mObstacleAvoidanceType = value; }
		}

		public int areaMask
		{
			get { return mAreaMask; }
			set { mAreaMask = value; }
		}

		public bool autoTraverseOffMeshLink
		{
			get { return mAutoTraverseOffMeshLink; }
			set { mAutoTraverseOffMeshLink = value; }
		}

		public bool updateRotation
		{
			get { return mUpdateRotation; }
			set { mUpdateRotation = value; }
		}

		public bool isStopped
		{
			get { return mIsStopped; }
			set
			{
				mIsStopped = value;
				if (value)
				{
					mVelocity = Vector3.zero;
				}
			}
		}

		public Vector3 velocity
		{
			get { return mVelocity; }
			set { mVelocity = value; }
		}

		public bool isOnNavMesh
		{
			get { return isActiveAndEnabled; }
		}

		public bool isOnOffMeshLink
		{
			get { return mLink != null; }
		}

		public OffMeshLinkData currentOffMeshLinkData
		{
			get { return new OffMeshLinkData(mLink); }
		}

		public bool hasPath
		{
			get { return mHasPath; }
		}

		// Paths are found at once.
		public bool pathPending
		{
			get { return false; }
		}

		public NavMeshPathStatus pathStatus
		{
			get { return mPathStatus; }
		}

		public Vector3 destination
		{
			get { return mHasPath ? mDestination : CurrentPosition(); }
			set { SetDestination(value); }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath result = new NavMeshPath();
				if (mHasPath)
				{
					result.mCorners = new Vector3[] { CurrentPosition(), mDestination };
					result.mStatus = NavMeshPathStatus.PathComplete;
				}
				return result;
			}
		}

		public Vector3 steeringTarget
		{
			get { return mHasPath ? mDestination : CurrentPosition(); }
		}

		public float remainingDistance
		{
			get { return mHasPath ? Vector3.Distance(CurrentPosition(), mDestination) : 0.0f; }
		}

		// The agent's simulated position; the transform follows it when updatePosition is on.
		public Vector3 nextPosition
		{
			get { return CurrentPosition(); }
			set
			{
				mSimulatedPosition = value;
				if (mUpdatePosition)
				{
					transform.position = value;
				}
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			mDestination = target;
			mHasPath = true;
			mPathStatus = NavMeshPathStatus.PathComplete;
			return true;
		}

		public void ResetPath()
		{
			mHasPath = false;
			mVelocity = Vector3.zero;
			mLink = null;
		}

		public bool Warp(Vector3 newPosition)
		{
			mSimulatedPosition = newPosition;
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		public void Move(Vector3 offset)
		{
			nextPosition = CurrentPosition() + offset;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			return NavMesh.CalculatePath(CurrentPosition(), targetPosition, mAreaMask, path);
		}

		public bool FindClosestEdge(out NavMeshHit hit)
		{
			return NavMesh.FindClosestEdge(CurrentPosition(), out hit, mAreaMask);
		}

		// Nothing on the mesh blocks a straight line, so the trace reaches the target.
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit();
			hit.position = targetPosition;
			hit.distance = Vector3.Distance(CurrentPosition(), targetPosition);
			hit.mask = NavMesh.WALKABLE_MASK;
			return false;
		}

		public void SetAreaCost(int areaIndex, float areaCost)
		{
			mAreaCosts[areaIndex] = areaCost;
		}


		// To the link's end, on along the path.
		public void CompleteOffMeshLink()
		{
			if (mLink == null)
			{
				return;
			}
			Vector3 end = mLink.endTransform.position;
			mLink = null;
			mSimulatedPosition = end;
			if (mUpdatePosition)
			{
				transform.position = end;
			}
		}

		Vector3 CurrentPosition()
		{
			return mUpdatePosition ? transform.position : mSimulatedPosition;
		}

		internal override void OnObjectActivated()
		{
			mSimulatedPosition = transform.position;
		}

		internal override void OnEnabledChanged()
		{
			if (enabled)
			{
				mSimulatedPosition = transform.position;
			}
			else
			{
				ResetPath();
			}
		}

		internal override void OnObjectDeactivated()
		{
			ResetPath();
		}

		// Straight toward the destination at speed, turning toward the way it goes at the angular
		// speed; it stops within the stopping distance and keeps its path.
		internal override void EngineUpdate()
		{
			Vector3 position = CurrentPosition();
			if (!mHasPath || mIsStopped)
			{
				mVelocity = Vector3.zero;
				return;
			}
			if (mLink == null)
			{
				mLink = OffMeshLink.Entered(position, mDestination);
			}
			if (mLink != null)
			{
				// Waits on the link until it is completed, by the agent itself or by hand.
				mVelocity = Vector3.zero;
				if (mAutoTraverseOffMeshLink)
				{
					CompleteOffMeshLink();
				}
				return;
			}
			float delta_time = Time.deltaTime;
			Vector3 to_target = mDestination - position;
			if (to_target.magnitude <= mStoppingDistance || delta_time <= 0.0f)
			{
				mVelocity = Vector3.zero;
				return;
			}
			Vector3 next = Vector3.MoveTowards(position, mDestination, mSpeed * delta_time);
			if (mStoppingDistance > 0.0f && (mDestination - next).magnitude < mStoppingDistance)
			{
				next = mDestination - to_target.normalized * mStoppingDistance;
			}
			mVelocity = (next - position) / delta_time;
			mSimulatedPosition = next;
			if (mUpdatePosition)
			{
				transform.position = next;
			}
			Vector3 heading = new Vector3(to_target.x, 0.0f, to_target.z);
			if (mUpdateRotation && heading.sqrMagnitude > 1e-8f)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(heading), mAngularSpeed * delta_time);
			}
		}
	}

	/// Serialized state (prefab fields): mCarving (false), mCenter (0,0,0), mSize (1,1,1). The
	/// stand-in's paths go straight through obstacles.
	public sealed class NavMeshObstacle : Behaviour
	{
		[SerializeField] bool mCarving;
		[SerializeField] Vector3 mCenter = Vector3.zero;
		[SerializeField] Vector3 mSize = Vector3.one;

		public bool carving
		{
			get { return mCarving; }
			set { mCarving = value; }
		}

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}
	}

	/// Serialized state (prefab fields): mStartTransform, mEndTransform. One way, from start to end.
	public sealed class OffMeshLink : Behaviour
	{
		// How near its start an agent enters a link.
		const float REACH = 0.5f;

		static readonly List<OffMeshLink> sLinks = new List<OffMeshLink>();

		[SerializeField] Transform mStartTransform;
		[SerializeField] Transform mEndTransform;

		static OffMeshLink()
		{
			EngineLoop.EngineReset += () => sLinks.Clear();
		}

		public OffMeshLink()
		{
			sLinks.Add(this);
		}

		public Transform startTransform
		{
			get { return mStartTransform; }
			set { mStartTransform = value; }
		}

		public Transform endTransform
		{
			get { return mEndTransform; }
			set { mEndTransform = value; }
		}

		// The live link whose start the position is at and whose end lies nearest the
		// destination, nearer than the position does; null when none.
		internal static OffMeshLink Entered(Vector3 position, Vector3 destination)
		{
			sLinks.RemoveAll(link => link.mDestroyed);
			OffMeshLink entered = null;
			float best = (destination - position).sqrMagnitude;
			foreach (OffMeshLink link in sLinks)
			{
				if (!link.isActiveAndEnabled || link.mStartTransform == null || link.mEndTransform == null
					|| (link.mStartTransform.position - position).sqrMagnitude > REACH * REACH)
				{
					continue;
				}
				float remaining = (destination - link.mEndTransform.position).sqrMagnitude;
				if (remaining < best)
				{
					best = remaining;
					entered = link;
				}
			}
			return entered;
		}
	}

	public struct OffMeshLinkData
	{
		OffMeshLink mLink;

		internal OffMeshLinkData(OffMeshLink link)
		{
			mLink = link;
		}

		public OffMeshLink offMeshLink
		{
			get { return mLink; }
		}
	}
}

// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider mCollider;
		Vector3 mPoint;
		Vector3 mNormal;
		float mDistance;

		internal void SetHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			mCollider = collider;
			mPoint = point;
			mNormal = normal;
			mDistance = distance;
		}

		public Collider collider
		{
			get { return mCollider; }
		}

		public Vector3 point
		{
			get { return mPoint; }
			set { mPoint = value; }
		}

		public Vector3 normal
		{
			get { return mNormal; }
			set { mNormal = value; }
		}

		public float distance
		{
			get { return mDistance; }
			set { mDistance = value; }
		}

		// The body's transform when the collider has one above it, like Unity.
		public Transform transform
		{
			get
			{
				if (mCollider == null)
				{
					return null;
				}
				Rigidbody body = mCollider.GetComponentInParent<Rigidbody>();
				return body != null ? body.transform : mCollider.transform;
			}
		}
	}
}

// Stand-in for the Unity engine: Collider and its kinds (BoxCollider, SphereCollider, CapsuleCollider) and Rigidbody: shapes for the triggers and queries of Physics.
using System.Collections.Generic;

namespace UnityEngine
{
	/// Serialized state (prefab fields): mEnabled (true), mIsTrigger (false).
	public class Collider : Component
	{
		static readonly List<Collider> sColliders = new List<Collider>();

		[SerializeField] bool mEnabled = true;
		[SerializeField] bool mIsTrigger;

		static Collider()
		{
			EngineLoop.EngineReset += () => sColliders.Clear();
		}

		internal Collider()
		{
			sColliders.Add(this);
			Physics.EnsureStepping();
		}

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool isTrigger
		{
			get { return mIsTrigger; }
			set { mIsTrigger = value; }
		}

		// The world-space box around the shape.
		public Bounds bounds
		{
			get
			{
				Vector3 local_min, local_max;
				LocalBox(out local_min, out local_max);
				Bounds world = new Bounds(transform.TransformPointInternal(local_min), Vector3.zero);
				Vector3 min = world.center;
				Vector3 max = world.center;
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? local_min.x : local_max.x, (i & 2) == 0 ? local_min.y : local_max.y, (i & 4) == 0 ? local_min.z : local_max.z);
					Vector3 point = transform.TransformPointInternal(corner);
					min = new Vector3(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y), Mathf.Min(min.z, point.z));
					max = new Vector3(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y), Mathf.Max(max.z, point.z));
				}
				world.SetMinMax(min, max);
				return world;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!IntersectRay(ray.origin, ray.direction, out distance, out normal) || distance > maxDistance)
			{
				return false;
			}
			hitInfo.SetHit(this, ray.GetPoint(distance), normal, distance);
			return true;
		}

		// The shape's box in its own space; a shape without one has none.
		internal virtual void LocalBox(out Vector3 min, out Vector3 max)
		{
			min = Vector3.zero;
			max = Vector3.zero;
		}

		// The first point of the ray (from its origin on) inside the local box, through the
		// transform (so rotation and scale count).
		internal virtual bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 local_min, local_max;
			LocalBox(out local_min, out local_max);
			Vector3 local_origin = transform.InverseTransformPointInternal(origin);
			Vector3 local_direction = transform.InverseTransformPointInternal(origin + direction) - local_origin;
			float t;
			int axis;
			distance = 0.0f;
			normal = Vector3.zero;
			if (!Physics.RayBox(local_origin, local_direction, local_min, local_max, out t, out axis))
			{
				return false;
			}
			Vector3 hit = transform.TransformPointInternal(local_origin + local_direction * t);
			distance = (hit - origin).magnitude;
			Vector3 local_normal = Vector3.zero;
			if (axis == 0)
			{
				local_normal = new Vector3(-Mathf.Sign(local_direction.x), 0.0f, 0.0f);
			}
			else if (axis == 1)
			{
				local_normal = new Vector3(0.0f, -Mathf.Sign(local_direction.y), 0.0f);
			}
			else if (axis == 2)
			{
				local_normal = new Vector3(0.0f, 0.0f, -Mathf.Sign(local_direction.z));
			}
			normal = transform.rotation * local_normal;
			return true;
		}

		internal bool IsLive()
		{
			return !mDestroyed && mEnabled && mGameObject != null && mGameObject.activeInScene;
		}

		internal static List<Collider> LiveColliders()
		{
			sColliders.RemoveAll(collider => collider.mDestroyed);
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in sColliders)
			{
				if (collider.IsLive())
				{
					result.Add(collider);
				}
			}
			return result;
		}
	}

	/// Serialized state (prefab fields): mCenter (0,0,0), mSize (1,1,1).
	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 mCenter = Vector3.zero;
		[SerializeField] Vector3 mSize = Vector3.one;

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

		internal override void LocalBox(out Vector3 min, out Vector3 max)
		{
			min = mCenter - mSize * 0.5f;
			max = mCenter + mSize * 0.5f;
		}
	}

	/// Serialized state (prefab fields): mCenter (0,0,0), mRadius (0.5).
	public sealed class SphereCollider : Collider
	{
		[SerializeField] Vector3 mCenter = Vector3.zero;
		[SerializeField] float mRadius = 0.5f;

		internal override void LocalBox(out Vector3 min, out Vector3 max)
		{
			min = mCenter - Vector3.one * mRadius;
			max = mCenter + Vector3.one * mRadius;
		}

		// The scaled sphere stays round, its radius scaled by the largest axis, like Unity.
		internal override bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 scale = transform.lossyScaleInternal;
			float radius = mRadius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 center_world = transform.TransformPointInternal(mCenter);
			Vector3 to_origin = origin - center_world;
			float b = Vector3.Dot(to_origin, direction);
			float c = Vector3.Dot(to_origin, to_origin) - radius * radius;
			distance = 0.0f;
			normal = Vector3.zero;
			if (c <= 0.0f)
			{
				normal = -direction;
				return true;
			}
			float discriminant = b * b - c;
			if (b > 0.0f || discriminant < 0.0f)
			{
				return false;
			}
			distance = -b - (float)System.Math.Sqrt(discriminant);
			normal = (origin + direction * distance - center_world).normalized;
			return true;
		}
	}

	/// Serialized state (prefab fields): mCenter (0,0,0), mRadius (0.5), mHeight (2),
	/// mDirection (1 = the y axis). Queries treat it as the box around it.
	public sealed class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 mCenter = Vector3.zero;
		[SerializeField] float mRadius = 0.5f;
		[SerializeField] float mHeight = 2.0f;
		[SerializeField] int mDirection = 1;

		internal override void LocalBox(out Vector3 min, out Vector3 max)
		{
			float half_height = Mathf.Max(mHeight * 0.5f, mRadius);
			Vector3 half = new Vector3(mDirection == 0 ? half_height : mRadius, mDirection == 1 ? half_height : mRadius, mDirection == 2 ? half_height : mRadius);
			min = mCenter - half;
			max = mCenter + half;
		}
	}

	/// Serialized state (prefab fields): mIsKinematic (false), mUseGravity (true). The stand-in
	/// moves no bodies; a trigger message goes to the object of the body too.
	public sealed class Rigidbody : Component
	{
		[SerializeField] bool mIsKinematic;
		[SerializeField] bool mUseGravity = true;
	}
}

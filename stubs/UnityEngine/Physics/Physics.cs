// Stand-in for the Unity engine: Physics (raycasts and overlap queries against the colliders, and the trigger messages between overlapping collider bounds each frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// The trigger pairs that overlapped at the last step, by the two colliders.
		static Dictionary<long, Collider[]> sContacts = new Dictionary<long, Collider[]>();
		static bool sStepping;

		internal static void EnsureStepping()
		{
			if (sStepping)
			{
				return;
			}
			sStepping = true;
			EngineLoop.PhysicsStep += Step;
			EngineLoop.EngineReset += () => sContacts.Clear();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest collider (triggers too, as Unity's default) on the layers of the mask; one the
		// origin is inside is not hit, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 unit = direction.normalized;
			bool found = false;
			float nearest = maxDistance;
			foreach (Collider collider in Collider.LiveColliders())
			{
				if (!InMask(collider, layerMask))
				{
					continue;
				}
				float distance;
				Vector3 normal;
				if (collider.IntersectRay(origin, unit, out distance, out normal) && distance > 0.0f && distance <= nearest)
				{
					nearest = distance;
					hitInfo.SetHit(collider, origin + unit * distance, normal, distance);
					found = true;
				}
			}
			return found;
		}

		// Colliders whose bounds come within the radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in Collider.LiveColliders())
			{
				if (!InMask(collider, layerMask))
				{
					continue;
				}
				Bounds bounds = collider.bounds;
				Vector3 min = bounds.min;
				Vector3 max = bounds.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((closest - position).sqrMagnitude <= radius * radius)
				{
					result.Add(collider);
				}
			}
			return result.ToArray();
		}

		// The box swept along the direction, against collider bounds; a collider the box starts in
		// is hit at distance 0. The box is taken axis-aligned.
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
		{
			List<RaycastHit> result = new List<RaycastHit>();
			Vector3 unit = direction.normalized;
			foreach (Collider collider in Collider.LiveColliders())
			{
				if (!InMask(collider, layerMask))
				{
					continue;
				}
				Bounds bounds = collider.bounds;
				float t;
				int axis;
				if (!RayBox(center, unit, bounds.min - halfExtents, bounds.max + halfExtents, out t, out axis) || t > maxDistance)
				{
					continue;
				}
				RaycastHit hit = new RaycastHit();
				Vector3 normal = axis < 0 ? -unit : Vector3.zero;
				if (axis == 0)
				{
					normal = new Vector3(-Mathf.Sign(unit.x), 0.0f, 0.0f);
				}
				else if (axis == 1)
				{
					normal = new Vector3(0.0f, -Mathf.Sign(unit.y), 0.0f);
				}
				else if (axis == 2)
				{
					normal = new Vector3(0.0f, 0.0f, -Mathf.Sign(unit.z));
				}
				hit.SetHit(collider, center + unit * t, normal, t);
				result.Add(hit);
			}
			return result.ToArray();
		}

		static bool InMask(Collider collider, int layer_mask)
		{
			return (layer_mask & (1 << collider.gameObject.layer)) != 0;
		}

		// Slab test: the first t >= 0 where origin + direction * t is inside [min, max]; axis is the
		// face crossed (0, 1, 2), or -1 when the origin is inside.
		internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float t, out int axis)
		{
			float enter = 0.0f;
			float exit = float.PositiveInfinity;
			axis = -1;
			t = 0.0f;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Mathf.Min(exit, t2);
				if (enter > exit)
				{
					return false;
				}
			}
			t = enter;
			return true;
		}

		// Once a frame before Update: OnTriggerEnter for pairs (one of them a trigger) whose bounds
		// came to overlap, OnTriggerStay while they do, OnTriggerExit when they part. A pair whose
		// collider was disabled or destroyed is dropped without a message, as in Unity.
		static void Step()
		{
			List<Collider> live = Collider.LiveColliders();
			int count = live.Count;
			Bounds[] bounds = new Bounds[count];
			for (int i = 0; i < count; i++)
			{
				bounds[i] = live[i].bounds;
			}
			int[] order = new int[count];
			for (int i = 0; i < count; i++)
			{
				order[i] = i;
			}
			System.Array.Sort(order, (a, b) => bounds[a].min.x.CompareTo(bounds[b].min.x));

			Dictionary<long, Collider[]> current = new Dictionary<long, Collider[]>();
			for (int i = 0; i < count; i++)
			{
				Collider a = live[order[i]];
				Bounds a_bounds = bounds[order[i]];
				float a_max_x = a_bounds.max.x;
				for (int j = i + 1; j < count; j++)
				{
					Bounds b_bounds = bounds[order[j]];
					if (b_bounds.min.x > a_max_x)
					{
						break;
					}
					Collider b = live[order[j]];
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a_bounds.Intersects(b_bounds))
					{
						continue;
					}
					Collider first = a.GetInstanceID() < b.GetInstanceID() ? a : b;
					Collider second = first == a ? b : a;
					current[PairKey(first, second)] = new Collider[] { first, second };
				}
			}

			Dictionary<long, Collider[]> previous = sContacts;
			sContacts = current;
			foreach (KeyValuePair<long, Collider[]> pair in previous)
			{
				if (!current.ContainsKey(pair.Key) && pair.Value[0].IsLive() && pair.Value[1].IsLive())
				{
					Send(pair.Value[0], pair.Value[1], "OnTriggerExit");
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in current)
			{
				string message = previous.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(pair.Value[0], pair.Value[1], message);
			}
		}

		static long PairKey(Collider first, Collider second)
		{
			return ((long)first.GetInstanceID() << 32) | (uint)second.GetInstanceID();
		}

		// Each collider's object (and its body's object) hears of the other collider.
		static void Send(Collider a, Collider b, string message)
		{
			SendTo(a, b, message);
			SendTo(b, a, message);
		}

		static void SendTo(Collider receiver, Collider other, string message)
		{
			if (!receiver.IsLive() || !other.IsLive())
			{
				return;
			}
			GameObject target = receiver.gameObject;
			target.InvokeMessage(message, other);
			Rigidbody body = receiver.GetComponentInParent<Rigidbody>();
			if (body != null && body.gameObject != target)
			{
				body.gameObject.InvokeMessage(message, other);
			}
		}
	}
}

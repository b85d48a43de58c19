// Stand-in for the Unity engine: Transform, the hierarchy and local/world placement of a GameObject.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		internal Transform()
		{
		}

		// A Transform subclass (RectTransform) added to the object takes this one's place.
		internal virtual void TakeOver(Transform old)
		{
			mLocalPosition = old.mLocalPosition;
			mLocalRotation = old.mLocalRotation;
			mLocalScale = old.mLocalScale;
			mParent = old.mParent;
			if (mParent != null)
			{
				mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
			}
			mChildren = old.mChildren;
			foreach (Transform child in mChildren)
			{
				child.mParent = this;
			}
			old.mParent = null;
			old.mChildren = new List<Transform>();
		}

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return mChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= mChildren.Count)
			{
				throw new System.IndexOutOfRangeException("Transform child out of bounds");
			}
			return mChildren[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(mChildren).GetEnumerator();
		}

		// Finds a child by name, or by a path of names ("a/b/c") below this transform.
		public Transform Find(string n)
		{
			if (n == null)
			{
				return null;
			}
			return FindPath(n.Split('/'), 0);
		}

		internal Transform FindPath(string[] path, int start)
		{
			Transform current = this;
			for (int i = start; i < path.Length; i++)
			{
				if (path[i].Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (path[i] == "..")
				{
					next = current.mParent;
				}
				else
				{
					foreach (Transform child in current.mChildren)
					{
						if (child.name == path[i])
						{
							next = child;
							break;
						}
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == mParent)
			{
				return;
			}
			for (Transform t = parent; t != null; t = t.mParent)
			{
				if (t == this)
				{
					Debug.LogError("SetParent: a transform cannot be its own ancestor");
					return;
				}
			}
			Vector3 world_position = position;
			Quaternion world_rotation = rotation;
			Vector3 world_scale = lossyScaleInternal;
			List<GameObject> subtree = SubtreeObjects();
			bool[] was_active = GameObject.ActiveStates(subtree);
			SetParentInternal(parent);
			if (worldPositionStays)
			{
				position = world_position;
				rotation = world_rotation;
				Vector3 parent_scale = mParent == null ? Vector3.one : mParent.lossyScaleInternal;
				mLocalScale = new Vector3(Divide(world_scale.x, parent_scale.x), Divide(world_scale.y, parent_scale.y), Divide(world_scale.z, parent_scale.z));
			}
			GameObject.ApplyActiveChanges(subtree, was_active);
		}

		static float Divide(float value, float by)
		{
			return by == 0.0f ? value : value / by;
		}

		internal void SetParentInternal(Transform parent)
		{
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
			}
			mParent = parent;
			if (parent != null)
			{
				parent.mChildren.Add(this);
			}
		}

		public int GetSiblingIndex()
		{
			// A root transform always reports 0 here, while Unity gives its place among the
			// scene's root objects.
			return mParent == null ? 0 : mParent.mChildren.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (mParent == null)
			{
				return;
			}
			List<Transform> siblings = mParent.mChildren;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// The GameObjects of this transform and everything below it, depth first.
		internal List<GameObject> SubtreeObjects()
		{
			List<GameObject> result = new List<GameObject>();
			CollectSubtree(result);
			return result;
		}

		void CollectSubtree(List<GameObject> result)
		{
			result.Add(mGameObject);
			foreach (Transform child in mChildren)
			{
				child.CollectSubtree(result);
			}
		}

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value.Normalized(); }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPointInternal(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPointInternal(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		internal Vector3 lossyScaleInternal
		{
			// Scales are multiplied component by component, ignoring the rotation between levels,
			// so this differs from Unity's lossyScale when a rotated parent scales unevenly.
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScaleInternal, mLocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? local : mParent.localToWorldMatrix * local;
			}
		}

		internal Vector3 TransformPointInternal(Vector3 point)
		{
			Vector3 result = mLocalRotation * Vector3.Scale(mLocalScale, point) + mLocalPosition;
			return mParent == null ? result : mParent.TransformPointInternal(result);
		}

		internal Vector3 InverseTransformPointInternal(Vector3 point)
		{
			Vector3 local = mParent == null ? point : mParent.InverseTransformPointInternal(point);
			local = Quaternion.Inverse(mLocalRotation) * (local - mLocalPosition);
			return new Vector3(Divide(local.x, mLocalScale.x), Divide(local.y, mLocalScale.y), Divide(local.z, mLocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = mLocalRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction == Vector3.zero)
			{
				return;
			}
			rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		public void LookAt(Transform target)
		{
			if (target != null)
			{
				LookAt(target.position);
			}
		}
	}
}

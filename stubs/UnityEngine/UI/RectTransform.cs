// Stand-in for the Unity engine: RectTransform (anchors, pivot, size and anchored position; the local position follows them).
using System.Collections.Generic;

namespace UnityEngine
{
	/// Serialized state (prefab fields): mAnchorMin, mAnchorMax, mAnchoredPosition, mSizeDelta,
	/// mPivot, with Unity's meaning and defaults. The x and y of the local position are derived
	/// from them (the z is kept), from the time the prefab is read.
	public sealed class RectTransform : Transform, ISerializationCallbackReceiver
	{
		[SerializeField] Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 mAnchoredPosition = Vector2.zero;
		[SerializeField] Vector2 mSizeDelta = new Vector2(100.0f, 100.0f);
		[SerializeField] Vector2 mPivot = new Vector2(0.5f, 0.5f);

		// The local position this transform last derived. When the local position differs from
		// it, the code moved the transform directly and the anchored position follows the move.
		bool mSynced;
		Vector3 mSyncedLocal;

		internal RectTransform()
		{
		}

		internal override void TakeOver(Transform old)
		{
			base.TakeOver(old);
			mAnchoredPosition = (Vector2)mLocalPosition - AnchorReference();
			mSyncedLocal = mLocalPosition;
			mSynced = true;
		}

		// Prefab data: the fields are read after the object's "position", so the local position is
		// worked out now (a "position" given apart from the default still wins, as in Sync).
		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
		}

		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
			Sync();
		}

		// A copy keeps its original's layout as it was, not what OnAfterDeserialize worked out
		// before the copy had its place under its parent.
		internal override void AfterClone(Object original)
		{
			RectTransform source = (RectTransform)original;
			mAnchoredPosition = source.mAnchoredPosition;
			mLocalPosition = source.mLocalPosition;
			mSynced = source.mSynced;
			mSyncedLocal = source.mSyncedLocal;
		}

		public Vector2 anchorMin
		{
			get { return mAnchorMin; }
			set { ChangeLayout(() => mAnchorMin = value); }
		}

		public Vector2 anchorMax
		{
			get { return mAnchorMax; }
			set { ChangeLayout(() => mAnchorMax = value); }
		}

		public Vector2 sizeDelta
		{
			get { return mSizeDelta; }
			set { ChangeLayout(() => mSizeDelta = value); }
		}

		public Vector2 pivot
		{
			get { return mPivot; }
			set { ChangeLayout(() => mPivot = value); }
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Sync();
				return mAnchoredPosition;
			}
			set
			{
				mAnchoredPosition = value;
				WriteLocal();
			}
		}

		// The rectangle in this transform's own space, around the pivot.
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-mPivot.x * size.x, -mPivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 Size()
		{
			Canvas canvas = mGameObject == null ? null : mGameObject.GetComponent<Canvas>();
			if (canvas != null && canvas.IsScreenRoot())
			{
				float scale = canvas.scaleFactor > 0.0f ? canvas.scaleFactor : 1.0f;
				return new Vector2(Screen.width / scale, Screen.height / scale);
			}
			Vector2 parent_size = Vector2.zero;
			RectTransform parent_rect = mParent as RectTransform;
			if (parent_rect != null)
			{
				parent_size = parent_rect.rect.size;
			}
			return new Vector2(parent_size.x * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x,
				parent_size.y * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y);
		}

		// The point of the parent's rect that the anchored position is measured from.
		Vector2 AnchorReference()
		{
			RectTransform parent_rect = mParent as RectTransform;
			if (parent_rect == null)
			{
				return Vector2.zero;
			}
			Rect parent = parent_rect.rect;
			float x = Mathf.Lerp(mAnchorMin.x, mAnchorMax.x, mPivot.x);
			float y = Mathf.Lerp(mAnchorMin.y, mAnchorMax.y, mPivot.y);
			return new Vector2(parent.x + parent.width * x, parent.y + parent.height * y);
		}

		void Sync()
		{
			if (mSynced && ((Vector2)mLocalPosition != (Vector2)mSyncedLocal))
			{
				mAnchoredPosition = (Vector2)mLocalPosition - AnchorReference();
				mSyncedLocal = mLocalPosition;
				return;
			}
			WriteLocal();
		}

		void WriteLocal()
		{
			Vector2 position = AnchorReference() + mAnchoredPosition;
			mLocalPosition = new Vector3(position.x, position.y, mLocalPosition.z);
			mSyncedLocal = mLocalPosition;
			mSynced = true;
		}

		// A change of this rect moves the children that hang on its anchors, as in Unity.
		void ChangeLayout(System.Action change)
		{
			List<RectTransform> subtree = new List<RectTransform>();
			CollectRectSubtree(this, subtree);
			foreach (RectTransform rect_transform in subtree)
			{
				rect_transform.Sync();
			}
			change();
			foreach (RectTransform rect_transform in subtree)
			{
				rect_transform.WriteLocal();
			}
		}

		static void CollectRectSubtree(RectTransform root, List<RectTransform> result)
		{
			result.Add(root);
			foreach (Transform child in root.mChildren)
			{
				RectTransform child_rect = child as RectTransform;
				if (child_rect != null)
				{
					CollectRectSubtree(child_rect, result);
				}
			}
		}
	}
}

// Stand-in for the Unity engine: ScrollRect (content moved by scroll and drag events, inertia, elastic or clamped bounds, onValueChanged once a frame when the content moved).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields), Unity's defaults: mContent, mViewport (this rect when
	/// null), mHorizontal (true), mVertical (true), mMovementType (Elastic), mElasticity (0.1),
	/// mInertia (true), mDecelerationRate (0.135), mScrollSensitivity (1), mHorizontalScrollbar,
	/// mVerticalScrollbar.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted = 0,
			Elastic = 1,
			Clamped = 2,
		}

		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform mContent;
		[SerializeField] RectTransform mViewport;
		[SerializeField] bool mHorizontal = true;
		[SerializeField] bool mVertical = true;
		[SerializeField] MovementType mMovementType = MovementType.Elastic;
		[SerializeField] float mElasticity = 0.1f;
		[SerializeField] bool mInertia = true;
		[SerializeField] float mDecelerationRate = 0.135f;
		[SerializeField] float mScrollSensitivity = 1.0f;
		/// <summary>
		/// This stub only stores the two scrollbars, while Unity also sets their value and size as
		/// the content moves and moves the content when a scrollbar is dragged.
		/// </summary>
		[SerializeField] Scrollbar mHorizontalScrollbar;
		[SerializeField] Scrollbar mVerticalScrollbar;

		ScrollRectEvent mOnValueChanged = new ScrollRectEvent();
		Vector2 mVelocity;
		bool mDragging;
		Vector2 mPointerStartLocal;
		Vector2 mContentStartPosition;
		bool mHasPrevPosition;
		Vector2 mPrevPosition;

		public RectTransform content
		{
			get { return mContent; }
			set { mContent = value; }
		}

		public bool horizontal
		{
			get { return mHorizontal; }
			set { mHorizontal = value; }
		}

		public bool vertical
		{
			get { return mVertical; }
			set { mVertical = value; }
		}

		public MovementType movementType
		{
			get { return mMovementType; }
			set { mMovementType = value; }
		}

		public float scrollSensitivity
		{
			get { return mScrollSensitivity; }
			set { mScrollSensitivity = value; }
		}

		public Scrollbar horizontalScrollbar
		{
			get { return mHorizontalScrollbar; }
			set { mHorizontalScrollbar = value; }
		}

		public Scrollbar verticalScrollbar
		{
			get { return mVerticalScrollbar; }
			set { mVerticalScrollbar = value; }
		}

		public Vector2 velocity
		{
			get { return mVelocity; }
			set { mVelocity = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return mOnValueChanged; }
			set { mOnValueChanged = value; }
		}

		/// <summary>
		/// This property is read-only in this stub, while Unity also lets it be set to scroll the
		/// content to a normalized spot.
		/// </summary>
		public Vector2 normalizedPosition
		{
			get
			{
				Vector2 view_min, view_max, content_min, content_max;
				GetBounds(out view_min, out view_max, out content_min, out content_max);
				return new Vector2(Normalized(view_min.x, view_max.x, content_min.x, content_max.x),
					Normalized(view_min.y, view_max.y, content_min.y, content_max.y));
			}
		}

		public void StopMovement()
		{
			mVelocity = Vector2.zero;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || mContent == null)
			{
				return;
			}
			Vector2 delta = data.scrollDelta;
			delta.y *= -1.0f;
			if (mVertical && !mHorizontal)
			{
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				{
					delta.y = delta.x;
				}
				delta.x = 0.0f;
			}
			if (mHorizontal && !mVertical)
			{
				if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
				{
					delta.x = delta.y;
				}
				delta.y = 0.0f;
			}
			Vector2 position = mContent.anchoredPosition + delta * mScrollSensitivity;
			if (mMovementType == MovementType.Clamped)
			{
				position += CalculateOffset(position - mContent.anchoredPosition);
			}
			SetContentAnchoredPosition(position);
		}

		/// <summary>
		/// In Unity a press on the view zeroes the velocity before a drag begins, but this stub
		/// does not, so content that is still gliding keeps its velocity until EngineUpdate blends
		/// in the drag's speed.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || mContent == null)
			{
				return;
			}
			// This stub passes no camera here and in OnDrag, while Unity passes the event's press
			// camera, so under a world-space or camera canvas that is not a screen root the screen
			// point is taken as a world point at the rect's depth.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect(), eventData.position, null, out mPointerStartLocal);
			mContentStartPosition = mContent.anchoredPosition;
			mDragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!mDragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			Vector2 local_cursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect(), eventData.position, null, out local_cursor))
			{
				return;
			}
			Vector2 position = mContentStartPosition + (local_cursor - mPointerStartLocal);
			Vector2 offset = CalculateOffset(position - mContent.anchoredPosition);
			position += offset;
			if (mMovementType == MovementType.Elastic)
			{
				Rect view = ViewRect().rect;
				position.x -= RubberDelta(offset.x, view.width);
				position.y -= RubberDelta(offset.y, view.height);
			}
			SetContentAnchoredPosition(position);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				mDragging = false;
			}
		}

		// Unity's LateUpdate: inertia and the pull back into bounds, then onValueChanged when the
		// content moved this frame.
		internal override void EngineUpdate()
		{
			if (mContent == null)
			{
				return;
			}
			float delta_time = Time.unscaledDeltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!mDragging && (offset != Vector2.zero || mVelocity != Vector2.zero))
			{
				Vector2 current = mContent.anchoredPosition;
				float x = current.x;
				float y = current.y;
				MoveAxis(ref x, current.x, offset.x, ref mVelocity.x, delta_time);
				MoveAxis(ref y, current.y, offset.y, ref mVelocity.y, delta_time);
				Vector2 position = new Vector2(x, y);
				if (mMovementType == MovementType.Clamped)
				{
					position += CalculateOffset(position - current);
				}
				SetContentAnchoredPosition(position);
			}
			Vector2 now = mContent.anchoredPosition;
			if (mDragging && mInertia && mHasPrevPosition && delta_time > 0.0f)
			{
				Vector2 new_velocity = (now - mPrevPosition) / delta_time;
				mVelocity = mVelocity + (new_velocity - mVelocity) * Mathf.Clamp01(delta_time * 10.0f);
			}
			if (mHasPrevPosition && now != mPrevPosition)
			{
				mOnValueChanged.Invoke(normalizedPosition);
			}
			mPrevPosition = mContent.anchoredPosition;
			mHasPrevPosition = true;
		}

		void MoveAxis(ref float position, float current, float offset, ref float speed, float delta_time)
		{
			if (mMovementType == MovementType.Elastic && offset != 0.0f)
			{
				position = Mathf.SmoothDamp(current, current + offset, ref speed, mElasticity, float.PositiveInfinity, delta_time);
				if (Mathf.Abs(speed) < 1.0f)
				{
					speed = 0.0f;
				}
			}
			else if (mInertia)
			{
				speed *= Mathf.Pow(mDecelerationRate, delta_time);
				if (Mathf.Abs(speed) < 1.0f)
				{
					speed = 0.0f;
				}
				position += speed * delta_time;
			}
			else
			{
				speed = 0.0f;
			}
		}

		void SetContentAnchoredPosition(Vector2 position)
		{
			Vector2 current = mContent.anchoredPosition;
			if (!mHorizontal)
			{
				position.x = current.x;
			}
			if (!mVertical)
			{
				position.y = current.y;
			}
			if (position != current)
			{
				mContent.anchoredPosition = position;
			}
		}

		RectTransform ViewRect()
		{
			return mViewport != null ? mViewport : (RectTransform)transform;
		}

		// View and content extents in the view's space; content smaller than the view is padded
		// to it around the content's pivot, like Unity.
		void GetBounds(out Vector2 view_min, out Vector2 view_max, out Vector2 content_min, out Vector2 content_max)
		{
			RectTransform view_rect = ViewRect();
			Rect view = view_rect.rect;
			view_min = new Vector2(view.x, view.y);
			view_max = new Vector2(view.x + view.width, view.y + view.height);
			if (mContent == null)
			{
				content_min = view_min;
				content_max = view_max;
				return;
			}
			Rect content_local = mContent.rect;
			content_min = new Vector2(float.MaxValue, float.MaxValue);
			content_max = new Vector2(float.MinValue, float.MinValue);
			Vector2[] corners =
			{
				new Vector2(content_local.x, content_local.y),
				new Vector2(content_local.x, content_local.y + content_local.height),
				new Vector2(content_local.x + content_local.width, content_local.y + content_local.height),
				new Vector2(content_local.x + content_local.width, content_local.y),
			};
			foreach (Vector2 corner in corners)
			{
				Vector3 in_view = view_rect.InverseTransformPointInternal(mContent.TransformPointInternal(corner));
				content_min = new Vector2(Mathf.Min(content_min.x, in_view.x), Mathf.Min(content_min.y, in_view.y));
				content_max = new Vector2(Mathf.Max(content_max.x, in_view.x), Mathf.Max(content_max.y, in_view.y));
			}
			Vector2 pivot = mContent.pivot;
			float missing_x = view.width - (content_max.x - content_min.x);
			if (missing_x > 0.0f)
			{
				content_min.x -= missing_x * pivot.x;
				content_max.x += missing_x * (1.0f - pivot.x);
			}
			float missing_y = view.height - (content_max.y - content_min.y);
			if (missing_y > 0.0f)
			{
				content_min.y -= missing_y * pivot.y;
				content_max.y += missing_y * (1.0f - pivot.y);
			}
		}

		// How far the content, moved by delta, must move back to stay over the view.
		Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (mMovementType == MovementType.Unrestricted || mContent == null)
			{
				return offset;
			}
			Vector2 view_min, view_max, content_min, content_max;
			GetBounds(out view_min, out view_max, out content_min, out content_max);
			content_min += delta;
			content_max += delta;
			if (mHorizontal)
			{
				if (content_min.x > view_min.x)
				{
					offset.x = view_min.x - content_min.x;
				}
				else if (content_max.x < view_max.x)
				{
					offset.x = view_max.x - content_max.x;
				}
			}
			if (mVertical)
			{
				if (content_max.y < view_max.y)
				{
					offset.y = view_max.y - content_max.y;
				}
				else if (content_min.y > view_min.y)
				{
					offset.y = view_min.y - content_min.y;
				}
			}
			return offset;
		}

		static float RubberDelta(float over_stretching, float view_size)
		{
			if (view_size <= 0.0f)
			{
				return 0.0f;
			}
			return (1.0f - 1.0f / (Mathf.Abs(over_stretching) * 0.55f / view_size + 1.0f)) * view_size * Mathf.Sign(over_stretching);
		}

		static float Normalized(float view_min, float view_max, float content_min, float content_max)
		{
			float hidden = (content_max - content_min) - (view_max - view_min);
			if (hidden <= 0.0f)
			{
				return view_min > content_min ? 1.0f : 0.0f;
			}
			return (view_min - content_min) / hidden;
		}
	}
}

// Stand-in for the Unity engine: Canvas and CanvasGroup.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	/// Serialized state (prefab fields): mRenderMode, mScaleFactor (1), mSortingOrder.
	/// A screen-space canvas with no canvas above it covers the screen: its rect is the screen's
	/// size divided by the scale factor, centred on its pivot.
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode mRenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] float mScaleFactor = 1.0f;
		[SerializeField] int mSortingOrder;

		public RenderMode renderMode
		{
			get { return mRenderMode; }
			set { mRenderMode = value; }
		}

		public float scaleFactor
		{
			get { return mScaleFactor; }
			set { mScaleFactor = value; }
		}

		public int sortingOrder
		{
			get { return mSortingOrder; }
			set { mSortingOrder = value; }
		}

		public bool isRootCanvas
		{
			get
			{
				Transform parent = transform.parent;
				return parent == null || parent.GetComponentInParent<Canvas>() == null;
			}
		}

		internal bool IsScreenRoot()
		{
			return mRenderMode != RenderMode.WorldSpace && isRootCanvas;
		}

		// The outermost canvas above (or on) a transform, or null.
		internal static Canvas RootOf(Transform transform)
		{
			Canvas root = null;
			for (Transform t = transform; t != null; t = t.parent)
			{
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas != null)
				{
					root = canvas;
				}
			}
			return root;
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float mAlpha = 1.0f;

		public float alpha
		{
			get { return mAlpha; }
			set { mAlpha = Mathf.Clamp01(value); }
		}
	}
}

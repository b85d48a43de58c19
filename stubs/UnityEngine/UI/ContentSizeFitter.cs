// Stand-in for the Unity engine: ContentSizeFitter (while enabled, sizes its rect to the preferred size of the Text beside it).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mHorizontalFit, mVerticalFit (Unconstrained).
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained = 0,
			MinSize = 1,
			PreferredSize = 2,
		}

		[SerializeField] FitMode mHorizontalFit = FitMode.Unconstrained;
		[SerializeField] FitMode mVerticalFit = FitMode.Unconstrained;

		internal override void EngineUpdate()
		{
			RectTransform rect_transform = transform as RectTransform;
			Text text = GetComponent<Text>();
			if (rect_transform == null || text == null)
			{
				return;
			}
			Vector2 size = rect_transform.sizeDelta;
			if (mHorizontalFit == FitMode.PreferredSize)
			{
				size.x = text.preferredWidth;
			}
			if (mVerticalFit == FitMode.PreferredSize)
			{
				size.y = text.preferredHeight;
			}
			if (size != rect_transform.sizeDelta)
			{
				rect_transform.sizeDelta = size;
			}
		}
	}
}

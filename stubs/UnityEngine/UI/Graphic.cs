// Stand-in for the Unity engine: Graphic and MaskableGraphic, the UI elements that draw (colour, raycast target, mesh).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mColor (white), mRaycastTarget (true).
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static readonly List<Graphic> sGraphics = new List<Graphic>();

		[SerializeField] Color mColor = Color.white;
		[SerializeField] bool mRaycastTarget = true;

		static Graphic()
		{
			EngineLoop.EngineReset += () => sGraphics.Clear();
		}

		protected Graphic()
		{
			sGraphics.Add(this);
		}

		internal static List<Graphic> ActiveGraphics()
		{
			sGraphics.RemoveAll(graphic => graphic.mDestroyed);
			return new List<Graphic>(sGraphics);
		}

		public virtual Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public virtual bool raycastTarget
		{
			get { return mRaycastTarget; }
			set { mRaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}

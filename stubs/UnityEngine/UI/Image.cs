// Stand-in for the Unity engine: Image and RawImage.
namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mSprite, mFillAmount (1).
	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite mSprite;
		[SerializeField] float mFillAmount = 1.0f;

		public Sprite sprite
		{
			get { return mSprite; }
			set { mSprite = value; }
		}

		public float fillAmount
		{
			get { return mFillAmount; }
			set { mFillAmount = Mathf.Clamp01(value); }
		}
	}

	/// Serialized state (prefab fields): mTexture.
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture mTexture;

		public Texture texture
		{
			get { return mTexture; }
			set { mTexture = value; }
		}
	}
}

// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture and RenderBuffer (sizes and settings, no pixels).
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		TextureWrapMode mWrapMode = TextureWrapMode.Repeat;

		public virtual int width
		{
			get { return 0; }
			set { }
		}

		public virtual int height
		{
			get { return 0; }
			set { }
		}

		public TextureWrapMode wrapMode
		{
			get { return mWrapMode; }
			set { mWrapMode = value; }
		}
	}

	/// Placeholder state (JSON of a .png/.jpg/.tga asset): mWidth, mHeight.
	public class Texture2D : Texture
	{
		[SerializeField] int mWidth;
		[SerializeField] int mHeight;

		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			mWidth = width;
			mHeight = height;
		}

		public override int width
		{
			get { return mWidth; }
			set { throw new InvalidOperationException("Texture2D.width can't be set"); }
		}

		public override int height
		{
			get { return mHeight; }
			set { throw new InvalidOperationException("Texture2D.height can't be set"); }
		}

		// Reads from the active render target; the stand-in has no pixels to copy.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Unity uploads the texture's changed pixels to the GPU; with no pixels in this stub, the
		/// call does nothing.
		/// </summary>
		public void Apply()
		{
		}
	}

	public struct RenderBuffer
	{
		internal RenderTexture mOwner;
		internal bool mIsDepth;
	}

	public class RenderTexture : Texture
	{
		int mWidth;
		int mHeight;
		int mDepth;
		bool mCreated;

		public RenderTexture(int width, int height, int depth)
		{
			mWidth = width;
			mHeight = height;
			mDepth = depth;
		}

		public override int width
		{
			get { return mWidth; }
			set { mWidth = value; }
		}

		public override int height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		public RenderBuffer colorBuffer
		{
			get
			{
				RenderBuffer buffer = new RenderBuffer();
				buffer.mOwner = this;
				return buffer;
			}
		}

		public RenderBuffer depthBuffer
		{
			get
			{
				RenderBuffer buffer = new RenderBuffer();
				buffer.mOwner = this;
				buffer.mIsDepth = true;
				return buffer;
			}
		}

		/// <summary>
		/// Always reports success without making any GPU resource, where Unity returns false when
		/// creation fails.
		/// </summary>
		public bool Create()
		{
			mCreated = true;
			return true;
		}
	}
}

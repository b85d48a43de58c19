// Stand-in for the Unity engine: Camera (its settings, the projection between world and screen points, and OnRenderImage each frame; nothing is rendered).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// Serialized state (prefab fields), Unity's defaults: mOrthographic (false),
	/// mOrthographicSize (5), mFieldOfView (60), mNearClipPlane (0.3), mFarClipPlane (1000),
	/// mRect (0,0,1,1), mCullingMask (-1), mClearFlags (Skybox), mBackgroundColor, mAllowMSAA (true),
	/// mTargetTexture. Camera.main is the first active, enabled camera tagged "MainCamera".
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> sCameras = new List<Camera>();

		[SerializeField] bool mOrthographic;
		[SerializeField] float mOrthographicSize = 5.0f;
		[SerializeField] float mFieldOfView = 60.0f;
		[SerializeField] float mNearClipPlane = 0.3f;
		[SerializeField] float mFarClipPlane = 1000.0f;
		[SerializeField] Rect mRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		[SerializeField] int mCullingMask = -1;
		[SerializeField] CameraClearFlags mClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Color mBackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0.0f);
		[SerializeField] bool mAllowMSAA = true;
		[SerializeField] RenderTexture mTargetTexture;

		RenderBuffer[] mColorBuffers;
		RenderBuffer mDepthBuffer;
		RenderTexture mImage;

		static Camera()
		{
			EngineLoop.EngineReset += () => sCameras.Clear();
		}

		public Camera()
		{
			sCameras.Add(this);
		}

		public static Camera main
		{
			get
			{
				sCameras.RemoveAll(camera => camera.mDestroyed);
				foreach (Camera camera in sCameras)
				{
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		// Whether the point, on the layer, is in this camera's view (in front, within the clip
		// planes and the viewport) while the camera is on.
		internal static bool AnySees(Vector3 point, int layer)
		{
			sCameras.RemoveAll(camera => camera.mDestroyed);
			foreach (Camera camera in sCameras)
			{
				if (!camera.isActiveAndEnabled || (camera.mCullingMask & (1 << layer)) == 0)
				{
					continue;
				}
				Vector3 screen = camera.WorldToScreenPoint(point);
				Rect pixel_rect = camera.PixelRect();
				if (screen.z >= camera.mNearClipPlane && screen.z <= camera.mFarClipPlane
					&& screen.x >= pixel_rect.x && screen.x <= pixel_rect.x + pixel_rect.width
					&& screen.y >= pixel_rect.y && screen.y <= pixel_rect.y + pixel_rect.height)
				{
					return true;
				}
			}
			return false;
		}

		// Once a frame after LateUpdate: each enabled camera gives its image to OnRenderImage of the
		// enabled scripts on its object, in component order. Nothing is drawn, so there is no chain:
		// each gets the camera's image and its target (null, the screen).
		internal static void RenderImages()
		{
			sCameras.RemoveAll(camera => camera.mDestroyed);
			foreach (Camera camera in sCameras.ToArray())
			{
				if (camera.mDestroyed || !camera.isActiveAndEnabled)
				{
					continue;
				}
				if (camera.mImage == null)
				{
					Rect pixel_rect = camera.PixelRect();
					camera.mImage = new RenderTexture((int)pixel_rect.width, (int)pixel_rect.height, 24);
				}
				foreach (MonoBehaviour behaviour in camera.GetComponents<MonoBehaviour>())
				{
					if (behaviour.mDestroyed || !behaviour.enabled)
					{
						continue;
					}
					MethodInfo method = behaviour.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
					if (method != null)
					{
						EngineLoop.Call(behaviour, method, new object[] { camera.mImage, camera.mTargetTexture });
					}
				}
			}
		}

		public bool orthographic
		{
			get { return mOrthographic; }
			set { mOrthographic = value; }
		}

		public float orthographicSize
		{
			get { return mOrthographicSize; }
			set { mOrthographicSize = value; }
		}

		public float fieldOfView
		{
			get { return mFieldOfView; }
			set { mFieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return mNearClipPlane; }
			set { mNearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return mFarClipPlane; }
			set { mFarClipPlane = value; }
		}

		public Rect rect
		{
			get { return mRect; }
			set { mRect = value; }
		}

		public int cullingMask
		{
			get { return mCullingMask; }
			set { mCullingMask = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return mClearFlags; }
			set { mClearFlags = value; }
		}

		public Color backgroundColor
		{
			get { return mBackgroundColor; }
			set { mBackgroundColor = value; }
		}

		public bool allowMSAA
		{
			get { return mAllowMSAA; }
			set { mAllowMSAA = value; }
		}

		public RenderTexture targetTexture
		{
			get { return mTargetTexture; }
			set { mTargetTexture = value; }
		}

		// The aspect follows the viewport in pixels (ResetAspect has nothing to undo).
		float Aspect()
		{
			Rect pixel_rect = PixelRect();
			return pixel_rect.height > 0.0f ? pixel_rect.width / pixel_rect.height : 1.0f;
		}

		Rect PixelRect()
		{
			float width = mTargetTexture != null ? mTargetTexture.width : Screen.width;
			float height = mTargetTexture != null ? mTargetTexture.height : Screen.height;
			return new Rect(mRect.x * width, mRect.y * height, mRect.width * width, mRect.height * height);
		}

		// Camera space looks down -z, like Unity's.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion rotation = transform.rotation;
				Vector3 position = transform.position;
				Vector3 right = rotation * Vector3.right;
				Vector3 up = rotation * Vector3.up;
				Vector3 forward = rotation * Vector3.forward;
				Matrix4x4 matrix = Matrix4x4.identity;
				matrix.SetRow(0, new Vector4(right.x, right.y, right.z, -Vector3.Dot(right, position)));
				matrix.SetRow(1, new Vector4(up.x, up.y, up.z, -Vector3.Dot(up, position)));
				matrix.SetRow(2, new Vector4(-forward.x, -forward.y, -forward.z, Vector3.Dot(forward, position)));
				matrix.SetRow(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
				return matrix;
			}
		}

		// OpenGL-style projection from the camera's settings.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				float aspect = Aspect();
				float near = mNearClipPlane;
				float far = mFarClipPlane;
				Matrix4x4 matrix = Matrix4x4.identity;
				if (mOrthographic)
				{
					matrix.SetRow(0, new Vector4(1.0f / (mOrthographicSize * aspect), 0.0f, 0.0f, 0.0f));
					matrix.SetRow(1, new Vector4(0.0f, 1.0f / mOrthographicSize, 0.0f, 0.0f));
					matrix.SetRow(2, new Vector4(0.0f, 0.0f, -2.0f / (far - near), -(far + near) / (far - near)));
					matrix.SetRow(3, new Vector4(0.0f, 0.0f, 0.0f, 1.0f));
					return matrix;
				}
				float focal = 1.0f / (float)System.Math.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad);
				matrix.SetRow(0, new Vector4(focal / aspect, 0.0f, 0.0f, 0.0f));
				matrix.SetRow(1, new Vector4(0.0f, focal, 0.0f, 0.0f));
				matrix.SetRow(2, new Vector4(0.0f, 0.0f, (far + near) / (near - far), 2.0f * far * near / (near - far)));
				matrix.SetRow(3, new Vector4(0.0f, 0.0f, -1.0f, 0.0f));
				return matrix;
			}
		}

		// Half the view's height and width at a distance of 1 (perspective) or in world units
		// (orthographic).
		Vector2 HalfExtents()
		{
			float half_height = mOrthographic ? mOrthographicSize : (float)System.Math.Tan(mFieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(half_height * Aspect(), half_height);
		}

		// Screen pixels, with z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents();
			float depth = mOrthographic ? 1.0f : local.z;
			float ndc_x = depth == 0.0f ? 0.0f : local.x / (half.x * depth);
			float ndc_y = depth == 0.0f ? 0.0f : local.y / (half.y * depth);
			Rect pixel_rect = PixelRect();
			return new Vector3(pixel_rect.x + (ndc_x + 1.0f) * 0.5f * pixel_rect.width,
				pixel_rect.y + (ndc_y + 1.0f) * 0.5f * pixel_rect.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixel_rect = PixelRect();
			float ndc_x = pixel_rect.width == 0.0f ? 0.0f : (position.x - pixel_rect.x) / pixel_rect.width * 2.0f - 1.0f;
			float ndc_y = pixel_rect.height == 0.0f ? 0.0f : (position.y - pixel_rect.y) / pixel_rect.height * 2.0f - 1.0f;
			Vector2 half = HalfExtents();
			float depth = mOrthographic ? 1.0f : position.z;
			Vector3 local = new Vector3(ndc_x * half.x * depth, ndc_y * half.y * depth, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, mNearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(pos.x, pos.y, mFarClipPlane));
			return new Ray(near, far - near);
		}

		public void ResetAspect()
		{
		}

		public void Render()
		{
		}

		public void SetTargetBuffers(RenderBuffer[] colorBuffer, RenderBuffer depthBuffer)
		{
			mColorBuffers = (RenderBuffer[])colorBuffer.Clone();
			mDepthBuffer = depthBuffer;
		}
	}
}

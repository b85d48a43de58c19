// Stand-in for the Unity engine: UnityEngine.Video (VideoPlayer plays its clip or url for the video's length, then raises loopPointReached; VideoClip).
using System.IO;

namespace UnityEngine.Video
{
	public enum VideoRenderMode
	{
		CameraFarPlane = 0,
		CameraNearPlane = 1,
		RenderTexture = 2,
		MaterialOverride = 3,
		APIOnly = 4,
	}

	/// Placeholder state (JSON of a .mp4 asset, or of the file a url names): mLength (seconds).
	public sealed class VideoClip : Object
	{
		[SerializeField] double mLength;

		internal VideoClip()
		{
		}

		public double length
		{
			get { return mLength; }
		}
	}

	/// Serialized state (prefab fields): mClip, mUrl, mPlayOnAwake (true), mIsLooping (false),
	/// mRenderMode (MaterialOverride), mTargetCamera. A video whose length is not known (a url
	/// whose file holds no placeholder JSON) lasts 1 s. Time runs on the unscaled clock.
	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		const double UNKNOWN_LENGTH = 1.0;

		[SerializeField] VideoClip mClip;
		[SerializeField] string mUrl = "";
		[SerializeField] bool mPlayOnAwake = true;
		[SerializeField] bool mIsLooping;
		[SerializeField] VideoRenderMode mRenderMode = VideoRenderMode.MaterialOverride;
		[SerializeField] Camera mTargetCamera;

		bool mIsPlaying;
		double mTime;
		double mLength;

		public event EventHandler loopPointReached;

		// A new source stops what was playing.
		public VideoClip clip
		{
			get { return mClip; }
			set
			{
				mClip = value;
				Stop();
			}
		}

		public string url
		{
			get { return mUrl; }
			set
			{
				mUrl = value ?? "";
				Stop();
			}
		}

		public bool playOnAwake
		{
			get { return mPlayOnAwake; }
			set { mPlayOnAwake = value; }
		}

		public bool isLooping
		{
			get { return mIsLooping; }
			set { mIsLooping = value; }
		}

		public VideoRenderMode renderMode
		{
			get { return mRenderMode; }
			set { mRenderMode = value; }
		}

		public Camera targetCamera
		{
			get { return mTargetCamera; }
			set { mTargetCamera = value; }
		}

		public bool isPlaying
		{
			get { return mIsPlaying; }
		}

		public void Play()
		{
			if (!isActiveAndEnabled || (mClip == null && mUrl.Length == 0))
			{
				return;
			}
			if (!mIsPlaying)
			{
				mLength = SourceLength();
			}
			mIsPlaying = true;
		}

		public void Stop()
		{
			mIsPlaying = false;
			mTime = 0.0;
		}

		internal override void EngineUpdate()
		{
			if (!mIsPlaying)
			{
				return;
			}
			mTime += Time.unscaledDeltaTime;
			if (mTime < mLength)
			{
				return;
			}
			if (mIsLooping)
			{
				mTime = mLength > 0.0 ? mTime % mLength : 0.0;
			}
			else
			{
				mIsPlaying = false;
			}
			if (loopPointReached != null)
			{
				loopPointReached(this);
			}
		}

		internal override void OnObjectActivated()
		{
			if (mPlayOnAwake && enabled)
			{
				Play();
			}
		}

		internal override void OnObjectDeactivated()
		{
			Stop();
		}

		double SourceLength()
		{
			if (mClip != null)
			{
				return mClip.length;
			}
			if (mUrl.Length == 0 || !File.Exists(mUrl))
			{
				return UNKNOWN_LENGTH;
			}
			using (StreamReader reader = new StreamReader(mUrl))
			{
				if (reader.Peek() != '{')
				{
					return UNKNOWN_LENGTH;
				}
				VideoClip placeholder = new VideoClip();
				JsonUtility.FromJsonOverwrite(reader.ReadToEnd(), placeholder);
				return placeholder.length;
			}
		}
	}
}

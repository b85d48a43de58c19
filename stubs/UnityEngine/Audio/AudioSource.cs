// Stand-in for the Unity engine: AudioSource (plays its clip for the clip's length, looping or stopping at the end; one-shots run alongside).
using System.Collections.Generic;

namespace UnityEngine
{
	/// Serialized state (prefab fields): mClip, mVolume (1), mLoop (false), mPlayOnAwake (true).
	/// Time runs on the unscaled clock, as audio does in Unity.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip mClip;
		[SerializeField] float mVolume = 1.0f;
		[SerializeField] bool mLoop;
		[SerializeField] bool mPlayOnAwake = true;

		bool mIsPlaying;
		bool mIsPaused;
		float mTime;
		readonly List<float> mOneShotsLeft = new List<float>();

		public AudioClip clip
		{
			get { return mClip; }
			set { mClip = value; }
		}

		public float volume
		{
			get { return mVolume; }
			set { mVolume = Mathf.Clamp01(value); }
		}

		public bool loop
		{
			get { return mLoop; }
			set { mLoop = value; }
		}

		public bool playOnAwake
		{
			get { return mPlayOnAwake; }
			set { mPlayOnAwake = value; }
		}

		public bool isPlaying
		{
			get { return mIsPlaying || mOneShotsLeft.Count > 0; }
		}

		// The playback position in seconds; back to 0 when the clip stops or ends.
		public float time
		{
			get { return mTime; }
		}

		public void Play()
		{
			if (mClip == null || !isActiveAndEnabled)
			{
				return;
			}
			mTime = 0.0f;
			mIsPlaying = true;
			mIsPaused = false;
		}

		public void Stop()
		{
			mIsPlaying = false;
			mIsPaused = false;
			mTime = 0.0f;
			mOneShotsLeft.Clear();
		}

		public void Pause()
		{
			if (mIsPlaying)
			{
				mIsPlaying = false;
				mIsPaused = true;
			}
		}

		public void UnPause()
		{
			if (mIsPaused)
			{
				mIsPaused = false;
				mIsPlaying = true;
			}
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled)
			{
				return;
			}
			mOneShotsLeft.Add(clip.length);
		}

		internal override void EngineUpdate()
		{
			float delta_time = Time.unscaledDeltaTime;
			for (int i = mOneShotsLeft.Count - 1; i >= 0; i--)
			{
				mOneShotsLeft[i] -= delta_time;
				if (mOneShotsLeft[i] <= 0.0f)
				{
					mOneShotsLeft.RemoveAt(i);
				}
			}
			if (!mIsPlaying)
			{
				return;
			}
			float length = mClip == null ? 0.0f : mClip.length;
			mTime += delta_time;
			if (mTime < length)
			{
				return;
			}
			if (mLoop && length > 0.0f)
			{
				mTime %= length;
				return;
			}
			mIsPlaying = false;
			mTime = 0.0f;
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

		internal override void OnEnabledChanged()
		{
			if (!enabled)
			{
				Stop();
			}
			else if (mPlayOnAwake && gameObject.activeInHierarchy)
			{
				Play();
			}
		}
	}
}

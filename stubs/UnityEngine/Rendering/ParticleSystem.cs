// Stand-in for the Unity engine: ParticleSystem and its main module (plays for its duration, its particles live on for their lifetime).
namespace UnityEngine
{
	/// Serialized state (prefab fields): mDuration (s, 5), mLoop (true), mPrewarm (false),
	/// mPlayOnAwake (true), mStartLifetime (s, 5) — Unity's defaults.
	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem mSystem;

			public bool loop
			{
				get { return mSystem.mLoop; }
				set { mSystem.mLoop = value; }
			}

			public bool prewarm
			{
				get { return mSystem.mPrewarm; }
				set { mSystem.mPrewarm = value; }
			}
		}

		[SerializeField] float mDuration = 5.0f;
		[SerializeField] bool mLoop = true;
		[SerializeField] bool mPrewarm;
		[SerializeField] bool mPlayOnAwake = true;
		[SerializeField] float mStartLifetime = 5.0f;

		bool mIsPlaying;
		bool mIsEmitting;
		bool mIsPaused;
		float mTime;
		// Time left for the particles emitted so far; 0 when none are alive.
		float mParticleLife;

		public MainModule main
		{
			get
			{
				MainModule module = new MainModule();
				module.mSystem = this;
				return module;
			}
		}

		public bool isPlaying
		{
			get { return mIsPlaying; }
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		public bool IsAlive(bool withChildren)
		{
			if (mIsPlaying || mParticleLife > 0.0f)
			{
				return true;
			}
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (child != this && (child.mIsPlaying || child.mParticleLife > 0.0f))
					{
						return true;
					}
				}
			}
			return false;
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			ForSelfAndChildren(withChildren, system => system.PlaySelf());
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			ForSelfAndChildren(withChildren, system => system.StopSelf());
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			ForSelfAndChildren(withChildren, system => system.mParticleLife = 0.0f);
		}

		// Like Unity: restarts the system at time t and leaves it paused until Play.
		public void Simulate(float t)
		{
			Simulate(t, true, true);
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			ForSelfAndChildren(withChildren, system =>
			{
				if (restart)
				{
					system.mTime = 0.0f;
					system.mParticleLife = 0.0f;
				}
				system.mIsPlaying = true;
				system.mIsEmitting = true;
				system.Advance(t);
				system.mIsPaused = system.mIsPlaying;
			});
		}

		void ForSelfAndChildren(bool with_children, System.Action<ParticleSystem> action)
		{
			if (!with_children)
			{
				action(this);
				return;
			}
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				action(system);
			}
		}

		void PlaySelf()
		{
			if (mIsPlaying && !mIsPaused)
			{
				return;
			}
			if (!mIsPaused)
			{
				mTime = 0.0f;
				if (mPrewarm && mLoop)
				{
					mParticleLife = mStartLifetime;
				}
			}
			mIsPlaying = true;
			mIsEmitting = true;
			mIsPaused = false;
		}

		void StopSelf()
		{
			mIsPlaying = false;
			mIsEmitting = false;
			mIsPaused = false;
		}

		void Advance(float delta_time)
		{
			mParticleLife = System.Math.Max(0.0f, mParticleLife - delta_time);
			if (!mIsEmitting)
			{
				return;
			}
			mTime += delta_time;
			mParticleLife = mStartLifetime;
			if (mTime < mDuration)
			{
				return;
			}
			if (mLoop)
			{
				mTime = mDuration > 0.0f ? mTime % mDuration : 0.0f;
				return;
			}
			// The last particles live on for their lifetime after the emission ends.
			mParticleLife = System.Math.Max(0.0f, mStartLifetime - (mTime - mDuration));
			mTime = mDuration;
			mIsEmitting = false;
			mIsPlaying = false;
		}

		internal override void EngineUpdate()
		{
			if (mIsPaused)
			{
				return;
			}
			if (mIsPlaying || mParticleLife > 0.0f)
			{
				Advance(Time.deltaTime);
			}
		}

		internal override void OnObjectActivated()
		{
			if (mPlayOnAwake)
			{
				PlaySelf();
			}
		}
	}
}

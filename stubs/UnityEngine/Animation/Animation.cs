// Stand-in for the Unity engine: the legacy Animation component and AnimationState (clips play for their length, then stop and rewind).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal string mName;
		internal AnimationClip mClip;
		internal float mTime;
		internal bool mEnabled;

		internal float Length
		{
			get { return mClip != null && mClip.length > 0.0f ? mClip.length : 1.0f; }
		}

		public float normalizedTime
		{
			get { return mTime / Length; }
			set { mTime = value * Length; }
		}
	}

	/// Serialized state (prefab fields): mClip (the default clip), mClips (the clips, named by
	/// their asset names), mPlayAutomatically (true). A state asked for by a name it does not
	/// know is made with no clip, lasting 1 s.
	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip mClip;
		[SerializeField] List<AnimationClip> mClips = new List<AnimationClip>();
		[SerializeField] bool mPlayAutomatically = true;

		readonly List<AnimationState> mStates = new List<AnimationState>();
		bool mStatesBuilt;

		public bool playAutomatically
		{
			get { return mPlayAutomatically; }
			set { mPlayAutomatically = value; }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States())
				{
					if (state.mEnabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public AnimationState this[string name]
		{
			// An unknown name adds a clipless state and returns it, where Unity's indexer gives
			// null.
			get { return State(name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = FindState(newName);
			if (state == null)
			{
				state = new AnimationState();
				state.mName = newName;
				mStates.Add(state);
			}
			state.mClip = clip;
		}

		public bool Play()
		{
			if (mClip == null)
			{
				return false;
			}
			return Play(mClip.name);
		}

		// Stops the others and plays this one from where its time stands (0 after a stop).
		public bool Play(string animation)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			// An unknown name is played here as a new clipless state, and the call returns true;
			// Unity logs an error for a state it cannot find and returns false.
			AnimationState target = State(animation);
			foreach (AnimationState state in States())
			{
				if (state != target)
				{
					state.mEnabled = false;
					state.mTime = 0.0f;
				}
			}
			target.mEnabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in States())
			{
				state.mEnabled = false;
				state.mTime = 0.0f;
			}
		}

		List<AnimationState> States()
		{
			if (!mStatesBuilt)
			{
				mStatesBuilt = true;
				List<AnimationClip> clips = new List<AnimationClip>(mClips ?? new List<AnimationClip>());
				if (mClip != null && !clips.Contains(mClip))
				{
					clips.Insert(0, mClip);
				}
				foreach (AnimationClip clip in clips)
				{
					if (clip != null && FindState(clip.name) == null)
					{
						AnimationState state = new AnimationState();
						state.mName = clip.name;
						state.mClip = clip;
						mStates.Add(state);
					}
				}
			}
			return mStates;
		}

		AnimationState FindState(string state_name)
		{
			foreach (AnimationState state in mStates)
			{
				if (state.mName == state_name)
				{
					return state;
				}
			}
			return null;
		}

		AnimationState State(string state_name)
		{
			States();
			AnimationState state = FindState(state_name);
			if (state == null)
			{
				state = new AnimationState();
				state.mName = state_name;
				mStates.Add(state);
			}
			return state;
		}

		internal override void EngineUpdate()
		{
			foreach (AnimationState state in States())
			{
				if (!state.mEnabled)
				{
					continue;
				}
				state.mTime += Time.deltaTime;
				if (state.mTime < state.Length)
				{
					continue;
				}
				if (state.mClip != null && state.mClip.isLooping)
				{
					state.mTime %= state.Length;
				}
				else
				{
					state.mEnabled = false;
					state.mTime = 0.0f;
				}
			}
		}

		internal override void OnObjectActivated()
		{
			if (mPlayAutomatically && mClip != null)
			{
				Play();
			}
		}
	}
}

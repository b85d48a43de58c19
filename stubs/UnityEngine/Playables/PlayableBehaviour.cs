// Stand-in for the Unity engine: PlayableBehaviour and PlayableAsset.
using System;

namespace UnityEngine.Playables
{
	public abstract class PlayableBehaviour : ICloneable
	{
		public virtual void OnGraphStart(Playable playable)
		{
		}

		public virtual void OnGraphStop(Playable playable)
		{
		}

		public virtual void OnPlayableCreate(Playable playable)
		{
		}

		public virtual void OnPlayableDestroy(Playable playable)
		{
		}

		public virtual void OnBehaviourPlay(Playable playable, FrameData info)
		{
		}

		public virtual void OnBehaviourPause(Playable playable, FrameData info)
		{
		}

		public virtual void PrepareFrame(Playable playable, FrameData info)
		{
		}

		public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// A playable asset (a .playable file, {"type": "<class>", "fields": {...}}).
	public abstract class PlayableAsset : ScriptableObject
	{
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

		public virtual double duration
		{
			// Gives 0 unless overridden, unlike Unity, where the default duration of a
			// PlayableAsset is positive infinity.
			get { return 0.0; }
		}
	}
}

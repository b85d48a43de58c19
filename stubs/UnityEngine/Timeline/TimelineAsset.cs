// Stand-in for the Unity Timeline package: TimelineAsset, the clips a PlayableDirector plays.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	/// A .playable file: {"type": "UnityEngine.Timeline.TimelineAsset", "fields": {"mClips": [
	///   {"start": 0.0, "duration": 2.0, "asset": {"asset": "<a PlayableAsset of the bundle>"}} ]}}.
	/// Each clip's asset makes its playable (CreatePlayable) when the director starts; the
	/// timeline lasts until its last clip ends.
	public class TimelineAsset : PlayableAsset
	{
		[Serializable]
		internal sealed class Clip
		{
			public double start;
			public double duration = 1.0;
			public PlayableAsset asset;
		}

		[SerializeField] List<Clip> mClips = new List<Clip>();

		internal List<Clip> Clips
		{
			get { return mClips ?? new List<Clip>(); }
		}

		public override double duration
		{
			get
			{
				double end = 0.0;
				foreach (Clip clip in Clips)
				{
					end = Math.Max(end, clip.start + clip.duration);
				}
				return end;
			}
		}

		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			return Playable.Null;
		}
	}
}

// Stand-in for the Unity engine: PlayableDirector (plays its timeline: each clip's behaviour gets OnBehaviourPlay when the time enters the clip, ProcessFrame while in it, OnBehaviourPause when it leaves).
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
	/// Serialized state (prefab fields): mPlayableAsset (a TimelineAsset, or another
	/// PlayableAsset played as one clip of its duration), mPlayOnAwake (true), mWrapMode (None:
	/// the director stops at the end; Loop; Hold), mExposedReferences ([{"name": "...", "value":
	/// {"ref": "..."}}], what the assets' ExposedReferences resolve to). Time is game time.
	public class PlayableDirector : Behaviour, IExposedPropertyTable
	{
		[Serializable]
		internal sealed class ExposedReferenceEntry
		{
			public string name = "";
			public Object value;
		}

		sealed class ClipRun
		{
			internal double Start;
			internal double Duration;
			internal Playable Playable;
			internal bool Playing;
		}

		[SerializeField] PlayableAsset mPlayableAsset;
		[SerializeField] bool mPlayOnAwake = true;
		[SerializeField] DirectorWrapMode mWrapMode = DirectorWrapMode.None;
		[SerializeField] List<ExposedReferenceEntry> mExposedReferences = new List<ExposedReferenceEntry>();

		PlayState mState = PlayState.Paused;
		double mTime;
		List<ClipRun> mClips;

		public PlayState state
		{
			get { return mState; }
		}

		public double time
		{
			get { return mTime; }
			set { mTime = value; }
		}

		public double duration
		{
			get { return mPlayableAsset == null ? 0.0 : mPlayableAsset.duration; }
		}

		public Object GetReferenceValue(PropertyName id, out bool idValid)
		{
			foreach (ExposedReferenceEntry entry in mExposedReferences ?? new List<ExposedReferenceEntry>())
			{
				if (entry.name == id.Name)
				{
					idValid = true;
					return entry.value;
				}
			}
			idValid = false;
			return null;
		}

		public void Play()
		{
			if (!isActiveAndEnabled || mPlayableAsset == null)
			{
				return;
			}
			if (mClips == null)
			{
				BuildGraph();
			}
			mState = PlayState.Playing;
		}

		public void Stop()
		{
			if (mClips != null)
			{
				List<ClipRun> clips = mClips;
				mClips = null;
				foreach (ClipRun clip in clips)
				{
					if (clip.Playing)
					{
						clip.Playing = false;
						Call(() => clip.Playable.mNode.Behaviour.OnBehaviourPause(clip.Playable, Frame(0.0f)));
					}
				}
				foreach (ClipRun clip in clips)
				{
					Call(() => clip.Playable.mNode.Behaviour.OnGraphStop(clip.Playable));
					Call(() => clip.Playable.mNode.Behaviour.OnPlayableDestroy(clip.Playable));
				}
			}
			mState = PlayState.Paused;
			mTime = 0.0;
		}

		void BuildGraph()
		{
			PlayableGraph graph = new PlayableGraph();
			graph.mResolver = this;
			mClips = new List<ClipRun>();
			TimelineAsset timeline = mPlayableAsset as TimelineAsset;
			if (timeline != null)
			{
				foreach (TimelineAsset.Clip clip in timeline.Clips)
				{
					if (clip.asset != null)
					{
						AddClip(graph, clip.asset, clip.start, clip.duration);
					}
				}
			}
			else
			{
				AddClip(graph, mPlayableAsset, 0.0, mPlayableAsset.duration);
			}
			foreach (ClipRun clip in mClips)
			{
				Call(() => clip.Playable.mNode.Behaviour.OnPlayableCreate(clip.Playable));
			}
			foreach (ClipRun clip in mClips)
			{
				Call(() => clip.Playable.mNode.Behaviour.OnGraphStart(clip.Playable));
			}
		}

		void AddClip(PlayableGraph graph, PlayableAsset asset, double start, double clip_duration)
		{
			Playable playable = Playable.Null;
			try
			{
				playable = asset.CreatePlayable(graph, gameObject);
			}
			catch (Exception exception)
			{
				EngineLoop.Report(exception);
			}
			if (playable.mNode == null || playable.mNode.Behaviour == null)
			{
				return;
			}
			playable.mNode.Duration = clip_duration;
			ClipRun run = new ClipRun();
			run.Start = start;
			run.Duration = clip_duration;
			run.Playable = playable;
			mClips.Add(run);
		}

		internal override void EngineUpdate()
		{
			if (mState != PlayState.Playing || mClips == null)
			{
				return;
			}
			float delta_time = Time.deltaTime;
			mTime += delta_time;
			double end = duration;
			if (mTime >= end)
			{
				if (mWrapMode == DirectorWrapMode.Loop && end > 0.0)
				{
					mTime %= end;
				}
				else if (mWrapMode == DirectorWrapMode.Hold)
				{
					mTime = end;
				}
				else
				{
					Evaluate(end, delta_time);
					if (mTime >= duration)
					{
						Stop();
						return;
					}
				}
			}
			Evaluate(mTime, delta_time);
		}

		// Plays, pauses and processes each clip for the time; a callback may move the director's
		// time, which the next frame follows.
		void Evaluate(double at, float delta_time)
		{
			if (mClips == null)
			{
				return;
			}
			FrameData info = Frame(delta_time);
			foreach (ClipRun clip in mClips.ToArray())
			{
				bool inside = at >= clip.Start && at < clip.Start + clip.Duration;
				if (inside && !clip.Playing)
				{
					clip.Playing = true;
					Call(() => clip.Playable.mNode.Behaviour.OnBehaviourPlay(clip.Playable, info));
				}
				else if (!inside && clip.Playing)
				{
					clip.Playing = false;
					Call(() => clip.Playable.mNode.Behaviour.OnBehaviourPause(clip.Playable, info));
					continue;
				}
				if (inside)
				{
					Call(() => clip.Playable.mNode.Behaviour.PrepareFrame(clip.Playable, info));
					// In this stub playerData is always null, while in Unity a Timeline clip's
					// behaviour gets the object bound to its track.
					Call(() => clip.Playable.mNode.Behaviour.ProcessFrame(clip.Playable, info, null));
				}
			}
		}

		static FrameData Frame(float delta_time)
		{
			FrameData info = new FrameData();
			info.mDeltaTime = delta_time;
			return info;
		}

		static void Call(Action callback)
		{
			try
			{
				callback();
			}
			catch (Exception exception)
			{
				EngineLoop.Report(exception);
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
	}
}

// Stand-in for the Unity engine: UnityEngine.Playables handles (Playable, ScriptPlayable<T>, PlayableGraph, FrameData, PlayState, PlayableExtensions).
namespace UnityEngine.Playables
{
	public enum PlayState
	{
		Paused = 0,
		Playing = 1,
	}

	public enum DirectorWrapMode
	{
		Hold = 0,
		Loop = 1,
		None = 2,
	}

	// What the director knows of one playable of its graph.
	internal sealed class PlayableNode
	{
		internal PlayableBehaviour Behaviour;
		internal double Duration;
	}

	public struct Playable
	{
		internal PlayableNode mNode;

		public static Playable Null
		{
			get { return new Playable(); }
		}
	}

	public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
	{
		internal PlayableNode mNode;

		// Like Unity, the template is copied (member by member) into the playable's behaviour.
		public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
		{
			return Create(graph, template, 0);
		}

		public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount)
		{
			PlayableNode node = new PlayableNode();
			node.Behaviour = template != null ? (T)template.Clone() : new T();
			ScriptPlayable<T> playable = new ScriptPlayable<T>();
			playable.mNode = node;
			return playable;
		}

		public static implicit operator Playable(ScriptPlayable<T> playable)
		{
			Playable result = new Playable();
			result.mNode = playable.mNode;
			return result;
		}
	}

	public static class PlayableExtensions
	{
		public static double GetDuration(this Playable playable)
		{
			return playable.mNode == null ? 0.0 : playable.mNode.Duration;
		}
	}

	public struct PlayableGraph
	{
		internal IExposedPropertyTable mResolver;

		public IExposedPropertyTable GetResolver()
		{
			return mResolver;
		}
	}

	public struct FrameData
	{
		internal float mDeltaTime;

		public float deltaTime
		{
			get { return mDeltaTime; }
		}
	}
}

// Stand-in for the Unity engine: AnimationClip (a clip of a known length; no curves).
namespace UnityEngine
{
	/// Placeholder state (JSON of a .anim asset): mLength (seconds, 1 when not given), mLoop (false).
	public sealed class AnimationClip : Object
	{
		[SerializeField] float mLength = 1.0f;
		[SerializeField] bool mLoop;

		public AnimationClip()
		{
		}

		public float length
		{
			get { return mLength; }
		}

		public bool isLooping
		{
			get { return mLoop; }
		}
	}
}

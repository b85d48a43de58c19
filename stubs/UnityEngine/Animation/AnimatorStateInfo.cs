// Stand-in for the Unity engine: AnimatorStateInfo, a snapshot of an Animator layer's state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int mFullPathHash;
		internal int mShortNameHash;
		internal float mNormalizedTime;
		internal float mLength;
		internal bool mLoop;

		public int fullPathHash
		{
			get { return mFullPathHash; }
		}

		public int shortNameHash
		{
			get { return mShortNameHash; }
		}

		// Whole turns plus the fraction of the current one; past 1 once a non-looping state ended.
		public float normalizedTime
		{
			get { return mNormalizedTime; }
		}

		public bool loop
		{
			get { return mLoop; }
		}

		// The state's name, or its path from the layer ("Base Layer.Idle").
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == mFullPathHash || hash == mShortNameHash;
		}
	}
}

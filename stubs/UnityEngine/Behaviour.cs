// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				if (!mDestroyed)
				{
					OnEnabledChanged();
				}
			}
		}

		// Sets the flag without any message (copies and templates being built).
		internal void SetEnabledInternal(bool value)
		{
			mEnabled = value;
		}

		public bool isActiveAndEnabled
		{
			get { return mEnabled && !mDestroyed && mGameObject != null && mGameObject.activeInScene; }
		}

		internal virtual void OnEnabledChanged()
		{
		}
	}
}

// Stand-in for the Unity engine: ToggleGroup (turning one of its toggles on turns the others off).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// No serialized state of its own: toggles join it through their mGroup while they are enabled.
	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> mToggles = new List<Toggle>();

		internal void RegisterToggle(Toggle toggle)
		{
			if (!mToggles.Contains(toggle))
			{
				mToggles.Add(toggle);
			}
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			mToggles.Remove(toggle);
		}

		internal void NotifyToggleOn(Toggle toggle)
		{
			for (int i = 0; i < mToggles.Count; i++)
			{
				if (mToggles[i] != toggle)
				{
					mToggles[i].isOn = false;
				}
			}
		}
	}
}

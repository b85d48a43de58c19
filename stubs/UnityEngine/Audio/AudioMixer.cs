// Stand-in for the Unity engine: UnityEngine.Audio (the mixer asset types).
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		internal AudioMixer()
		{
		}
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup()
		{
		}
	}
}

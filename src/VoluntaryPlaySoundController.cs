using UnityEngine;

/// <summary>
/// Plays a sound effect when its owner asks, after a delay, with the volume falling off with the
/// listener's distance. A door uses it for its open and close sounds.
/// </summary>
public class VoluntaryPlaySoundController : AbstractDistanceDecaySoundController
{
	/// <summary>
	/// Id of the sound waiting to play, or -1.
	/// </summary>
	private int mSoundId = -1;

	/// <summary>
	/// Seconds left until the waiting sound plays.
	/// </summary>
	private float mDelayTime;

	/// <summary>
	/// A sound already waiting is replaced by the new one.
	/// </summary>
	public void PlaySound(int sound_id, float delay_time)
	{
		mSoundId = sound_id;
		mDelayTime = delay_time;
	}

	/// <summary>
	/// Drops the sound waiting to play, if any.
	/// </summary>
	public void Cancel()
	{
		mSoundId = -1;
		mDelayTime = 0.0f;
	}

	private void Update()
	{
		if (mSoundId == -1)
		{
			return;
		}

		mDelayTime -= Time.deltaTime;
		if (mDelayTime > 0.0f)
		{
			return;
		}

		int sound_id = mSoundId;
		mSoundId = -1;

		// With no listener near, GetVolume is 0 and nothing is heard.
		float volume = GetVolume();
		if (volume > 0.0f)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(sound_id, volume);
		}
	}
}

/*
 * Plays this object's sound effect through SoundManager, sets its volume from GetVolume every
 * frame, and stops it when the object is destroyed.
 */
using UnityEngine;

public class EnvironmentSoundController : AbstractDistanceDecaySoundController
{
    [SerializeField]
    private Define.Sound.SEEnum mSoundId = Define.Sound.SEEnum.None;

    private int mSoundKey = -1;

    public void Initialize(int sound_id)
    {
        mSoundKey = -1;

        // An id of zero or less deactivates the component instead of playing a sound.
        if (sound_id <= 0)
        {
            SystemUtility.Deactivate(this);
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(sound_id, GetVolume(), true, (key) =>
        {
            mSoundKey = key;
            // If this object was destroyed before the key arrived, stop the sound now.
            if (this == null)
            {
                Stop();
            }
        });
    }

    public void Stop()
    {
        if (mSoundKey != -1)
        {
			// The manager may already be gone during teardown. The key is cleared either way, so a
			// second Stop call does nothing.
			if (SingletonMonoBehaviour<SoundManager>.Instance != null)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Stop(mSoundKey, true);
			}
			mSoundKey = -1;
        }
    }

    private void Start()
    {
        if ((int)mSoundId > 0)
        {
            Initialize((int)mSoundId);
        }
    }

    private void Update()
    {
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolume(mSoundKey, GetVolume());
    }

    private void OnDestroy()
    {
		Stop();
    }
}

/*
 * Loads sound effect, background music and voice clips by id through the asset bundle manager and
 * keeps each loaded clip in a cache for its category, so later requests for the same id are
 * answered at once. Each Load method checks its cache first and calls the callback synchronously
 * on a hit. On a miss, a coroutine on this singleton fetches the asset and calls back later.
 * AddLoadRequest queues preload requests on a shared helper once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundFactory : SingletonMonoBehaviour<SoundFactory>, IDontDestroy
{

    private bool mIsLoadedInAdvance = false;

    private Dictionary<int, AudioClip> mSECache = new Dictionary<int, AudioClip>();
    private Dictionary<int, AudioClip> mBgmCache = new Dictionary<int, AudioClip>();
    private Dictionary<int, AudioClip> mVoiceCache = new Dictionary<int, AudioClip>();

    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        // Runs once per instance; later calls queue nothing.
        if (this.mIsLoadedInAdvance)
        {
            return;
        }

        load_helper.AddRequest(Define.Sound.GetSeResourcePath(1000000), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
        load_helper.AddRequest(Define.Sound.GetBgmResourcePath(1000000), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
        load_helper.AddRequest(Define.Sound.GetVoiceResourcePath(Define.Sound.TEST_VOICE_ID), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);

        this.mIsLoadedInAdvance = true;
    }

    public void LoadSE(int id, Action<AudioClip> loaded_callback)
    {
        var clip = SystemUtility.GetValue(this.mSECache, id);
        if (clip != null)
        {
            loaded_callback(clip);
            return;
        }

        this.Load(Define.Sound.GetSeResourcePath(id), id, this.mSECache, loaded_callback);
    }

    public void LoadBgm(int id, Action<AudioClip> loaded_callback)
    {
        var clip = SystemUtility.GetValue(this.mBgmCache, id);
        if (clip != null)
        {
            loaded_callback(clip);
            return;
        }

        this.Load(Define.Sound.GetBgmResourcePath(id), id, this.mBgmCache, loaded_callback);
    }

    public void LoadVoice(int id, Action<AudioClip> loaded_callback)
    {
        var clip = SystemUtility.GetValue(this.mVoiceCache, id);
        if (clip != null)
        {
            loaded_callback(clip);
            return;
        }

        this.Load(Define.Sound.GetVoiceResourcePath(id), id, this.mVoiceCache, loaded_callback);
    }

    private void Load(string path, int id, Dictionary<int, AudioClip> cache, Action<AudioClip> loaded_callback)
    {
        this.StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetAsync(path, Define.System.Extension.SOUND
			, Define.System.Language.JAPAN, 
			(obj) => {
				var clip = obj as AudioClip;
				// A failed or non-clip load is not cached, so a later call tries again. The key
				// check stops two overlapping loads of the same id from adding it twice, which
				// Dictionary.Add would reject.
				if (clip != null && !cache.ContainsKey(id))
				{
					cache.Add(id, clip);
				}
				// The callback runs even when the load failed, and then it receives null.
				loaded_callback(clip);
			}));
    }

    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }
}

/*
 * Plays sound effects, background music and voices through per-sound SoundController components,
 * tracking each one in one of three tables keyed by its controller Key. Play and cross-fade calls
 * create a controller under mRoot through CreateSoundController and run their follow-up steps in
 * its initialized callback; BGM calls first look for a controller with the same sound id and reuse
 * it. Volumes are the caller's own volume times a per-type master volume that Update copies from
 * the user options each frame and pushes to live controllers. Update also expires one-shot SE
 * timers and destroys finished voices, and scene changes fade out and destroy every sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンドマネージャー.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>, IDontDestroy
{
	[SerializeField]
	private Transform mRoot = null;

	[SerializeField]
	private AudioSource mOneShotAudioSource = null;

	/// <summary>
	/// Cached master volumes for BGM, SE and voice. They start at 0, so the first Update that reads
	/// a nonzero option value counts as a change and pushes it to every controller of that type.
	/// </summary>
	private float mBgmMasterVolume = 0.0f;
	private float mSEMasterVolume = 0.0f;
	private float mVoiceMasterVolume = 0.0f;

	/// <summary>
	/// Live controllers by type, each keyed by controller.Key rather than sound id. A controller
	/// sits in exactly the table matching its Type, which DestroySound relies on when removing it.
	/// </summary>
	private Dictionary<int, SoundController> mSEs = new Dictionary<int, SoundController>();
	private Dictionary<int, SoundController> mBgms = new Dictionary<int, SoundController>();
	private Dictionary<int, SoundController> mVoices = new Dictionary<int, SoundController>();

	/// <summary>
	/// Remaining seconds for each one-shot SE still sounding; its count is what caps concurrent
	/// one-shots.
	/// </summary>
	private List<float> mPlayingOneShotSEs = new List<float>();
	/// <summary>
	/// Reused scratch list so finished voices can be removed after, not during, enumeration of
	/// mVoices.
	/// </summary>
	private List<SoundController> mDestroyVoices = new List<SoundController>();

	///////////////////////////////////////////////////////////////
	// キー
	///////////////////////////////////////////////////////////////
	/// <summary>
	/// キー取得.
	/// </summary>
	public int[] GetSoundKeys()
	{
		// Concatenates SE, BGM, then voice keys. Example: 2 SEs, 1 BGM and 0 voices give a 3-long
		// array whose BGM key is at index 2.
		int[] keys = new int[this.mSEs.Count + this.mBgms.Count + this.mVoices.Count];
		Array.Copy(this.GetSEKeys(), keys, this.mSEs.Count);
		Array.Copy(this.GetBgmKeys(), 0, keys, this.mSEs.Count, this.mBgms.Count);
		Array.Copy(this.GetVoiceKeys(), 0, keys, this.mSEs.Count + this.mBgms.Count, this.mVoices.Count);
		return keys;
	}

	/// <summary>
	/// SEのキー取得.
	/// </summary>
	public int[] GetSEKeys()
	{
		return SystemUtility.KeyToArray(this.mSEs);
	}

	/// <summary>
	/// BGMのキー取得.
	/// </summary>
	public int[] GetBgmKeys()
	{
		return SystemUtility.KeyToArray(this.mBgms);
	}

	/// <summary>
	/// ボイスのキー取得.
	/// </summary>
	public int[] GetVoiceKeys()
	{
		return SystemUtility.KeyToArray(this.mVoices);
	}

	/// <summary>
	/// 再生中のキー取得.
	/// </summary>
	public int[] GetPlayingSoundKeys()
	{
		// Same SE, BGM, voice order as GetSoundKeys, but only controllers whose IsPlaying is true.
		int[] seKeys = this.GetPlayingSEKeys();
		int[] bgmKeys = this.GetPlayingBgmKeys();
		int[] voiceKeys = this.GetPlayingVoiceKeys();

		int[] keys = new int[seKeys.Length + bgmKeys.Length + voiceKeys.Length];
		Array.Copy(seKeys, keys, seKeys.Length);
		Array.Copy(bgmKeys, 0, keys, seKeys.Length, bgmKeys.Length);
		Array.Copy(voiceKeys, 0, keys, seKeys.Length + bgmKeys.Length, voiceKeys.Length);
		return keys;
	}

	/// <summary>
	/// 再生中のSEキー取得.
	/// </summary>
	public int[] GetPlayingSEKeys()
	{
		return this.GetPlayingSoundKeys(this.mSEs);
	}

	/// <summary>
	/// 再生中のBGMキー取得.
	/// </summary>
	public int[] GetPlayingBgmKeys()
	{
		return this.GetPlayingSoundKeys(this.mBgms);
	}

	/// <summary>
	/// 再生中のボイスキー取得.
	/// </summary>
	public int[] GetPlayingVoiceKeys()
	{
		return this.GetPlayingSoundKeys(this.mVoices);
	}

	/// <summary>
	/// 再生中のBGMのIDを取得.
	/// </summary>
	public int[] GetPlayingBgmIds()
	{
		// Returns sound ids, not keys, and skips BGMs that are fading out, so a track being
		// replaced by a cross-fade is not reported.
		List<int> ids = new List<int>();
		SoundController[] controllers = SystemUtility.ValueToArray(this.mBgms);
		for (int i = 0; i < controllers.Length; i++) 
		{
			if (controllers[i].IsPlaying() && !controllers[i].IsFadeOutState())
			{
				ids.Add(controllers[i].Id);
			}
		}
		return ids.ToArray();
	}

	///////////////////////////////////////////////////////////////
	// 再生
	///////////////////////////////////////////////////////////////
	/// <summary>
	/// ワンショットで再生.
	/// </summary>
	public void PlayOneShotSE(int id)
	{
		this.PlayOneShotSE(id, 1.0f);
	}

	/// <summary>
	/// ワンショットで再生.
	/// </summary>
	public void PlayOneShotSE(int id, float volume)
	{
		SoundFactory.Instance.LoadSE(id, (clip) => 
		{
			// Runs when the clip load completes; a missing audio source or clip drops the request
			// silently.
			if (this.mOneShotAudioSource == null || clip == null) { return; }
			// Requests past the limit are dropped, not queued. The stored clip length is counted
			// down in UpdatePlayingOneShotSEs to free the slot again.
			if (this.mPlayingOneShotSEs.Count >= Define.Sound.ONE_SHOT_SE_LIMIT) { return; }

			//SEのみ管理
			this.mPlayingOneShotSEs.Add(clip.length);

			// Played through the one shared source, so one-shots get no controller or key and
			// cannot be stopped, faded or re-volumed individually.
			this.mOneShotAudioSource.PlayOneShot(clip, this.CalculateVolume(volume, Define.Sound.TypeEnum.SE));
		});
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	public void PlaySE(int id, Action<int> played_callback = null)
	{
		// SE overloads without is_loop pass true, so a plain PlaySE loops until stopped or
		// destroyed.
		this.PlaySE(id, 1.0f, true, played_callback);
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	public void PlaySE(int id, float volume, Action<int> played_callback = null)
	{
		this.PlaySE(id, volume, true, played_callback);
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	public void PlaySE(int id, float volume, bool is_loop, Action<int> played_callback = null)
	{
		// Play and the caller's callback run inside the initialized callback given to the
		// controller, so the callback receives the new controller's Key.
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.SE, (controller) =>
		{
			controller.Play();
			if (played_callback != null) { played_callback(controller.Key); }
		});
	}

	/// <summary>
	/// SE再生（クロスフェード）.
	/// </summary>
	public void CrossFadeSE(int id, int key, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeSE(id, 1.0f, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// SE再生（クロスフェード）.
	/// </summary>
	public void CrossFadeSE(int id, float volume, int key, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeSE(id, volume, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// SE再生（クロスフェード）.
	/// </summary>
	public void CrossFadeSE(int id, float volume, bool is_loop, int key, float fade_time, Action<int> played_callback = null)
	{
		// Starts the new SE, then fades out the sound under key (destroying it when the fade ends,
		// as FadeOut defaults to) and fades the new one in over the same time.
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.SE, (controller) =>
		{
			controller.Play();
			this.FadeOut(key, fade_time);
			this.FadeIn(controller.Key, fade_time);
			if (played_callback != null) { played_callback(controller.Key); }
		});
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBgm(int id, Action<int> played_callback = null)
	{
		this.PlayBgm(id, 1.0f, true, played_callback);
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBgm(int id, float volume, Action<int> played_callback = null)
	{
		this.PlayBgm(id, volume, true, played_callback);
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBgm(int id, float volume, bool is_loop, Action<int> played_callback = null)
	{
		//再生中は状態切り替え
		SoundController controller = this.GetSoundController(id, this.mBgms);
		// Matching is by sound id, so a second PlayBgm of the same track reuses the existing
		// controller instead of stacking a duplicate.
		if (controller != null)
		{
			if (controller.IsFadeOutState()) 
			{
				// The ended-fade callback is cleared first so the destroy step attached by FadeOut
				// no longer runs, then the fade is ended so the track stays alive.
				controller.ClearEndedFadingCallback();
				controller.EndFading();
			}
			// Both the mastered volume and the raw volume are passed; the raw one is kept so later
			// master volume changes can recompute.
			controller.SetVolume(this.CalculateVolume(volume, controller.Type), volume);
			controller.SetLoop(is_loop);
			if (!controller.IsPlaying()) { controller.Play(); }
			if (played_callback != null) { played_callback(controller.Key); }
			return;
		}

		// No controller with this id exists, so a new BGM controller is created and started.
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Bgm, (bgm_controller) =>
		{
			bgm_controller.Play();
			if (played_callback != null) { played_callback(bgm_controller.Key); }
		});
	}

	/// <summary>
	/// BGM再生（クロスフェード）.
	/// </summary>
	public void CrossFadeBgm(int id, int key, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeBgm(id, 1.0f, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// BGM再生（クロスフェード）.
	/// </summary>
	public void CrossFadeBgm(int id, float volume, int key, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeBgm(id, volume, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// BGM再生（クロスフェード）.
	/// </summary>
	public void CrossFadeBgm(int id, float volume, bool is_loop, int key, float fade_time, Action<int> played_callback = null)
	{
		//再生中は状態切り替え
		SoundController controller = this.GetSoundController(id, this.mBgms);
		//id一致 && クロスフェード
		if (controller != null)
		{
			// Rescuing a track that is fading out: its pending destroy is dropped and it fades
			// back up from its current level rather than from silence.
			if (controller.IsFadeOutState()) 
			{
				controller.ClearEndedFadingCallback();
				controller.EndFading();
				this.FadeInNowVolume(controller.Key, fade_time);
			}
			controller.SetVolume(this.CalculateVolume(volume, controller.Type), volume);
			controller.SetLoop(is_loop);

			// When key refers to this same controller, it is not faded out, which would otherwise
			// destroy the track just chosen.
			if (key != controller.Key) { this.FadeOut(key, fade_time); }
			// Only a stopped controller is restarted and faded in; one already playing keeps its
			// position.
			if (!controller.IsPlaying()) { controller.Play(); this.FadeIn(controller.Key, fade_time); }
			if (played_callback != null) { played_callback(controller.Key); }
			return;
		}

		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Bgm, (bgm_controller) =>
		{
			bgm_controller.Play();
			this.FadeOut(key, fade_time);
			this.FadeIn(bgm_controller.Key, fade_time);
			if (played_callback != null) { played_callback(bgm_controller.Key); }
		});
	}

	/// <summary>
	/// BGM再生（クロスフェード、クロスフェード中の処理上書き）.
	/// </summary>
	public void CrossFadeBgmOverwrite(int id, float volume, bool is_loop, int key, float fade_time, Action<int> played_callback = null, bool is_start_top = true)
	{
		//再生中は状態切り替え
		SoundController controller = this.GetSoundController(id, this.mBgms);
		//id一致 && クロスフェード
		if (controller != null)
		{
			// Unlike CrossFadeBgm, volume and loop are set before the fade-out state is examined,
			// and the running fade is not ended but replaced.
			controller.SetVolume(this.CalculateVolume(volume, controller.Type), volume);
			controller.SetLoop(is_loop);

			if (key != controller.Key) { this.FadeOut(key, fade_time); }
			// With is_start_top true a fading-out track is restarted with Play and faded in; with
			// false it fades up from its current volume instead. A track that is not fading out
			// always takes the Play and FadeIn path.
			if (controller.IsFadeOutState()) 
			{
				controller.ClearEndedFadingCallback();
				if (is_start_top)
				{
					controller.Play();
					this.FadeIn(controller.Key, fade_time);
				}
				else
				{
					this.FadeInNowVolume(controller.Key, fade_time);
				}
			}
			else
			{
				controller.Play();
				this.FadeIn(controller.Key, fade_time);
			}
			if (played_callback != null) { played_callback(controller.Key); }
			return;
		}

		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Bgm, (bgm_controller) =>
		{
			bgm_controller.Play();
			this.FadeOut(key, fade_time);
			this.FadeIn(bgm_controller.Key, fade_time);
			if (played_callback != null) { played_callback(bgm_controller.Key); }
		});
	}

	/// <summary>
	/// BGM再生（クロスフェード、前後のBGM引き継ぎ）.
	/// </summary>
	public void CrossFadeBgm(int id, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeBgm(id, 1.0f, true, fade_time, played_callback);
	}

	/// <summary>
	/// BGM再生（クロスフェード、前後のBGM引き継ぎ）.
	/// </summary>
	public void CrossFadeBgm(int id, float volume, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeBgm(id, volume, true, fade_time, played_callback);
	}

	/// <summary>
	/// BGM再生（クロスフェード、前後のBGM引き継ぎ）.
	/// </summary>
	public void CrossFadeBgm(int id, float volume, bool is_loop, float fade_time, Action<int> played_callback = null)
	{
		//再生中は状態切り替え
		SoundController controller = this.GetSoundController(id, this.mBgms);
		//id一致 && クロスフェード
		if (controller != null)
		{
			// Same rescue of a fading-out track as the key-based overload, before the other BGMs
			// are dealt with.
			if (controller.IsFadeOutState()) 
			{
				controller.ClearEndedFadingCallback();
				controller.EndFading();
				this.FadeInNowVolume(controller.Key, fade_time);
			}
			controller.SetVolume(this.CalculateVolume(volume, controller.Type), volume);
			controller.SetLoop(is_loop);

			//他のBGM切り替え
			int[] ids = this.GetBgmKeys();
			// Every other BGM in the table is faded out and destroyed, so after the fade only this
			// id remains. Example: BGMs under keys 3 and 7 with this at 7 fade out only key 3.
			for (int i = 0; i < ids.Length; i++) 
			{
				if (ids[i] != controller.Key) { this.FadeOut(ids[i], fade_time); }
			}
			//自身をPlayState
			if (!controller.IsPlaying()) { controller.Play(); this.FadeIn(controller.Key, fade_time); }
			if (played_callback != null) { played_callback(controller.Key); }
			return;
		}

		// The new controller is already in mBgms when this callback runs, so GetBgmKeys includes
		// it and the key comparison keeps it from fading itself out.
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Bgm, (bgm_controller) =>
		{
			bgm_controller.Play();
			//他のBGM切り替え
			int[] ids = this.GetBgmKeys();
			for (int i = 0; i < ids.Length; i++) 
			{
				if (ids[i] != bgm_controller.Key) { this.FadeOut(ids[i], fade_time); }
			}
			//自身をPlayState
			this.FadeIn(bgm_controller.Key, fade_time);
			if (played_callback != null) { played_callback(bgm_controller.Key); }
		});
	}

	/// <summary>
	/// ボイス再生.
	/// </summary>
	public void PlayVoice(int id, Action<int> played_callback = null)
	{
		// Voice overloads without is_loop pass false, so voices play once and are then removed by
		// UpdatePlayingVoices.
		this.PlayVoice(id, 1.0f, false, played_callback);
	}

	/// <summary>
	/// ボイス再生.
	/// </summary>
	public void PlayVoice(int id, float volume, Action<int> played_callback = null)
	{
		this.PlayVoice(id, volume, false, played_callback);
	}

	/// <summary>
	/// ボイス再生.
	/// </summary>
	public void PlayVoice(int id, float volume, bool is_loop, Action<int> played_callback = null)
	{
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Voice, (controller) =>
		{
			controller.Play();
			if (played_callback != null) { played_callback(controller.Key); }
		});
	}

	/// <summary>
	/// ボイス再生（クロスフェード）.
	/// </summary>
	public void CrossFadeVoice(int id, int key, float fade_time, Action<int> played_callback = null)
	{
		// These shorter cross-fade voice overloads pass is_loop true, unlike the plain PlayVoice
		// overloads.
		this.CrossFadeVoice(id, 1.0f, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// ボイス再生（クロスフェード）.
	/// </summary>
	public void CrossFadeVoice(int id, float volume, int key, float fade_time, Action<int> played_callback = null)
	{
		this.CrossFadeVoice(id, volume, true, key, fade_time, played_callback);
	}

	/// <summary>
	/// ボイス再生（クロスフェード）.
	/// </summary>
	public void CrossFadeVoice(int id, float volume, bool is_loop, int key, float fade_time, Action<int> played_callback = null)
	{
		// Created with the voice type, so it is stored in the voice table and uses the voice
		// master volume, and the voice cleanup in Update removes it once completed.
		this.CreateSoundController(id, volume, is_loop, Define.Sound.TypeEnum.Voice, (controller) =>
		{
			controller.Play();
			this.FadeOut(key, fade_time);
			this.FadeIn(controller.Key, fade_time);
			if (played_callback != null) { played_callback(controller.Key); }
		});
	}

	/// <summary>
	/// 再生（停止中）.
	/// </summary>
	public void RePlay(int key)
	{
		// Looks the key up across all three tables; an unknown key is ignored.
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.Play();
		}
	}

	/// <summary>
	/// 停止.
	/// </summary>
	public void Stop(int key, bool should_destroy)
	{
		SoundController controller = this.GetSoundController(key);
		if (controller == null) { return; }

		// Stopped controllers stay in their table unless should_destroy is true, so they can be
		// resumed with RePlay.
		controller.Stop();
		if (should_destroy)
		{
			this.DestroySound(key, controller);
		}
	}

	/// <summary>
	/// 一時停止.
	/// </summary>
	public void Pause(int key)
	{
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.Pause();
		}
	}

	/// <summary>
	/// 一時停止解除.
	/// </summary>
	public void UnPause(int key)
	{
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.UnPause();
		}
	}

	///////////////////////////////////////////////////////////////
	// 音量調整
	///////////////////////////////////////////////////////////////
	/// <summary>
	/// 音量設定.
	/// </summary>
	public void SetVolume(int key, float volume)
	{
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.SetVolume(this.CalculateVolume(volume, controller.Type), volume);
		}
	}

	/// <summary>
	/// 音量をフェードアウト.
	/// </summary>
	public void FadeOut(int key, float fade_time, Action ended_callback = null)
	{
		this.FadeOut(key, fade_time, true, ended_callback);
	}

	/// <summary>
	/// 音量をフェードアウト.
	/// </summary>
	public void FadeOut(int key, float fade_time, bool should_destroy, Action ended_callback = null)
	{
		SoundController controller = this.GetSoundController(key);
		// The destroy step is appended to the caller's callback, so the caller's code runs first
		// and the sound is then removed from its table and its GameObject destroyed.
		if (should_destroy) { ended_callback += () => { this.DestroySound(key, controller); }; }
		if (controller != null)
		{
			// An unknown key does nothing; the appended destroy is never invoked, and DestroySound
			// also returns early on a null controller.
			controller.FadeOut(fade_time, ended_callback);
		}
	}

	/// <summary>
	/// 音量をフェードイン.
	/// </summary>
	public void FadeIn(int key, float fade_time, Action ended_callback = null)
	{
		// Fades toward the controller's set volume; unknown keys are ignored.
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.FadeIn(fade_time, ended_callback);
		}
	}

	/// <summary>
	/// 音量をフェードイン（現在の音量から）.
	/// </summary>
	public void FadeInNowVolume(int key, float fade_time, Action ended_callback = null)
	{
		// Starts the fade from whatever level the controller is currently at, which keeps a track
		// that was partly faded out from jumping back to silence.
		SoundController controller = this.GetSoundController(key);
		if (controller != null)
		{
			controller.FadeInNowVolume(fade_time, ended_callback);
		}
	}

	///////////////////////////////////////////////////////////////
	// 破棄
	///////////////////////////////////////////////////////////////
	/// <summary>
	/// サウンド破棄.
	/// </summary>
	public void DestroySounds()
	{
		// Immediate teardown: every controller's GameObject is destroyed without fading and all
		// three tables are emptied. Nulling the array slot only clears the local copy.
		SoundController[] controllers = this.GetSoundControllers();
		for (int i = 0; i < controllers.Length; i++) 
		{
			UnityEngine.Object.Destroy(controllers[i].gameObject);
			controllers[i] = null;
		}

		this.mSEs.Clear();
		this.mBgms.Clear();
		this.mVoices.Clear();
	}

	/// <summary>
	/// サウンドをフェードアウトさせた後に削除.
	/// </summary>
	public void DestroySoundsAfterFadeOut(float fade_time)
	{
		// Works on a snapshot because the tables are cleared below, before any fade has finished.
		SoundController[] controllers = this.GetSoundControllers();
		for (int i = 0; i < controllers.Length; i++) 
		{
			var controller = controllers[i];
			// Controllers already fading out keep their existing ended callback and are not given
			// a second fade.
			if (controller.IsFadeOutState()) { continue; }
			// The controller variable is declared inside the loop, so each closure captures its
			// own controller rather than the last one.
			controller.FadeOut(fade_time, () => 
			{
				UnityEngine.Object.Destroy(controller.gameObject);
				controller = null;
			});
		}

		// Tables are emptied at once, so fading sounds can no longer be found by key or affected
		// by master volume changes while they fade.
		this.mSEs.Clear();
		this.mBgms.Clear();
		this.mVoices.Clear();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Master volumes are refreshed first so the rest of the frame's work sees current volumes.
		this.UpdateMasterVolume();
		this.UpdatePlayingOneShotSEs();
		this.UpdatePlayingVoices();
	}

	/// <summary>
	/// SoundController作成.
	/// </summary>
	private void CreateSoundController(int id, float volume, bool is_loop, Define.Sound.TypeEnum type, Action<SoundController> initialized_callback)
	{
		//NOTE:オブジェクト生成
		GameObject soundObj = new GameObject();
		// Passing false keeps the new object's local transform relative to mRoot.
		soundObj.transform.SetParent(this.mRoot, false);

		SoundController controller = soundObj.AddComponent<SoundController>();
		//NOTE:初期化
		controller.Initialize(id, this.CalculateVolume(volume, type), volume, is_loop, type, initialized_callback);
		// Registered after Initialize using the Key the controller then reports; Dictionary.Add
		// throws if that key is already present. An unrecognised type leaves the controller in no
		// table. Creating a BGM also records the id on the user as played.
		switch (type) 
		{
		case Define.Sound.TypeEnum.Bgm:  this.mBgms.Add(controller.Key, controller); UserManager.Instance.User.AddPlayedBgm(id); break;
		case Define.Sound.TypeEnum.SE:   this.mSEs.Add(controller.Key, controller); break;
		case Define.Sound.TypeEnum.Voice:   this.mVoices.Add(controller.Key, controller); break;
		default: break;
		}
	}

	/// <summary>
	/// マスターボリューム計算.
	/// </summary>
	private float CalculateVolume(float volume, Define.Sound.TypeEnum type)
	{
		// Own volume times master volume, clamped to 0..1. Example: master 0.5 and volume 0.8 give
		// 0.4; master 1 and volume 1.5 give 1.
		switch (type)
		{
		case Define.Sound.TypeEnum.Bgm:  return Mathf.Clamp01(this.mBgmMasterVolume * volume);
		case Define.Sound.TypeEnum.SE:   return Mathf.Clamp01(this.mSEMasterVolume * volume);
		case Define.Sound.TypeEnum.Voice:   return Mathf.Clamp01(this.mVoiceMasterVolume * volume);
		default: break;
		}
		// Any type outside the three handled ones yields -1.
		return -1.0f;
	}

	/// <summary>
	/// サウンドの破棄.
	/// </summary>
	private void DestroySound(int key, SoundController controller)
	{
		// The controller is removed only from the table matching its Type; a type outside those
		// three returns without destroying anything.
		if (controller == null) { return; }

		switch (controller.Type)
		{
		case Define.Sound.TypeEnum.Bgm:
			this.mBgms.Remove(key);
			break;
		case Define.Sound.TypeEnum.SE:
			this.mSEs.Remove(key);
			break;
		case Define.Sound.TypeEnum.Voice:
			this.mVoices.Remove(key);
			break;
		default:
			return;
		}

		// Destroy removes the GameObject at the end of the frame; nulling the parameter has no
		// effect on the caller.
		UnityEngine.Object.Destroy(controller.gameObject);
		controller = null;
	}

	/// <summary>
	/// マスターボリューム更新.
	/// </summary>
	private void UpdateMasterVolume()
	{
		// Option index 0 holds the BGM volume, 1 the SE volume and 2 the voice volume.
		// Approximately keeps float noise from re-pushing volumes every frame.
		if (!Mathf.Approximately(this.mBgmMasterVolume, UserManager.Instance.Option.ArrayVolume[0]))
		{
			this.mBgmMasterVolume = UserManager.Instance.Option.ArrayVolume[0];
			this.UpdateMasterVolumeCallback(Define.Sound.TypeEnum.Bgm);
		}
		if (!Mathf.Approximately(this.mSEMasterVolume, UserManager.Instance.Option.ArrayVolume[1]))
		{
			this.mSEMasterVolume = UserManager.Instance.Option.ArrayVolume[1];
			this.UpdateMasterVolumeCallback(Define.Sound.TypeEnum.SE);
		}
		if (!Mathf.Approximately(this.mVoiceMasterVolume, UserManager.Instance.Option.ArrayVolume[2]))
		{
			this.mVoiceMasterVolume = UserManager.Instance.Option.ArrayVolume[2];
			this.UpdateMasterVolumeCallback(Define.Sound.TypeEnum.Voice);
		}
	}
	
	/// <summary>
	/// マスターボリューム変更時の処理.
	/// </summary>
	private void UpdateMasterVolumeCallback(Define.Sound.TypeEnum type)
	{
		// Only the table of the changed type is recomputed, using each controller's stored
		// OwnVolume so the caller's volume survives master changes.
		SoundController[] controllers = null;
		switch (type)
		{
		case Define.Sound.TypeEnum.Bgm:  controllers = SystemUtility.ValueToArray(this.mBgms); break;
		case Define.Sound.TypeEnum.SE:   controllers = SystemUtility.ValueToArray(this.mSEs); break;
		case Define.Sound.TypeEnum.Voice:   controllers = SystemUtility.ValueToArray(this.mVoices); break;
		default: return;
		}
		if (controllers == null) { return; }
		
		for (int i = 0; i < controllers.Length; i++) 
		{
			controllers[i].SetVolume(this.CalculateVolume(controllers[i].OwnVolume, type), controllers[i].OwnVolume);
		}
	}

	/// <summary>
	/// 再生中のもの取得.
	/// </summary>
	private int[] GetPlayingSoundKeys(Dictionary<int, SoundController> table)
	{
		// Checks only IsPlaying, so unlike GetPlayingBgmIds it includes sounds that are fading
		// out.
		List<int> keys = new List<int>();
		SoundController[] controllers = SystemUtility.ValueToArray(table);
		for (int i = 0; i < controllers.Length; i++) 
		{
			if (controllers[i].IsPlaying())
			{
				keys.Add(controllers[i].Key);
			}
		}
		return keys.ToArray();
	}

	/// <summary>
	/// SoundController取得.
	/// </summary>
	private SoundController GetSoundController(int id, Dictionary<int, SoundController> table)
	{
		// Linear search by sound id that returns the first match; when several controllers share
		// an id, which one is found follows the table's value order.
		SoundController[] controllers = SystemUtility.ValueToArray(table);
		for (int i = 0; i < controllers.Length; i++) 
		{
			if (controllers[i].Id == id) { return controllers[i]; }
		}
		return null;
	}

	/// <summary>
	/// SoundController取得.
	/// </summary>
	private SoundController GetSoundController(int key)
	{
		// Searched in SE, BGM, voice order, so if the same key were in more than one table the SE
		// entry would win.
		SoundController controller = SystemUtility.GetValue(this.mSEs, key, null);
		if (controller == null) { controller = SystemUtility.GetValue(this.mBgms, key, null); }
		if (controller == null) { controller = SystemUtility.GetValue(this.mVoices, key, null); }
		return controller;
	}

	/// <summary>
	/// 全てのSoundController取得.
	/// </summary>
	private SoundController[] GetSoundControllers()
	{
		// Same SE, BGM, voice layout as GetSoundKeys, sized from the current table counts.
		SoundController[] controllers = new SoundController[this.mSEs.Count + this.mBgms.Count + this.mVoices.Count];
		Array.Copy(SystemUtility.ValueToArray(this.mSEs), controllers, this.mSEs.Count);
		Array.Copy(SystemUtility.ValueToArray(this.mBgms), 0, controllers, this.mSEs.Count, this.mBgms.Count);
		Array.Copy(SystemUtility.ValueToArray(this.mVoices), 0, controllers, this.mSEs.Count + this.mBgms.Count, this.mVoices.Count);
		return controllers;
	}

	/// <summary>
	/// ワンショット再生中であるSEの時間更新.
	/// </summary>
	private void UpdatePlayingOneShotSEs()
	{
		// Each entry counts down by the frame's delta time. Example: a 1.2 s clip at 60 frames per
		// second frees its slot after about 72 frames.
		bool isUpdate = false;
		for (int i = 0; i < this.mPlayingOneShotSEs.Count; i++) 
		{
			this.mPlayingOneShotSEs[i] -= Time.deltaTime;
			if (this.mPlayingOneShotSEs[i] <= 0.0f) 
			{
				isUpdate = true;
			}
		}
		if (isUpdate) 
		{
			// The removal pass runs only on frames where at least one timer reached zero.
			this.mPlayingOneShotSEs.RemoveAll((time) => { return time <= 0.0f; });
		}
	}

	/// <summary>
	/// 再生中であるボイスの削除処理.
	/// </summary>
	private void UpdatePlayingVoices()
	{
		// Voices are only collected here; removing them from mVoices inside this foreach would
		// invalidate the enumerator and throw.
		foreach (var controller in this.mVoices.Values) 
		{
			if (controller.IsCompleted())
			{
				this.mDestroyVoices.Add(controller);
			}
		}

		if (this.mDestroyVoices.Count == 0) { return; }

		// DestroySound removes each from mVoices and destroys its GameObject; the scratch list is
		// then cleared for the next frame.
		foreach (var controller in this.mDestroyVoices) 
		{
			this.DestroySound(controller.Key, controller);
		}

		this.mDestroyVoices.Clear();
	}

	/// <summary>
	/// シーンの出現前の処理.
	/// </summary>
	public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
		// Every scene change fades all managed sounds out over 0.5 seconds and then destroys them;
		// one-shot SEs are not affected.
		this.DestroySoundsAfterFadeOut(0.5f);
	}
	
	/// <summary>
	/// シーンの破棄前の処理.
	/// </summary>
	public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
	}
}

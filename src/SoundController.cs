/*
 * Wraps one AudioSource for a BGM, SE or voice clip. Initialize adds the AudioSource and asks
 * SoundFactory to load the clip for the given type and id. LoadedCallback then assigns the clip,
 * renames the object and reports back through the initialized callback. Playback calls do nothing
 * until loading has produced a clip on an active, enabled source. Fades set a start and target
 * volume on a FadeCalculator, Update applies its value each frame, and EndFading returns to the
 * idle state and runs the stored callback.
 */
using System;
using UnityEngine;

public class SoundController : MonoBehaviour {
	// UID
	private int mId = 0;

	// 自分のキー
	private int mKey = 0;

	// 個別の音量
	private float mOwnVolume = 0;

	// 音の種類
	private Define.Sound.TypeEnum mType;

	// 初期音量
	private float mVolume = 0.0f;

	// 再生され始めたかどうか
	private bool mIsStarted = false;

	// 再生する本体
	private AudioSource mAudioSource;

	// 初期化完了時に呼ぶコールバック
	private Action<SoundController> mInitializedCallback = null;

	// 音量の変化が終了したら呼ぶコールバック
	private Action mEndedFadingCallback = null;

	// フェードの状態
	private enum FadeState {
		None,			// 何もなし
		FadeOut,		// フェードアウト中
		FadeIn,			// フェードイン中
	}
	// フェードの状態
	private FadeState mFadeState = FadeState.None;

	// フェード計算クラス
	private FadeCalculator mFadeCalculator = new FadeCalculator();

	public int Id {
		get { return mId; }
	}

	public int Key {
		get { return mKey; }
	}

	public float OwnVolume {
		get { return mOwnVolume; }
	}

	public Define.Sound.TypeEnum Type {
		get { return mType; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(int id, float volume, float own_volume, bool is_loop, Define.Sound.TypeEnum type, Action<SoundController> initialized_callback) {
		mId = id;
		// GetInstanceID gives a value unique to this component among loaded objects, so Key
		// differs between controllers playing the same sound id.
		mKey = GetInstanceID();
		mVolume = volume;
		mOwnVolume = own_volume;
		mType = type;
		mInitializedCallback = initialized_callback;

		mAudioSource = gameObject.AddComponent<AudioSource>();
		mAudioSource.volume = volume;
		mAudioSource.loop = is_loop;
		mAudioSource.playOnAwake = false;
		mIsStarted = false;

		// A type outside these three starts no load, so LoadedCallback and the initialized
		// callback never run.
		switch (type) {
			case Define.Sound.TypeEnum.Bgm:
				SingletonMonoBehaviour<SoundFactory>.Instance.LoadBgm(id, LoadedCallback);
				break;
			case Define.Sound.TypeEnum.SE:
				SingletonMonoBehaviour<SoundFactory>.Instance.LoadSE(id, LoadedCallback);
				break;
			case Define.Sound.TypeEnum.Voice:
				SingletonMonoBehaviour<SoundFactory>.Instance.LoadVoice(id, LoadedCallback);
				break;
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play() {
		if (IsSucceededLoading()) {
			mAudioSource.Play();
			mIsStarted = true;
		}
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop() {
		if (IsSucceededLoading()) {
			mAudioSource.Stop();
		}
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Pause() {
		if (IsSucceededLoading()) {
			mAudioSource.Pause();
		}
	}

	/// <summary>
	/// 再開
	/// </summary>
	public void UnPause() {
		if (IsSucceededLoading()) {
			mAudioSource.UnPause();
		}
	}

	/// <summary>
	/// 再生中であることを返す
	/// </summary>
	public bool IsPlaying() {
		return IsSucceededLoading() ? mAudioSource.isPlaying : false;
	}

	/// <summary>
	/// 再生完了しているか
	/// </summary>
	public bool IsCompleted() {
		// Requiring mIsStarted and a time of zero separates a finished clip from one never played
		// or merely paused, since a paused source keeps its position.
		return IsSucceededLoading() && mIsStarted && !mAudioSource.isPlaying && mAudioSource.time == 0.0f;
	}

	/// <summary>
	/// フェードアウト中かどうか
	/// このクラスからフェード指示を出しているもののみ戻る。
	/// </summary>
	public bool IsFadeOutState() {
		return mFadeState == FadeState.FadeOut;
	}

	/// <summary>
	/// 音量を設定する
	/// </summary>
	public void SetVolume(float volume, float own_volume) {
		if (mAudioSource == null) {
			return;
		}

		mVolume = volume;
		mOwnVolume = own_volume;

		// フェード中はフェードのみのを書き換えてフェード終了時に反映する
		switch (mFadeState) {
			case FadeState.None: {
					mAudioSource.volume = volume;
				}
				break;

			// During a fade-out the new volume is only stored in mVolume, and the fade still heads
			// to zero.
			case FadeState.FadeOut: {
				}
				break;

			case FadeState.FadeIn: {
					// During a fade-in the calculator's target moves to the new volume.
					mFadeCalculator.SetTargetValue(volume);
				}
				break;
		}
	}

	/// <summary>
	/// ループ再生するかどうか
	/// </summary>
	public bool IsLoop() {
		return mAudioSource.loop;
	}

	/// <summary>
	/// ループ再生を設定する
	/// </summary>
	public void SetLoop(bool is_loop) {
		if (mAudioSource == null) {
			return;
		}

		mAudioSource.loop = is_loop;
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="fade_time">The fade time.</param>
	/// <param name="ended_callback">Ended callback.</param>
	public void FadeOut(float fade_time, Action ended_callback) {
		BeginFading(FadeState.FadeOut, mAudioSource.volume, 0.0f, fade_time, ended_callback);
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="fade_time">The fade time.</param>
	/// <param name="ended_callback">Ended callback.</param>
	public void FadeIn(float fade_time, Action ended_callback) {
		BeginFading(FadeState.FadeIn, 0, mVolume, fade_time, ended_callback);
	}

	/// <summary>
	/// 現在の音量からフェードイン
	/// </summary>
	/// <param name="fade_time">The fade time.</param>
	/// <param name="ended_callback">Ended callback.</param>
	public void FadeInNowVolume(float fade_time, Action ended_callback) {
		// Unlike FadeIn, this starts from the current volume, so an interrupted fade continues
		// without a jump to silence.
		BeginFading(FadeState.FadeIn, mAudioSource.volume, mVolume, fade_time, ended_callback);
	}

	/// <summary>
	/// フェードを終了する
	/// </summary>
	public void EndFading() {
		// The callback is cleared before running so it fires only once.
		mFadeState = FadeState.None;
		if (mEndedFadingCallback != null) {
			Action callback = mEndedFadingCallback;
			mEndedFadingCallback = null;
			callback();
		}
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	private void Update() {
		// ロード済みでフェード中なら処理を行う
		if (!IsSucceededLoading() || mFadeState == FadeState.None) {
			// Before the clip loads, a started fade is held, and it resumes from the calculator's
			// state once loading succeeds.
			return;
		}

		// 音量計算
		mAudioSource.volume = mFadeCalculator.CalculateValue(Time.deltaTime);
		// EndFading does not reapply mVolume, so after a fade-out the source stays at the
		// calculator's last value.
		if (mFadeCalculator.IsEnd()) {
			// 終了
			EndFading();
		}
	}

	/// <summary>
	/// ロードのコールバック
	/// </summary>
	private void LoadedCallback(AudioClip clip) {
		if (clip != null) {
			if (mAudioSource != null) {
				mAudioSource.clip = clip;
			}

			// Unity's overloaded null check is false once this component is destroyed, so the
			// rename is skipped when the load returns after destruction.
			if (this != null && gameObject != null) {
				name = clip.name;
			}
		} else {
			if (mAudioSource != null) {
				mAudioSource.clip = null;
			}
			if (this != null && gameObject != null) {
				name = string.Empty;
			}
		}

		// 初期化が完了したことを通知
		if (mInitializedCallback != null) {
			mInitializedCallback(this);
		}
	}

	/// <summary>
	/// ロードが成功しているかどうか
	/// </summary>
	private bool IsSucceededLoading() {
		return (mAudioSource != null) && (mAudioSource.clip != null) && (mAudioSource.isActiveAndEnabled);
	}

	/// <summary>
	/// フェード開始
	/// </summary>
	private void BeginFading(FadeState state, float start_volume, float target_volume, float fade_time, Action ended_callback) {
		if (mAudioSource == null) {
			return;
		}
		mAudioSource.volume = start_volume;
		mFadeCalculator.Setup(start_volume, target_volume, fade_time);
		// A null ended_callback keeps any callback stored by an earlier fade rather than clearing
		// it; ClearEndedFadingCallback is what clears it.
		if (ended_callback != null) {
			mEndedFadingCallback = ended_callback;
		}
		mFadeState = state;
	}

	/// <summary>
	/// フェード終了時のコールバックリセット
	/// </summary>
	public void ClearEndedFadingCallback() {
		mEndedFadingCallback = null;
	}
}

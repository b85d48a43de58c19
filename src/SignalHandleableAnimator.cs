using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries out the signals that an animator's states fire through AnimatorSignalSender: effects,
/// sounds, voices, footsteps and command timings. Each kind of signal can be suspended.
/// </summary>
public class SignalHandleableAnimator : MonoBehaviour, IAnimatorSignalReceiver
{
	//========================================
	// 変数(protected)
	//========================================
	/// <summary>
	/// Gives the footstep sound id for a signal key, or -1 for none.
	/// </summary>
	protected Func<int, int> mGetFootStepSoundId;

	/// <summary>
	/// Gives the footstep sound volume.
	/// </summary>
	protected Func<float> mGetFootStepSoundVolume;

	/// <summary>
	/// Gives the footstep effect id for a signal key, or -1 for none.
	/// </summary>
	protected Func<int, int> mGetFootStepEffectId;

	//========================================
	// 変数(private)
	//========================================
	private HashSet<Define.Signal.AnimatorSignalTypeEnum> mSuspendedSignals = new HashSet<Define.Signal.AnimatorSignalTypeEnum>();

	//========================================
	// イベント
	//========================================
	/// <summary>
	/// Raised on each command signal.
	/// </summary>
	public event Action CommandCallback;

	//========================================
	// メソッド (public)
	//========================================
	public void ClearCommand()
	{
		CommandCallback = null;
	}

	public void SuspendSignal(Define.Signal.AnimatorSignalTypeEnum signal_type)
	{
		mSuspendedSignals.Add(signal_type);
	}

	public void ResumeSignal(Define.Signal.AnimatorSignalTypeEnum signal_type)
	{
		mSuspendedSignals.Remove(signal_type);
	}

	/// <summary>
	/// A null method turns the footstep sound off.
	/// </summary>
	public void RegisterGetFootStepSoundIdMethod(Func<int, int> method)
	{
		mGetFootStepSoundId = method;
	}

	public void RegisterGetFootStepSoundVolumeMethod(Func<float> method)
	{
		mGetFootStepSoundVolume = method;
	}

	/// <summary>
	/// A null method turns the footstep effect off.
	/// </summary>
	public void RegisterGetFootStepEffectIdMethod(Func<int, int> method)
	{
		mGetFootStepEffectId = method;
	}

	public void ReceiveSignal(AnimatorStateInfo state_info, int layer_index, Define.Signal.AnimatorSignalTypeEnum signal_type, int key, Vector3 position)
	{
		if (mSuspendedSignals.Contains(signal_type))
		{
			return;
		}

		switch (signal_type)
		{
			case Define.Signal.AnimatorSignalTypeEnum.Effect:
				// The key is the effect id.
				CreateEffect(key, position);
				break;
			case Define.Signal.AnimatorSignalTypeEnum.Sound:
				// The key is the sound effect id.
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(key);
				break;
			case Define.Signal.AnimatorSignalTypeEnum.Voice:
				// The key is the voice id.
				SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(key);
				break;
			case Define.Signal.AnimatorSignalTypeEnum.Command:
				if (CommandCallback != null)
				{
					CommandCallback();
				}
				break;
			case Define.Signal.AnimatorSignalTypeEnum.FootStep:
				ProcFootStepSignal(state_info, layer_index, key, position);
				break;
		}
	}

	//========================================
	// メソッド (protected)
	//========================================
	/// <summary>
	/// 足音用のシグナル処理を実行する。
	/// The key picks the variation of the step; sound and effect come from the registered methods,
	/// so nothing happens until something such as FootStepController registers them.
	/// </summary>
	protected virtual void ProcFootStepSignal(AnimatorStateInfo state_info, int layer_index, int key, Vector3 position)
	{
		if (mGetFootStepSoundId != null)
		{
			int sound_id = mGetFootStepSoundId(key);
			if (sound_id != -1)
			{
				float volume = (mGetFootStepSoundVolume != null) ? mGetFootStepSoundVolume() : 1.0f;
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(sound_id, volume);
			}
		}

		if (mGetFootStepEffectId != null)
		{
			int effect_id = mGetFootStepEffectId(key);
			if (effect_id != -1)
			{
				CreateEffect(effect_id, position);
			}
		}
	}

	/// <summary>
	/// Turns a position given relative to this animator into a world position, following its
	/// rotation but not its scale.
	/// </summary>
	protected Vector3 GetRelativePosition(Vector3 position)
	{
		return transform.position + transform.rotation * position;
	}

	//========================================
	// メソッド (private)
	//========================================
	private void CreateEffect(int effect_id, Vector3 position)
	{
		Vector3 world_position = GetRelativePosition(position);
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(effect_id, (EffectController effect) =>
			{
				if (effect != null)
				{
					// The effect removes itself once it has played.
					effect.SetPosition(world_position);
					effect.Play(true, 0f);
				}
			});
	}
}

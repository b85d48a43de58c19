/*
 * Requests an effect from EffectFactory in Begin. The creation callback stores the effect,
 * positions it and plays it.
 */
using System;
using UnityEngine;

/// <summary> エフェクトを再生するアクション </summary>
public class CustomActionPlayEffect : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private EffectController mEffect;
	private Define.Effect.Id mEffectId;
	private Vector3 mPosition;
	private bool mIsWait;

	//============================================================
	// メソッド
	//============================================================
	public CustomActionPlayEffect(Define.Effect.Id effect_id, Vector3 pos, bool is_wait)
	{
		mEffectId = effect_id;
		mPosition = pos;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback) { }

	public void Begin()
	{
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)mEffectId, (EffectController effect)=>
		{
			mEffect = effect;
			mEffect.SetPosition(mPosition);
			mEffect.Play();
		});
	}

	public void Update() {}

	public void End() {}

	public bool IsEnd()
	{
		// When waiting, this stays false until the factory callback has stored the effect and the
		// effect is no longer alive.
		return !mIsWait || (mEffect != null && !mEffect.IsAlive);
	}
}

/*
 * Gives a sound source a volume that fades with the listener's distance. The listener is the
 * transform that enters this object's collider. It is cleared on exit and can also be forced.
 * Subclasses call GetVolume to get the current level.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class AbstractDistanceDecaySoundController : MonoBehaviour, ICollisionExecuteObject
{
	private const int POW_VALUE = 6;

	private Transform mListenerTran;

	private float mAudibleDistanceSqr;

	[SerializeField]
	private float mAudibleDistance = 22.365f;

	[SerializeField]
	protected float mMinVolume = 0.1f;

	public void OnEnterExecute(Transform executor_tran, IUnitController executor_unit)
	{
		this.mListenerTran = executor_tran;
	}

	public void OnExitExecute(Transform executor_tran, IUnitController executor_unit)
	{
		this.mListenerTran = null;
	}

	public void ForceSetListenerTransform(Transform tran)
	{
		this.mListenerTran = tran;
	}

	private void Awake()
	{
		// The square is cached only here. A change to mAudibleDistance after Awake has no effect.
		this.mAudibleDistanceSqr = this.mAudibleDistance * this.mAudibleDistance;
	}

	protected float GetVolume()
	{
		if (this.mListenerTran == null)
		{
			return 0f;
		}
		float sqrMagnitude = (base.transform.position - this.mListenerTran.position).sqrMagnitude;
		if (sqrMagnitude >= this.mAudibleDistanceSqr)
		{
			// At or beyond the audible distance the result is 0, not mMinVolume.
			return 0f;
		}
		float num = sqrMagnitude / this.mAudibleDistanceSqr;
		// The curve is (1 - d²/D²)^6, floored at mMinVolume. At half the distance, 0.75^6 ≈ 0.178.
		// At d²/D² = 0.5, 0.5^6 ≈ 0.016 is raised to 0.1.
		return Mathf.Max(Mathf.Pow(1f - num, 6f), this.mMinVolume);
	}
}

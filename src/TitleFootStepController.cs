/*
 * Supplies footstep sound and effect lookups to a TitleSignalHandleableAnimator found among the
 * children. Enable registers this object's three methods, and Disable registers null in their
 * place. Start calls Enable once.
 */
using UnityEngine;

public class TitleFootStepController : MonoBehaviour {

	// 足音SEを取得とエフェクトを取得するために必要
	private TitleSignalHandleableAnimator mTitleSignalHandleableAnimator;

	// Use this for initialization
	void Start () {
		mTitleSignalHandleableAnimator = GetComponentInChildren<TitleSignalHandleableAnimator>();
		Enable();
	}

	public void Enable() {
		// Without an animator in the children, Enable and Disable do nothing.
		if (mTitleSignalHandleableAnimator == null) {
			return;
		}

		mTitleSignalHandleableAnimator.RegisterGetFootStepSoundIdMethod(GetFootStepSoundId);
		mTitleSignalHandleableAnimator.RegisterGetFootStepSoundVolumeMethod(GetFootStepSoundVolume);
		mTitleSignalHandleableAnimator.RegisterGetFootStepEffectIdMethod(GetFootStepEffectId);
	}

	public void Disable() {
		if (mTitleSignalHandleableAnimator == null) {
			return;
		}
		mTitleSignalHandleableAnimator.RegisterGetFootStepSoundIdMethod(null);
		mTitleSignalHandleableAnimator.RegisterGetFootStepSoundVolumeMethod(null);
		mTitleSignalHandleableAnimator.RegisterGetFootStepEffectIdMethod(null);
	}

	//足音IDを取得
	private int GetFootStepSoundId(int key) {
		// Returns -1 whatever the key.
		return -1;
	}

	//足音の音量を取得
	private float GetFootStepSoundVolume() {
		return 0.6f;
	}

	//足音近くに出すべきパーティクルIDを取得
	private int GetFootStepEffectId(int key) {
		// Returns the same effect ID whatever the key.
		return 700030000;
	}
}

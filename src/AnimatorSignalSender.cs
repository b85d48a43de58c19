/*
 * Fires timed signals to IAnimatorSignalReceiver components while an animator state plays.
 * Settings are sorted by Time once in Awake. mExecuteIndex marks the first setting not yet fired
 * in the current loop, so each setting fires at most once per loop cycle and the cycle restarts on
 * entry or when a new loop begins.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimatorSignalSender : StateMachineBehaviour
{
	[SerializeField]
	private SignalSetting[] mSignalSettings;


	/// <summary>
	/// Whole number of loops already handled; a new loop is detected once normalizedTime is at
	/// least one past it.
	/// </summary>
	private int mCount = 0;
	private int mExecuteIndex = 0;


	private void Awake()
	{
		if (mSignalSettings == null) {
			return;
		}

		// Sorting by time lets the update scan stop at the first setting that has not been reached
		// yet.
		Array.Sort(mSignalSettings, (x, y) => x.Time.CompareTo(y.Time));
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		mCount = 0;

		reset();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.IsInTransition(layerIndex)) {
			return;
		}

		if (!stateInfo.loop && stateInfo.normalizedTime > 1.0f) {
			return;
		}

		// Example: with mCount 0 and normalizedTime 1.3, mCount becomes 1 and the index resets, so
		// every signal can fire again in the second loop.
		if ((stateInfo.normalizedTime - mCount) >= 1.0f) {

			mCount = (int)stateInfo.normalizedTime;
			reset();
		}

		// 正規化されているので、１以上なら整数部分を削って０～１の間にする
		float normlized = stateInfo.normalizedTime % 1.0f;


		GameObject go = animator.gameObject;

		for (int index = mExecuteIndex; index < mSignalSettings.Length; index++) {
	
			SignalSetting setting = mSignalSettings[index];
			// The comparison is strict, so a setting at Time 0 fires only once normalized time is
			// above 0, and the scan ends at the first later setting.
			if (setting.Time < normlized) {

				ExecuteEvents.Execute<IAnimatorSignalReceiver>(go, null,
				(reciever, eventData) => reciever.ReceiveSignal(stateInfo, layerIndex, setting.SignalType, setting.Key,setting.Position));

				mExecuteIndex = index + 1;
			}
			else {
				break;
			}
		}
	}

	/// <summary>
	/// リセットします。
	/// </summary>
	private void reset()
	{
		mExecuteIndex = 0;
	}


    [Serializable]
    public class SignalSetting
    {
		//　0～１
        public float Time;
		public Define.Signal.AnimatorSignalTypeEnum SignalType; 
        public int Key;
		public Vector3 Position;
    }
}

/*
 * Makes an object blink by shifting its material's texture offset. ProcessFrame counts time, sets
 * the offset to half the texture width when the interval ends, and sets it back after mBlinkTime.
 * OnBehaviourPause restores the zero offset.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TitlePlayableBehaviourBlinkEyes : PlayableBehaviour {

	//アセットから受けっ取る変数
	private GameObject mObject;
	private float mIntervalBase;
	private float mIntervalWidth;

	//動的に受け取る変数
	private Material mMaterial;
	private float mInterval;
	private float mTimeCount;
	private float mBlinkTime;

	//以下アセットから受け取る関数群
	public GameObject Object {
		set { mObject = value; }
	}

	public float IntervalBase {
		set { mIntervalBase = value; }
	}

	public float IntervalWidth {
		set { mIntervalWidth = value; }
	}

	/// <summary>
	/// タイムラインが始まったときの処理
	/// </summary>
	/// <param name="playable">Playable.</param>
	/// <param name="info">Info.</param>
	public override void OnBehaviourPlay(Playable playable, FrameData info) {
		// sharedMaterial is the material asset shared by every renderer using it, so the offset
		// change shows on all of them.
		mMaterial = mObject.GetComponent<Renderer>().sharedMaterial;
		if (mMaterial == null) {
			return;
		}
		mInterval = DecideInterval();
		mTimeCount = 0;
		mBlinkTime = 0.1f;
	}

	/// <summary>
	/// タイムラインが止まったときの処理
	/// </summary>
	/// <param name="playable">Playable.</param>
	/// <param name="info">Info.</param>
	public override void OnBehaviourPause(Playable playable, FrameData info) {
		if (mMaterial == null) {
			return;
		}
		mMaterial.mainTextureOffset = new Vector2(0.0f, 0.0f);
	}

	/// <summary>
	/// 毎フレーム呼び出させる
	/// </summary>
	/// <param name="playable">Playable.</param>
	/// <param name="info">Info.</param>
	/// <param name="playerData">Player data.</param>
	public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
		//カウントを増やす
		mTimeCount += Time.deltaTime;

		//書き戻し処理
		if (mMaterial.mainTextureOffset.x > 0 && mTimeCount > mBlinkTime) {
			// The count restarts here, so the next interval is measured from the offset reset:
			// with a 3 s interval, the offset is set at 3 s and cleared a little over 0.1 s later.
			mTimeCount = 0;
			mMaterial.mainTextureOffset = new Vector2(0.0f, 0.0f);
		}

		if (mTimeCount >= mInterval) {
			//カウント初期化
			mTimeCount = 0;

			mInterval = DecideInterval();

			mMaterial.mainTextureOffset = new Vector2(0.5f, 0.0f);
		}
	}

	//次回くるまでの時間を作る。
	private float DecideInterval() {
		// Example: base 3 and width 1 give an interval between 2 and 4 seconds; a negative result
		// is clamped to 0.
		return Mathf.Max(0, mIntervalBase + Random.Range(-mIntervalWidth, mIntervalWidth));
	}

}

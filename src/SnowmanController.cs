/*
 * Keeps a snowman until a melt time computed once in Start, then melts it. Start advances a
 * TimeModel built from the user's time by TIME_LIMIT_HOUR and clamps the result so it falls before
 * MORNING. It also requests a creation effect to play and a melt effect to keep stopped. Update
 * converts the current time to elapsed minutes each frame and melts the snowman once the melt time
 * is reached.
 */
using UnityEngine;

public class SnowmanController : MonoBehaviour {
	//雪だるまが溶ける時刻(経過分)
	int mMeltTime;

	//消滅時に溶けるエフェクトを削除する必要があるか
	bool mIsRemove;

	//雪だるまが溶ける(割れる)ときのエフェクトのコントローラ
	EffectController mMeltEffectController;

	//雪だるまを作ったときのエフェクトのコントローラ
	EffectController mCreateEffectController;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		//現在時刻から、雪が溶ける時間を求める。
		TimeModel time = new TimeModel(SingletonMonoBehaviour<UserManager>.Instance.User.Time);

		time.AdvanceHours(Define.Snowman.TIME_LIMIT_HOUR);

		//次の日の朝に雪が溶けるようにする
		int adv_time = TimeUtility.ConvertTimeToElapsedMinutes(time.Hour,time.Minute);

		// When the advanced time is at or past MORNING:00, the melt time becomes
		// (MORNING-1):(MAX_MINUTES-1); otherwise it keeps the advanced hour and minute.
		int melt_time_hour = (adv_time >= TimeUtility.ConvertTimeToElapsedMinutes(Define.Time.MORNING,0)) ? Define.Time.MORNING - 1 : time.Hour;
		int melt_time_minute = (adv_time >= TimeUtility.ConvertTimeToElapsedMinutes(Define.Time.MORNING,0)) ? Define.Time.MAX_MINUTES - 1 : time.Minute;

		this.mMeltTime = TimeUtility.ConvertTimeToElapsedMinutes(melt_time_hour,melt_time_minute);

		mIsRemove = true;

		//雪だるま作ったときのエフェクトを再生する
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Snowman.SNOWMAN_CREATE_EFFECT_ID, (EffectController effect) => {
			if (effect != null) {
				mCreateEffectController = effect;
			}
			mCreateEffectController.SetPosition(transform.position);
			mCreateEffectController.Play(true);
		});

		//雪だるまが溶けるときのエフェクトを生成しておく
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Snowman.SNOWMAN_BREAK_EFFECT_ID, (EffectController effect) => {
			if (effect != null) {
				mMeltEffectController = effect;
			}
			mMeltEffectController.Stop(false);
		});
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		int elapsedMinutes = TimeUtility.ConvertTimeToElapsedMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute);

		//雪だるまが溶ける判定
		if (mMeltTime <= elapsedMinutes) {
			//溶ける処理
			Melt();
		}
	}

	/// <summary>
	/// 消滅処理
	/// </summary>
	void OnDestroy() {
		if (mCreateEffectController != null) {
			mCreateEffectController.Remove();
		}

		// Melt clears mIsRemove, so the melt effect it just started is left playing instead of
		// being removed with the snowman.
		if (mIsRemove) {
			if (mMeltEffectController != null) {
				mMeltEffectController.Remove();
			}
		}
	}

	/// <summary>
	/// 雪だるまが溶ける処理
	/// </summary>
	public void Melt() {
		if (mMeltEffectController != null) {
			mMeltEffectController.SetPosition(transform.position);
			mMeltEffectController.Play(true);
		}

		mIsRemove = false;

		//雪砕ける音
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(7000000);

		Destroy(gameObject);
	}

}

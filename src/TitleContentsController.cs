/*
 * Prepares the title scene's world and its post effects. OnEnable builds a fresh user model on the
 * farm map and forces the season saved in the title data together with the time value 12. It also
 * forces sunny weather and sets post-effect intensity by whether the map is outdoors. SetSplashEnd
 * then enables the outline and top post effects, hands them render textures from the rendering
 * setup, and refreshes shadow and wind targets. From then on, LateUpdate copies the colour tone
 * values into the top post effect each frame.
 */
using UnityEngine;

public class TitleContentsController : MonoBehaviour {

	// レンダリング設定
	[SerializeField]
	private SetupRenderingController mSetupRenderingController = null;

	// アウトライン描画の管理
	[SerializeField]
	private OutlinePostEffectController mOutlinePostEffectController = null;

	// トップのポストエフェクト
	[SerializeField]
	private TopPostEffectController mTopPostEffectController = null;

	// 風で揺れるオブジェクトの制御
	[SerializeField]
	private WindShakeController mWindShakeController = null;

	// 影の設定
	[SerializeField]
	private ShadowPropertyController mShadowPropertyController = null;

	// 色調
	[SerializeField]
	private ColorToneController mColorToneController = null;

	private bool mIsSplashEnd = false;

	//スプラッシュ終わったよ
	public void SetSplashEnd() {
		mIsSplashEnd = true;

		mOutlinePostEffectController.enabled = true;
		mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);

		mTopPostEffectController.enabled = true;
		mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);

		mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
		mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
		mShadowPropertyController.UpdateTargets();
		mWindShakeController.UpdateTargets();
	}

	void OnEnable() {
		// ユーザデータ初期化
		SingletonMonoBehaviour<UserManager>.Instance.GenerateNewUserModel();

		//位置
		SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = Define.Map.ID_FARM;
		SingletonMonoBehaviour<UserManager>.Instance.User.ForceChangeSeasonAndTime((Define.Time.SeasonEnum)SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.LatestDataSeason, 12);

		//天気は常に晴れ
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.ForceChangeWeather(Define.Weather.TypeEnum.Sunny);

		//屋外の時は天気を取る必要があるのでその処理
		mTopPostEffectController.SetPostEffectIntencity(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsOutdoor ? 1 : 0);

		// Re-enabling the object clears the flag, so colour tone copying waits for another
		// SetSplashEnd call.
		mIsSplashEnd = false;
	}

	void LateUpdate() {
		if (mIsSplashEnd) {
			// LateUpdate runs after every Update of the frame, so the colour tone values copied
			// here are this frame's.
			mTopPostEffectController.SetTransitionRate(mColorToneController.TransitionRate);
			mTopPostEffectController.SetColorList(mColorToneController.ColorList);
			mTopPostEffectController.SetBlendRateList(mColorToneController.RateBlendList);
		}
	}
}

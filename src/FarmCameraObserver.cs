/// <summary>
/// Applies option settings to the rendering controllers. ApplySettings switches the shadow camera
/// and shadow properties together from the shadow option, and sets water reflection, wind shake and
/// the farm camera's MSAA each from its own flag. ReceiveNotification does nothing, so only
/// ApplySettings changes anything.
/// </summary>
public class FarmCameraObserver : IObserver
{
	private FarmCameraController mFarmCamera;

	private ShadowCameraController mShadowCamera;

	private ShadowPropertyController mShadowProperty;

	private ReflectCameraController mReflectCamera;

	private WindShakeController mWindShake;

	public FarmCameraObserver(FarmCameraController farm_camera, ShadowCameraController shadow_camera, ShadowPropertyController shadow_property, ReflectCameraController reflect_camera, WindShakeController wind_shake)
	{
		mFarmCamera = farm_camera;
		mShadowCamera = shadow_camera;
		mShadowProperty = shadow_property;
		mReflectCamera = reflect_camera;
		mWindShake = wind_shake;
	}

	public void ReceiveNotification()
	{
	}

	public void ApplySettings(OptionModel option)
	{
		mShadowCamera.ShadowCameraDisable(!option.IsEnabledShadow);
		mShadowProperty.ShadowPropertyDisable(!option.IsEnabledShadow);
		mReflectCamera.ReflectCameraDisable(!option.IsEnabledWaterReflect);
		mWindShake.WindShakeDisable(!option.IsEnabledWindShake);
		mFarmCamera.CameraAntiAliasingDisable(!option.IsEnabledAntiAliasing);
	}
}

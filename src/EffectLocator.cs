/*
 * Scene marker holding inspector settings for one placed effect: its id, an optional particle
 * system, weather and season masks, a resident flag, and the PlayHourPrewarmOn, PlayHourPrewarmOff
 * and EndHour time zones. CreateEffectLocatorController copies these settings into an
 * EffectLocatorController, together with the marker's world position and rotation.
 */
using UnityEngine;

public class EffectLocator : MonoBehaviour
{
    /// <summary>
    /// エフェクトパーティクル
    /// </summary>
    [SerializeField]
    private ParticleSystem mParticleSystem;

    /// <summary>
    /// エフェクトID
    /// </summary>
    [SerializeField]
    private int mEffectId;

	[SerializeField]
	private Define.Weather.BitEnum mWeather;

	/// <summary>
	/// 常駐フラグ
	/// </summary>
	[SerializeField]
    private bool mIsResident;

    [SerializeField]
    private Define.Time.Zone.TypeEnum mPlayHourPrewarmOn = Define.Time.Zone.TypeEnum.None;

	[SerializeField]
	private Define.Time.Zone.TypeEnum mPlayHourPrewarmOff = Define.Time.Zone.TypeEnum.None;

	/// <summary>
	/// 終了時間
	/// </summary>
	[SerializeField]
	private Define.Time.Zone.TypeEnum mEndHour = Define.Time.Zone.TypeEnum.None;

	/// <summary>
	/// 季節
	/// </summary>
	[SerializeField]
    private Define.Time.SeasonBitEnum mSeason = Define.Time.SeasonBitEnum.Everything;

    public ParticleSystem ParticleSystem
    {
        get { return mParticleSystem; }
        set { mParticleSystem = value; }
    }

    public int EffectId
    {
        get { return mEffectId; }
        set { mEffectId = value; }
    }

    public Define.Time.Zone.TypeEnum PlayHourPrewarmOn
    {
        get { return mPlayHourPrewarmOn; }
        set { mPlayHourPrewarmOn = value; }
    }

    public Define.Time.Zone.TypeEnum PlayHourPrewarmOff
    {
        get { return mPlayHourPrewarmOff; }
        set { mPlayHourPrewarmOff = value; }
    }
    public Define.Time.Zone.TypeEnum EndHour
	{
		get { return mEndHour; }
		set { mEndHour = value; }
	}

	public Define.Weather.BitEnum Weather
	{
		get { return mWeather; }
		set { mWeather = value; }
	}

	public Define.Time.SeasonBitEnum Season
	{
		get { return mSeason; }
		set { mSeason = value; }
	}

	public bool IsResident
    {
        get { return mIsResident; }
        set { mIsResident = value; }
    }

    public EffectLocatorController CreateEffectLocatorController()
    {
        // The base object is the locator's grandparent, so the locator must sit two levels below
        // it; a locator with no parent or grandparent throws here.
        GameObject baseGameObject = this.gameObject.transform.parent.gameObject.transform.parent.gameObject;

        // The controller gets a snapshot of these values, so later changes to this locator's
        // properties do not reach it.
        return new EffectLocatorController(mEffectId, mPlayHourPrewarmOn, mPlayHourPrewarmOff, mEndHour, mWeather, mSeason, IsResident, transform.position, transform.rotation, baseGameObject);
    }
}

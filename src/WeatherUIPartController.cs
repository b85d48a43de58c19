/*
 * Shows the time of day and the weather through three parts: a time-zone animator, a base animator
 * for sunny versus rainy, and an icon pair that moves from the old weather icon to the new one.
 * UpdateWeather turns season, hour and minute into a time zone and an icon type. With
 * should_immediate it jumps to the steady animation states; otherwise it plays transition clips,
 * and only for what has changed. Requested animator states are kept in nullable fields and played
 * once in LateUpdate. Initialize must run first, because it creates the eight icons that
 * UpdateWeatherIcon indexes by type.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeatherUIPartController : UIPartController
{
	//=================================================================================
	//	Post Field.
	//=================================================================================
	private static readonly int NOON_ANIMATION_HASH         = Animator.StringToHash("UI_Weather_02_01");
	private static readonly int TO_EVENING_ANIMATION_HASH   = Animator.StringToHash("UI_Weather_02_02");
	private static readonly int EVENING_ANIMATION_HASH      = Animator.StringToHash("UI_Weather_02_03");
	private static readonly int TO_SUNSET_ANIMATION_HASH    = Animator.StringToHash("UI_Weather_02_04");
	private static readonly int SUNSET_ANIMATION_HASH       = Animator.StringToHash("UI_Weather_02_05");
	private static readonly int TO_NIGHT_ANIMATION_HASH     = Animator.StringToHash("UI_Weather_02_06");
	private static readonly int NIGHT_ANIMATION_HASH        = Animator.StringToHash("UI_Weather_02_07");
	private static readonly int TO_SUNRISE_ANIMATION_HASH   = Animator.StringToHash("UI_Weather_02_08");
	private static readonly int SUNRISE_ANIMATION_HASH      = Animator.StringToHash("UI_Weather_02_09");
	private static readonly int TO_NOON_ANIMATION_HASH      = Animator.StringToHash("UI_Weather_02_10");

	private static readonly int SUNNY_ANIMATION_HASH        = Animator.StringToHash("UI_Weather_03_01");
	private static readonly int TO_RAINY_ANIMATION_HASH     = Animator.StringToHash("UI_Weather_03_02");
	private static readonly int RAINY_ANIMATION_HASH        = Animator.StringToHash("UI_Weather_03_03");
	private static readonly int TO_SUNNY_ANIMATION_HASH     = Animator.StringToHash("UI_Weather_03_04");

	/// <summary>
	/// Played on the icon animator from the start each time the icon changes.
	/// </summary>
	private static readonly int CHANGE_WEATHER_ANIMATION_HASH = Animator.StringToHash("UI_Weather_04_01");

	//=================================================================================
	//	Field.
	//=================================================================================

	[SerializeField]
	private Animator mAnimator;

	[SerializeField]
	private Animator mBaseAnimator;

	[SerializeField]
	private Animator mIconAnimator;

	/// <summary>
	/// Holds the outgoing icon during a change.
	/// </summary>
	[SerializeField]
	private Transform mIconNode1;

	/// <summary>
	/// Holds the incoming icon.
	/// </summary>
	[SerializeField]
	private Transform mIconNode2;

	/// <summary>
	/// One icon per weather sprite type, indexed by the type's integer value; all of them start
	/// hidden under this transform.
	/// </summary>
	private UIPartController[] mWeatherIcons;

	/// <summary>
	/// The icon shown before the current one; the next change hides it and returns it to this
	/// transform.
	/// </summary>
	private int? mPrevWeatherIconType;

	/// <summary>
	/// Icon type of the last update. It is null until the first update, which tells
	/// PlayWeatherAnimation to pick a steady state.
	/// </summary>
	private int? mCurrentWeatherIconType;

	/// <summary>
	/// The last time zone handled; compared against to skip repeated transitions.
	/// </summary>
	private Define.Time.Zone.TypeEnum mCurrentTimeZoneType;

	/// <summary>
	/// Pending state for mAnimator, played and cleared in LateUpdate, so only the last request
	/// before LateUpdate is played.
	/// </summary>
	private int? mTimeZoneAnimationHash;

	private int? mWeatherAnimationHash;

	//=================================================================================
	//	Function.
	//=================================================================================
	//----------------------------------------------------
	/** 初期化. */
	public void Initialize( Define.Time.SeasonEnum season, Define.Weather.TypeEnum weather, int hour, int minute )
	{
		CreateWeatherIcons();

		UpdateWeather( season, weather, hour, minute, true );
	}

	//----------------------------------------------------
	/** 天気を更新. */
	public void UpdateWeather( Define.Time.SeasonEnum season, Define.Weather.TypeEnum weather, int hour, int minute, bool should_immediate )
	{
		// The time zone is checked on every call, even when the icon check below returns early.
		PlayTimeZoneAnimation( season, hour, minute, should_immediate );

		// Icon type as an integer, used directly as an index into mWeatherIcons, so it must lie
		// between 0 and 7.
		int weatherIconType = (int)Define.Sprite.Weather.GetType( season, weather, hour, minute );

		// Without should_immediate, an unchanged icon returns here, and neither the icon nor the
		// weather animation is touched.
		if( !should_immediate && mCurrentWeatherIconType.HasValue && weatherIconType == mCurrentWeatherIconType.Value )
		{
			return;
		}

		// Both steps read the old mCurrentWeatherIconType, which is why the fields are shifted
		// only afterwards.
		UpdateWeatherIcon( weatherIconType );

		PlayWeatherAnimation( weatherIconType, should_immediate );

		mPrevWeatherIconType = mCurrentWeatherIconType;

		mCurrentWeatherIconType = weatherIconType;
	}

	//=================================================================================
	//	Private methods.
	//=================================================================================
	//----------------------------------------------------
	/** 天気アイコンを生成. */
	private void CreateWeatherIcons()
	{
		// 天気一覧の生成.
		mWeatherIcons = new UIPartController[8];
		mWeatherIcons[0] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon01, transform );
		mWeatherIcons[1] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon02, transform );
		mWeatherIcons[2] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon03, transform );
		mWeatherIcons[3] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon04, transform );
		mWeatherIcons[4] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon05, transform );
		mWeatherIcons[5] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon06, transform );
		mWeatherIcons[6] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon07, transform );
		mWeatherIcons[7] = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.WeatherIcon08, transform );
	
		for( int i = 0; i < mWeatherIcons.Length; i++ )
		{
			// Every icon starts hidden; UpdateWeatherIcon shows at most two at once.
			mWeatherIcons[i].Hide();
		}
	}

	//----------------------------------------------------
	/** タイムゾーンアニメーションを再生. */
	private void PlayTimeZoneAnimation( Define.Time.SeasonEnum season, int hour, int minute, bool should_immediate )
	{
		Define.Time.Zone.TypeEnum timeZoneType = TimeUtility.ConvertTimeToTimeZoneType( season, hour, minute );

		// Immediate calls always pick a state, so Initialize sets one even when the zone equals
		// the field's initial value.
		if( !should_immediate && timeZoneType == mCurrentTimeZoneType )
		{
			return;
		}

		switch( timeZoneType )
		{
		// Immediate calls pick the steady clip of the zone; other calls pick the transition into
		// it.
		case Define.Time.Zone.TypeEnum.Sunrise:
			// アニメーション変更
			if( should_immediate ) mTimeZoneAnimationHash = ( SUNRISE_ANIMATION_HASH );
			else				   mTimeZoneAnimationHash = ( TO_SUNRISE_ANIMATION_HASH );
			break;
		case Define.Time.Zone.TypeEnum.Morning:
			// アニメーション変更
			if( should_immediate ) mTimeZoneAnimationHash = ( NOON_ANIMATION_HASH );
			else				   mTimeZoneAnimationHash = ( TO_NOON_ANIMATION_HASH );
			break;
		// Noon always uses the steady clip. Morning's transition is TO_NOON, and its steady clip
		// is the noon one.
		case Define.Time.Zone.TypeEnum.Noon:
			// アニメーション変更
			mTimeZoneAnimationHash = ( NOON_ANIMATION_HASH );
			break;
		case Define.Time.Zone.TypeEnum.Evening:
			// アニメーション変更
			if( should_immediate ) mTimeZoneAnimationHash = ( EVENING_ANIMATION_HASH );
			else				   mTimeZoneAnimationHash = ( TO_EVENING_ANIMATION_HASH );
			break;
		case Define.Time.Zone.TypeEnum.Sunset:
			// アニメーション変更
			if( should_immediate ) mTimeZoneAnimationHash = ( SUNSET_ANIMATION_HASH );
			else				   mTimeZoneAnimationHash = ( TO_SUNSET_ANIMATION_HASH );
			break;
		case Define.Time.Zone.TypeEnum.Night:
			// アニメーション変更
			if( should_immediate ) mTimeZoneAnimationHash = ( NIGHT_ANIMATION_HASH );
			else				   mTimeZoneAnimationHash = ( TO_NIGHT_ANIMATION_HASH );
			break;
		// LateNight has no transition of its own and always shows the steady night clip.
		case Define.Time.Zone.TypeEnum.LateNight:
			// アニメーション変更
			mTimeZoneAnimationHash = ( NIGHT_ANIMATION_HASH );
			break;
		}

		// Any zone not named in the switch leaves the pending state unchanged but is still
		// recorded here.
		mCurrentTimeZoneType = timeZoneType;
	}

	//----------------------------------------------------
	/** 天気アイコンを更新. */
	private void UpdateWeatherIcon( int type )
	{
		// 古い天気を非表示にして戻す.
		if( mPrevWeatherIconType.HasValue )
		{
			// The icons rotate through three slots: the icon from two updates ago is hidden and
			// parked under this transform, the previous icon moves to mIconNode1 and the new one
			// to mIconNode2. For example, the sequence A, B, C leaves A hidden, B in node 1 and C
			// in node 2.
			mWeatherIcons[mPrevWeatherIconType.Value].Hide();
			mWeatherIcons[mPrevWeatherIconType.Value].transform.SetParent( this.transform, false );
		}

		// 前の天気を移動.
		if( mCurrentWeatherIconType.HasValue )
		{
			mWeatherIcons[mCurrentWeatherIconType.Value].transform.SetParent( mIconNode1, false );
			mWeatherIcons[mCurrentWeatherIconType.Value].Show();
		}

		// 現在の天気を配置.
		mWeatherIcons[type].transform.SetParent( mIconNode2, false );
		// The change animation then restarts from time 0 on layer 0, moving between the two node
		// positions.
		mWeatherIcons[type].Show();

		// アニメーション変更
		mIconAnimator.Play( CHANGE_WEATHER_ANIMATION_HASH, 0, 0.0f );
	}

	//----------------------------------------------------
	/** 天気アニメーションを再生. */
	private void PlayWeatherAnimation( int type, bool should_immediate )
	{
		if( !mCurrentWeatherIconType.HasValue )
		{
			// On the first update there is no previous weather, so the steady sunny or rainy state
			// is chosen even without should_immediate.
			if( IsSunny( type ) ) mWeatherAnimationHash = SUNNY_ANIMATION_HASH;
			else				  mWeatherAnimationHash = RAINY_ANIMATION_HASH;
			return;
		}

		// Only a change between the sunny group and the non-sunny group sets a state; a change
		// within one group leaves the base animator as it is.
		if( IsSunny( mCurrentWeatherIconType.Value ) && !IsSunny( type ) )
		{
			// アニメーション変更
			if( should_immediate ) mWeatherAnimationHash = ( RAINY_ANIMATION_HASH );
			else				   mWeatherAnimationHash = ( TO_RAINY_ANIMATION_HASH );
		}
		else if( !IsSunny( mCurrentWeatherIconType.Value ) && IsSunny( type ) ) 
		{
			// アニメーション変更
			if( should_immediate ) mWeatherAnimationHash = ( SUNNY_ANIMATION_HASH );
			else				   mWeatherAnimationHash = ( TO_SUNNY_ANIMATION_HASH );
		}
	}

	//----------------------------------------------------
	/** 晴れの種類かどうかを判定. */
	private bool IsSunny( int type )
	{
		// Sunny and Sunny2 count as sunny; every other icon type uses the rainy states.
		return type == (int)Define.Sprite.Weather.TypeEnum.Sunny  ||
			   type == (int)Define.Sprite.Weather.TypeEnum.Sunny2;
	}

	//=================================================================================
	//	MonoBehaviour methods.
	//=================================================================================
	//----------------------------------------------------
	private void LateUpdate()
	{
		if( mTimeZoneAnimationHash.HasValue )
		{
			// Played on the default layer; clearing the field makes each request play once.
			mAnimator.Play( mTimeZoneAnimationHash.Value );
			mTimeZoneAnimationHash = null;
		}

		if( mWeatherAnimationHash.HasValue )
		{
			mBaseAnimator.Play( mWeatherAnimationHash.Value );
			mWeatherAnimationHash = null;
		}
	}
}

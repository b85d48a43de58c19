/*
 * Holds one weather master row: a disaster id and, for Sunny, Cloudy and Rainy as the previous
 * weather, four transition values. Indexes 0 to 3 are filled from the row's ToSunny, ToCloudy,
 * ToRainy and ToShower columns. GetByProbability picks the next weather from the previous
 * weather's array.
 */
using System.Collections.Generic;

// 天気マスターデータ
public class WeatherMasterModel : IMasterModel
{
	private readonly int mId;
	private readonly int															mToDisaster;
	private readonly Dictionary< Define.Weather.TypeEnum, int[] >					mProbabilityTable	= new Dictionary< Define.Weather.TypeEnum, int[] >();

	// コンストラクタ
	public WeatherMasterModel( CWeatherData.SWeatherData weather )
	{
		mId		= weather.mId;

		mToDisaster	= weather.mToDisaster;

		{
			// Slots with no column assigned keep the array default of 0.
			int[]	begin_sunny	= new int[ 4 ];
			begin_sunny[0]	= weather.mSunnyToSunny;
			begin_sunny[1]	= weather.mSunnyToCloudy;
			begin_sunny[3]	= weather.mSunnyToShower;
			mProbabilityTable.Add( Define.Weather.TypeEnum.Sunny, begin_sunny );
		}

		{
			int[]	begin_cloudy	= new int[ 4 ];
			begin_cloudy[0]	= weather.mCloudyToSunny;
			begin_cloudy[1]	= weather.mCloudyToCloudy;
			begin_cloudy[2]	= weather.mCloudyToRainy;
			mProbabilityTable.Add( Define.Weather.TypeEnum.Cloudy, begin_cloudy );
		}

		{
			int[]	begin_rainy	= new int[ 4 ];
			begin_rainy[1]	= weather.mRainyToCloudy;
			begin_rainy[2]	= weather.mRainyToRainy;
			mProbabilityTable.Add( Define.Weather.TypeEnum.Rainy, begin_rainy );
		}
	}

	// ID
	public int Id
	{
		get{ return this.mId; }
	}

	// 災害天気ID
	public int ToDisaster
	{
		get{ return this.mToDisaster; }
	}

	// 確率で決定
	public Define.Weather.TypeEnum GetByProbability( Define.Weather.TypeEnum prev_weather )
	{
		// Shower skips the table and always leads to Sunny, and a previous type with no entry
		// passes null on.
		if (prev_weather == Define.Weather.TypeEnum.Shower) {
			return Define.Weather.TypeEnum.Sunny;
		}

		int[] probability_list	= SystemUtility.GetValue( mProbabilityTable, prev_weather, null );
		return SystemUtility.GetByProbability( Define.Weather.WeatherList, probability_list );
	}
}

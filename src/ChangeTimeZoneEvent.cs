/// <summary> 時間第区切り変更イベント </summary>
public class ChangeTimeZoneEvent : IScheduledEvent
{
	private WeatherController mWeatherController;
	private FarmTopUIController mFarmTopUIController;

	public ChangeTimeZoneEvent( WeatherController weather_controller, FarmTopUIController ui_controller )
	{
		mWeatherController = weather_controller;
		mFarmTopUIController = ui_controller;
	}

	public void Execute()
	{
		// Each controller is null-checked on its own, so a missing UI still lets the environment
		// update, and the other way round.
		if( mWeatherController != null )
		{
			mWeatherController.UpdateEnvironment();
		}

		if( mFarmTopUIController != null )
		{
			mFarmTopUIController.UpdateWeather();
		}
	}

	public void ExecuteWhenSkipped()
	{
		// Skipped time uses the immediate environment update and UpdateWeather(true) instead of
		// the ones in Execute.
		if( mWeatherController != null )
		{
			mWeatherController.UpdateEnvironmentImmediately();
		}

		if( mFarmTopUIController != null )
		{
			mFarmTopUIController.UpdateWeather( true );
		}
	}

	public bool IsPermanent()
	{
		// Non-permanent: the end-of-day clearing in DailyScheduler removes it, so it has to be
		// registered again for each day.
		return false;
	}
}

/// <summary> 天気変化イベント </summary>
public class ChangeWeatherEvent : IScheduledEvent
{
	private WeatherController mWeatherController;
	private FarmTopUIController mFarmTopUIController;

	public ChangeWeatherEvent( WeatherController weather_controller, FarmTopUIController ui_controller )
	{
		mWeatherController = weather_controller;
		mFarmTopUIController = ui_controller;
	}

	public void Execute()
	{
		// Runs the same two updates as the time-zone event, again with each controller
		// null-checked separately.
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
		// Skipped time uses the immediate environment update and the true flag on the UI weather
		// update.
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
		// Permanent, so it survives the end-of-day clearing and fires at the same minute every
		// day.
		return true;
	}
}

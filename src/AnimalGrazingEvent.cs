/// <summary> 動物の放牧/放飼イベント </summary>
public class AnimalGrazingEvent : IScheduledEvent
{
	private int mHour;
	private int mMinute;

	/// <summary> コンストラクタ </summary>
	public AnimalGrazingEvent( int hour, int minute )
	{
		mHour = hour;
		mMinute = minute;
	}

	/// <inheritdoc/>
	public void Execute()
	{
		AnimalModel[] animals = SingletonMonoBehaviour<UserManager>.Instance.User.Animals;

		Define.Weather.TypeEnum weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
		bool isDisaster = ( weather == Define.Weather.TypeEnum.Disaster );
		// True only for the instance scheduled at exactly Define.Time.MORNING:00, so the disaster
		// handling below runs once a day and not on every grazing tick.
		bool isGrazingTime = ( mHour == Define.Time.MORNING && mMinute == 0 );
		bool isWeatherBad = ( weather == Define.Weather.TypeEnum.Rainy || weather == Define.Weather.TypeEnum.Shower );
		for( int i = 0; i < animals.Length; i++ )
		{
			// Disappeared animals get neither grazing nor sick-count steps.
			if( animals[i].IsDisappear )
			{
				continue;
			}

			// On a disaster day the normal grazing step is skipped entirely, and instances at
			// other times leave grazing untouched.
			if( isDisaster )
			{
				if( isGrazingTime )
				{
					animals[i].GrazingWhenDisaster();
				}
			}
			else
			{
				animals[i].StepGrazingCount( mHour, mMinute, isWeatherBad );
			}

			// The sick count advances for every present animal, whatever the weather.
			animals[i].StepSickCount();
		}
	}

	/// <inheritdoc/>
	public void ExecuteWhenSkipped()
	{
		Execute();
	}

	/// <inheritdoc/>
	public bool IsPermanent()
	{
		return true;
	}
}

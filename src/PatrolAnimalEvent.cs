/// <summary>
/// Asks the animal group to try changing its patrol pattern for the stored hour, minute 0 and
/// stored weather. At the MORNING hour, it first calls SetupSierraActivate(true). Normal and
/// skipped runs differ only in the last flag, and a null group does nothing.
/// </summary>
public class PatrolAnimalEvent : IScheduledEvent {
	public PatrolAnimalEvent(AnimalGroupController animal, int hour, Define.Weather.TypeEnum weather) {
		mAnimalGroupController = animal;
		mHour = hour;
		mWeather = weather;
	}

	public void Execute() {
		if (mAnimalGroupController == null) {
			return;
		}

		if (mHour == Define.Time.MORNING) {
			mAnimalGroupController.SetupSierraActivate(true);
		}
		mAnimalGroupController.TryChangePatrolAnimalPattern(mHour, 0, mWeather, false);
	}
	
	public void ExecuteWhenSkipped() {
		if (mAnimalGroupController == null) {
			return;
		}

		if (mHour == Define.Time.MORNING) {
			mAnimalGroupController.SetupSierraActivate(true);
		}
		mAnimalGroupController.TryChangePatrolAnimalPattern(mHour, 0, mWeather, true);
	}

	public bool IsPermanent() {
		return false;
	}

	private AnimalGroupController mAnimalGroupController = null;
	private int mHour = 0;
	private Define.Weather.TypeEnum mWeather = Define.Weather.TypeEnum.Sunny;
}

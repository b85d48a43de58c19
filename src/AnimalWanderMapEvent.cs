/// <summary> 放牧地の動物が移動<summary>
public class AnimalWanderMapEvent : IScheduledEvent
{
    private AnimalGroupController mAnimalGroupController = null;
    /// <summary> 何時の移動か(センテンスで使用) </summary>
    private int mHour = 0;

    public AnimalWanderMapEvent(AnimalGroupController animal, int hour)
    {
        mAnimalGroupController = animal;
        mHour = hour;
    }

    public void Execute()
	{
		// With no controller the event does nothing, but it stays registered because IsPermanent
		// is always true.
		if(mAnimalGroupController == null)
        {
            return;
        }

        // Animals are treated as at night from hour 20 on, and earlier in rain, showers or a
        // disaster. For example, hour 14 in rain passes true, the same as hour 21 in clear
        // weather.
        bool isEvening = (mHour >= 20);//夜
        if(!isEvening)//夜意外
        {
            //悪天候
            Define.Weather.TypeEnum weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
            isEvening = (weather == Define.Weather.TypeEnum.Rainy || weather == Define.Weather.TypeEnum.Shower || weather == Define.Weather.TypeEnum.Disaster);
        }
		mAnimalGroupController.UpdateWanderMapAnimals(isEvening);
	}

    public void ExecuteWhenSkipped()
    {
        Execute();
    }

    public bool IsPermanent()
    {
        return true;
    }
}

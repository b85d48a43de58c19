/// <summary> 野菜進化演出無効化イベント </summary>
public class DisableGradeupLiquidEvent : IScheduledEvent
{
	private FarmPlayerController mPlayerController;

	/// <summary> コンストラクタ </summary>
	public DisableGradeupLiquidEvent( FarmPlayerController player )
	{
		mPlayerController = player;
	}

	/// <inheritdoc/>
	public void Execute()
	{
		// The log line is added only when the FarmTop UI is open as a FarmTopUIController, while
		// the effect is stopped either way.
		var uiCtrl = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.FarmTop ) as FarmTopUIController;
		if( uiCtrl != null )
		{
			uiCtrl.AddLogRequest( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0055 ), Define.Item.ID_GRADEUP_LIQUID );
		}
		mPlayerController.StopGradeupEffect();
	}

	/// <inheritdoc/>
	public void ExecuteWhenSkipped()
	{
		Execute();
	}

	/// <inheritdoc/>
	public bool IsPermanent()
	{
		// Non-permanent: the scheduler removes it at the end of the day.
		return false;
	}
}

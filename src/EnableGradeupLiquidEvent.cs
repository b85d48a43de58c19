/*
 * Execute does nothing. EndEvent starts the player's grade-up effect. If a CROP_HANDY gadget is in
 * use, it logs a narration line and schedules a DisableGradeupLiquidEvent for the moment the
 * gadget's time limit runs out. Without that gadget, the effect is stopped again at once.
 */
using UnityEngine;

public class EnableGradeupLiquidEvent : IScheduledEvent {
	public EnableGradeupLiquidEvent(FarmPlayerController player, DailyScheduler scheduler) {
		mPlayerController = player;
		mScheduler = scheduler;
	}

	public void Execute() {
	}
	
	public void EndEvent() {
		mPlayerController.PlayGradeupEffect ();
		UsingGadgetModel using_gadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget((int)Define.Item.ID.CROP_HANDY);
		if (using_gadget == null) {
			mPlayerController.StopGradeupEffect();
			return;
		}

		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0054), (int)Define.Item.ID.CROP_HANDY);
		}

		// The end time is UsedTime advanced by TimeLimit hours; for example, used at 9:30 with a
		// limit of 3, the disable event is registered for 12:30.
		TimeModel effect_time_end = new TimeModel(using_gadget.UsedTime);
		effect_time_end.AdvanceHours(using_gadget.TimeLimit);
		mScheduler.RegisterEvent(effect_time_end.Hour, effect_time_end.Minute, new DisableGradeupLiquidEvent(mPlayerController));
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}

	private FarmPlayerController mPlayerController = null;
	private DailyScheduler mScheduler = null;
}

/*
 * Ends the PUFLY_BRACELET effect: it removes the gadget and turns stamina consumption back on.
 * When a FarmTop UI controller is found, it logs a narration line with the item icon. The skipped
 * path does all of this too.
 */
using UnityEngine;

public class EnableStaminaConsumptionEvent : IScheduledEvent {
	public EnableStaminaConsumptionEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.PUFLY_BRACELET);
		SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.EnableConsumption();

		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0047), (int)Define.Item.ID.PUFLY_BRACELET);
		}
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}

/*
 * Ends the FOUR_LEAVES effect started by GoodLuckEvent by removing the gadget. When a FarmTop UI
 * controller is found, it logs a narration line with the item icon. Skipping runs the same code.
 */
using UnityEngine;

public class ReturnLuckEvent : IScheduledEvent {
	public ReturnLuckEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.FOUR_LEAVES);
		
		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0044), (int)Define.Item.ID.FOUR_LEAVES);
		}
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}

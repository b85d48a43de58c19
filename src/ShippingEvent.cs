/// <summary>
/// Scheduled event that calls AddRegisterItem, works out the shipping box's sales and adds them to
/// the player's money. When the farm top UI controller exists, it also logs a narration text
/// formatted with the sales, tagged with the money item ID. A skip runs it the same way.
/// </summary>
public class ShippingEvent : IScheduledEvent {
	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.AddRegisterItem();

		int sales = SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.CalculateSales();
		// 売上をプレイヤー所持金に入れる
		SingletonMonoBehaviour<UserManager>.Instance.User.Player.AddMoney(sales);

		var ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (ui_controller != null) {
			ui_controller.AddLogRequest(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0038), sales.ToString()), Define.Item.ID_MONEY);
		}
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return true;
	}
}

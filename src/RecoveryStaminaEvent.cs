/*
 * Holds two events. RecoveryStaminaEvent recovers stamina by the RICECAKE item's recovery value in
 * Execute. Its EndEvent only adds the feedback: a narration log, a RECOVERY_STAMINA effect on the
 * player and a sound. ReductionHeadEvent removes the BIG_MILLET gadget and calls ReductionHead on
 * the player.
 */
using UnityEngine;

internal class RecoveryStaminaEvent : IScheduledEvent {
	public RecoveryStaminaEvent() {
	}

	public void Execute() {
		// スタミナの回復は翌朝にしたいので、Execute()で回復して、
		// EndEvent()では効果終了ログだけ表示するようにしている。
		ItemMasterModel model = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem((int)Define.Item.ID.RICECAKE);
		// The amount comes straight from the item master, and the skipped path recovers too,
		// through Execute.
		SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.Recover(model.RecoveryValue);
	}

	public void EndEvent() {
		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0042), -1);
		}

		FarmPlayerController farm_player_controller = Object.FindObjectOfType<FarmPlayerController>();
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.ObjectResource.Effect.RECOVERY_STAMINA,
			delegate(EffectController effect) {
				if (effect == null) {
					return;
				}
				effect.transform.SetParent(farm_player_controller.transform, false);
				effect.Play(true, 0.0f);
			}
		);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(8000600);
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}

/// <summary>
/// Counterpart of HugeHeadEvent: removes the gadget it marked as used and calls ReductionHead on
/// the first FarmPlayerController found.
/// </summary>
public class ReductionHeadEvent : IScheduledEvent {
	public ReductionHeadEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.BIG_MILLET);

		FarmPlayerController player = Object.FindObjectOfType<FarmPlayerController>();
		player.ReductionHead();
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}

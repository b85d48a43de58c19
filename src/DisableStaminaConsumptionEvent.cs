/*
 * Execute marks the PUFLY_BRACELET gadget as used and turns stamina consumption off. EndEvent
 * gives the feedback: a narration log with the item icon, a CHANGE_STAMINA_CONSUMPTION effect on
 * the player and a sound. The skipped path reruns only Execute, so it shows no feedback.
 */
using UnityEngine;

public class DisableStaminaConsumptionEvent : IScheduledEvent {
	public DisableStaminaConsumptionEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseGadget((int)Define.Item.ID.PUFLY_BRACELET);
		SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.DisbleConsumption();
	}
	
	public void EndEvent() {
		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0046), (int)Define.Item.ID.PUFLY_BRACELET);
		}

		FarmPlayerController farm_player_controller = Object.FindObjectOfType<FarmPlayerController>();
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.ObjectResource.Effect.CHANGE_STAMINA_CONSUMPTION,
			delegate(EffectController effect) {
				// The effect comes through this factory callback; a null result is ignored.
				if (effect == null) {
					return;
				}
				// Because worldPositionStays is false, the effect keeps its local offset and moves
				// with the player.
				effect.transform.SetParent(farm_player_controller.transform, false);
				effect.Play(true, 0.0f);
			}
		);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.Sound.SE_FARM_EFFECT);
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return true;
	}
}

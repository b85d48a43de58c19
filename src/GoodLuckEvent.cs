/*
 * Execute marks the FOUR_LEAVES gadget as used. EndEvent gives the feedback: a narration log with
 * the item icon, a GOOD_LUCK effect parented to the player and a sound. The skipped path reruns
 * Execute only. ReturnLuckEvent is the counterpart that removes the gadget and logs its end.
 */
using UnityEngine;

internal class GoodLuckEvent : IScheduledEvent {
	public GoodLuckEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseGadget((int)Define.Item.ID.FOUR_LEAVES);
	}
	
	public void EndEvent() {
		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller != null) {
			farm_top_ui_controller.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0043), (int)Define.Item.ID.FOUR_LEAVES);
		}

		FarmPlayerController farm_player_controller = Object.FindObjectOfType<FarmPlayerController>();
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.ObjectResource.Effect.GOOD_LUCK,
			delegate(EffectController effect) {
				// A null effect from the factory callback is ignored; the log and sound still
				// happen.
				if (effect == null) {
					return;
				}
				// With worldPositionStays false, the effect keeps its local offset under the
				// player.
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
		return false;
	}
}

/*
 * Execute marks the CURSE gadget as used. EndEvent freezes the player, disables input and whites
 * out for 0.5 seconds. At full white it flips the main camera's post effect with InvertVertical,
 * then whites back in and restores control. DisableInvertOilEvent undoes the flip with
 * CorrectVertical.
 */
using UnityEngine;

public class EnableInvertOilEvent : IScheduledEvent {
	public EnableInvertOilEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseGadget((int)Define.Item.ID.CURSE);
	}
	
	public void EndEvent() {
		// With no main camera, there is no freeze, no fade and no flip.
		if (Camera.main == null) {
			return;
		}
		FarmPlayerController player = Object.FindObjectOfType<FarmPlayerController>();
		player.IsFreeze = true;
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		SingletonMonoBehaviour<FadeManager>.Instance.WhiteOut(
			0.5f,
			delegate() {
				if (Camera.main != null) {
					TopPostEffectController top_post_effect_controller = Camera.main.gameObject.GetComponent<TopPostEffectController>();
					if (top_post_effect_controller != null) {
						top_post_effect_controller.InvertVertical();
					}
				}

				SingletonMonoBehaviour<FadeManager>.Instance.WhiteIn(
					0.5f,
					delegate() {
						player.IsFreeze = false;
						SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
					}
				);
			}
		);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.Sound.SE_FARM_CURSE_FADE);
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}

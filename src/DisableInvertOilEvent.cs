/*
 * Removes the CURSE gadget and puts the main camera's post effect back with CorrectVertical. While
 * a fade is already running, Execute applies this at once through ExecuteWhenSkipped and only
 * plays the sound. Otherwise it freezes the player, disables input and whites out for 0.5 seconds.
 * At full white it removes the gadget and corrects the view, then whites back in. The white-in
 * callback unfreezes the player and enables input again.
 */
using UnityEngine;

public class DisableInvertOilEvent : IScheduledEvent {
	public DisableInvertOilEvent() {
	}

	public void Execute() {
		// Without a main camera, Execute does nothing at all, and the gadget stays in use.
		if (Camera.main == null) {
			return;
		}
		// During a running fade, the effect is applied straight away, with no white-out of its
		// own.
		if (SingletonMonoBehaviour<FadeManager>.Instance.IsFading) {
			ExecuteWhenSkipped();
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.Sound.SE_FARM_CURSE_FADE);
			return;
		}
		FarmPlayerController player = Object.FindObjectOfType<FarmPlayerController>();
		player.IsFreeze = true;
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		SingletonMonoBehaviour<FadeManager>.Instance.WhiteOut(
			0.5f,
			delegate() {
				SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.CURSE);
				// With no main camera there is nothing to correct, but the white-in still runs.
				if (Camera.main != null) {
					TopPostEffectController top_post_effect_controller = Camera.main.gameObject.GetComponent<TopPostEffectController>();
					if (top_post_effect_controller != null) {
						top_post_effect_controller.CorrectVertical();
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
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.CURSE);
		if (Camera.main == null) {
			return;
		}
		TopPostEffectController top_post_effect_controller = Camera.main.gameObject.GetComponent<TopPostEffectController>();
		if (top_post_effect_controller != null) {
			top_post_effect_controller.CorrectVertical();
		}
	}

	public bool IsPermanent() {
		return false;
	}
}

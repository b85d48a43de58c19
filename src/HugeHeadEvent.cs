/*
 * Execute marks the BIG_MILLET gadget as used. EndEvent disables input, places a HUGE_HEAD effect
 * at the player's position, plays a sound and calls HugeHead on the player. ReductionHeadEvent is
 * the counterpart.
 */
using UnityEngine;

public class HugeHeadEvent : IScheduledEvent {
	public HugeHeadEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseGadget((int)Define.Item.ID.BIG_MILLET);
	}
	
	public void EndEvent() {
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

		FarmPlayerController farm_player_controller = Object.FindObjectOfType<FarmPlayerController>();
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.ObjectResource.Effect.HUGE_HEAD, 
			delegate(EffectController effect) {
				if (effect == null) {
					return;
				}
				// The effect is only stored once the factory delivers a non-null one, so mEffect
				// stays null otherwise.
				mEffect = effect;
				mEffect.SetPosition(farm_player_controller.transform.position);
				mEffect.Play(true, 0.0f);
			}
		);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(8000600);
		farm_player_controller.HugeHead(HUGE_HEAD_TIME_DIFFERENCE);
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}

	private EffectController mEffect = null;

	private static readonly float HUGE_HEAD_TIME_DIFFERENCE = 0.7f;
}

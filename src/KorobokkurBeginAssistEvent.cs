/*
 * For each korobokkur that is assisting, switches its NPC to the assist work AI. The skipped path
 * passes true to ChangeAI instead of false. A null korobokkur list does nothing.
 */
using UnityEngine;

public class KorobokkurBeginAssistEvent : IScheduledEvent {
	public KorobokkurBeginAssistEvent(UserModel user, NpcGroupController npc) {
		mUser = user;
		mNpcGroupController = npc;
	}

	public void Execute() {
		SetupAIs(false);
	}
	
	public void ExecuteWhenSkipped() {
		SetupAIs(true);
	}

	public bool IsPermanent() {
		return true;
	}

	private void SetupAIs(bool when_skipped) {
		KorobokkurModel[] korobokkurs = mUser.GetAllKorobokkur();
		if (korobokkurs == null) {
			return;
		}
		for (int i = 0; i < korobokkurs.Length; i++) {
			if (korobokkurs[i].IsAssisting) {
				mNpcGroupController.ChangeAI(korobokkurs[i].NpcId, korobokkurs[i].AssistWorkAIId, when_skipped);
			}
		}
	}

	private UserModel mUser = null;
	private NpcGroupController mNpcGroupController = null;
}

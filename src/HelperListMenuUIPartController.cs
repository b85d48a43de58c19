/*
 * Fills the helper list page on its first Initialize. It sets every placeholder name text,
 * collects the user's korobokkur models and looks up each one's NpcModel by NpcId, then hands the
 * pairs to the item controllers in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperListMenuUIPartController : MenuContentUIPartController {
	[SerializeField]
	private Text[] mUnknownHelperNameTexts = null;
	[SerializeField]
	private HelperListItemController[] mHelperListItemControllers = null;

	public override bool UseInputAssist {
		get {
			return false;
		}
	}

	/// <summary>
	/// The IsInitialized guard makes repeat calls do nothing until base.Initialize has run.
	/// </summary>
	public override void Initialize() {
		if (IsInitialized){
			return;
		}

		if (mUnknownHelperNameTexts != null) {
			for (int i = 0; i < mUnknownHelperNameTexts.Length; ++i) {
				mUnknownHelperNameTexts[i].text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032);
			}
		}

		KorobokkurModel[] korobokkurs = SingletonMonoBehaviour<UserManager>.Instance.User.GetAllKorobokkur();
        // Kept parallel to korobokkurs, so index i in both arrays describes the same helper.
        NpcModel[] npcs = new NpcModel[korobokkurs.Length];
        for (int i = 0; i < korobokkurs.Length; ++i) {
            npcs[i] = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(korobokkurs[i].NpcId);
        }
        SetHelpers(npcs, korobokkurs);

        base.Initialize();
	}

    /// <summary>
    /// Each item controller is initialized and given the pair at its own index; slots past the end
    /// of either array receive null for that part.
    /// </summary>
    public void SetHelpers(NpcModel[] npcs, KorobokkurModel[] korobokkurs){
		if (mHelperListItemControllers == null) {
			return;
		}

		for (int i = 0; i < mHelperListItemControllers.Length; ++i) {
            mHelperListItemControllers[i].Initialize();
            mHelperListItemControllers[i].SetHelper(i < npcs.Length ? npcs[i] : null, i < korobokkurs.Length ? korobokkurs[i] : null);
        }
    }
}

/*
 * Shows the villager list. Initialize builds the list part from the user's NPCs, wiring its submit
 * and cancel actions to the two callbacks below, then adds a two-row button guide under the part's
 * ButtonIndoParentTransform. Choosing a villager stores it on the user as the search target;
 * cancelling removes the tool gadget in use.
 */
using UnityEngine;
/// <summary>
/// 村人リストUIのコントローラ
/// </summary>
public class VillagerListUIController : UIController {
	/// <summary>
	/// One array serves as both the row count for the button guide and its button ids, so its order
	/// must match the text order in Initialize: SUBMIT with ID_0000_0002, CANCEL with ID_0000_0004.
	/// </summary>
	private static readonly int[] USE_BUTTON_INFO = new int[]{ SUBMIT_BUTTON, CANCEL_BUTTON };
	public class Argument : UIArgument {
		public Transform FarmContentsTransform = null;
		public Argument(Transform transform){
			FarmContentsTransform = transform;
		}
	}
	/// <summary>
	/// 村人リストUIのController
	/// </summary>
	private VillagerListUIPartController	mVillagerListUIPartController;
	private ButtonInformationController		mButtonInfo;
	#region VirtualMethods
	public override void Initialize ( UIArgument arg ){
		// 村人リストUIのPart
		mVillagerListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.GadgetVillagerList, transform ) as VillagerListUIPartController;
		AttachUIParts( mVillagerListUIPartController );
		RegisterActionTargetUIPart ( mVillagerListUIPartController );

		// 村人リストUIPartの初期化
		if ( mVillagerListUIPartController != null ){
			mVillagerListUIPartController.Initialize(
				SingletonMonoBehaviour<UserManager>.Instance.User.Npcs,
				SubmitActionCallback,
                CancenlActionCallback
				);
		}

		mButtonInfo = new ButtonInformationController(
			mVillagerListUIPartController.ButtonIndoParentTransform,
			USE_BUTTON_INFO.Length
			);
		if ( mButtonInfo != null ){
			string[] texts = new string[]{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(
					Define.Text.Common.ID_0000_0002
				),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(
					Define.Text.Common.ID_0000_0004
				)
			};
			mButtonInfo.SetButtonInformations(
				texts,
				USE_BUTTON_INFO
				);
		}
	}
	#endregion // VirtualMethods
	/// <summary>
	/// キーが押された場合のコールバック
	/// </summary>
	private void SubmitActionCallback( NpcModel npc ){
		// 選択した村人の愛犬を探すためにコントローラにわたす
		SingletonMonoBehaviour<UserManager>.Instance.User.SetSearchNpc( npc );
	}
    /// <summary>
    /// キャンセルが押された場合のコールバック
    /// </summary>
    private void CancenlActionCallback() {
        // Cancelling clears the gadget the user is currently using, with no confirmation step
        // here.
        SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget();
    }
}

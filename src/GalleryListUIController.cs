/// <summary>
/// Gallery list screen: it creates the list part and a button grid and registers the list for
/// input. Choosing an entry opens the Gallery UI for that id through SubmitActionCallback.
/// </summary>
public class GalleryListUIController : UIController
{
	private GalleryListUIPartController mGalleryListController;
	private ButtonGridUIPartController mButtonGrid;
	/// <summary>
	/// Paired by position with the two button texts built in Initialize: submit first, cancel
	/// second.
	/// </summary>
	private static readonly int[] USE_BUTTON_INFO = new[] { SUBMIT_BUTTON, CANCEL_BUTTON };

	public override void Initialize(UIArgument arg)
	{
		mGalleryListController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.GalleryList, base.transform) as GalleryListUIPartController;
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
		AttachUIParts(mGalleryListController);
		RegisterActionTargetUIPart(mGalleryListController);

		if (mGalleryListController != null)
		{
			mGalleryListController.Initialize(SubmitActionCallback);
		}

		if (mButtonGrid != null)
		{
			mButtonGrid.Initialize();

			string[] button_name = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0046),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
			};

			mButtonGrid.SetButtonInformations(button_name, USE_BUTTON_INFO);
		}
	}

	private void SubmitActionCallback(int id)
	{
		// The id reported by the list becomes the EventId read by GalleryUIController.
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Gallery, new GalleryUIController.Argument(id));
	}
}

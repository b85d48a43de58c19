/// <summary>
/// Shows a gadget acquisition screen. Initialize creates the GadgetGet part, makes it the input
/// target and passes it the argument's item ids and name, or nulls for both when no Argument is
/// given. Any button press closes the screen.
/// </summary>
public class GadgetGetUIController : UIController
{
	public class Argument : UIArgument
	{
		public Argument(int[] item_ids, string name)
		{
			ItemIds = item_ids;
			Name = name;
		}

		public int[] ItemIds { get; private set; }

		public string Name { get; private set; }
	}

	private GadgetGetUIPartController mGadgetGet;

	public override void Initialize(UIArgument arg)
	{
		mGadgetGet = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.GadgetGet, base.transform) as GadgetGetUIPartController;
		AttachUIParts(mGadgetGet);
		RegisterActionTargetUIPart(mGadgetGet);

		int[] itemIds = null;
		string name = null;

		GadgetGetUIController.Argument args = arg as GadgetGetUIController.Argument;

		if (args != null)
		{
			itemIds = args.ItemIds;
			name = args.Name;
		}

		if (mGadgetGet != null)
		{
			mGadgetGet.Initialize(itemIds, name);
		}
	}

	public override void InputButtonDownCallback(InputButtonModel buttons)
	{
		// Any button-down closes this UI; which button was pressed is not checked.
		SingletonMonoBehaviour<UIManager>.Instance.Pop();
	}
}

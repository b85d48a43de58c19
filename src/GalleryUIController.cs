/*
 * Full-screen gallery viewer that scrolls left and right through entries and shows a button hint
 * grid. Initialize passes the event id to the gallery part, using -1 when no Argument is given.
 * Update counts the time since the last press and hides the grid after BUTTON_INFO_VISIBLE_TIME.
 * The next press only shows the grid again. UpdateButtonGrid leaves out whichever scroll hint
 * cannot be used at either end of the list.
 */
using UnityEngine;

public class GalleryUIController : UIController
{
	public class Argument : UIArgument
	{
		private int mEventId;

		public Argument(int id)
		{
			mEventId = id;
		}

		public int EventId { get { return mEventId; } }
	}

	private GalleryUIPartController mGalleryController;
	private ButtonGridUIPartController mButtonGrid;

	private static readonly int LEFT_SCROLL_BUTTON = 3;
	private static readonly int RIGHT_SCROLL_BUTTON = 4;
	/// <summary>
	/// Order matches the three texts in Initialize: left label, cancel label, right label.
	/// </summary>
	private static readonly int[] USE_BUTTON_INFO = new[] { LEFT_SCROLL_BUTTON, CANCEL_BUTTON, RIGHT_SCROLL_BUTTON };
	private static readonly float BUTTON_INFO_VISIBLE_TIME = 2.0f;

	/// <summary>
	/// Seconds since the last button press; every press resets it to zero.
	/// </summary>
	private float mDeltaTime;
	/// <summary>
	/// True while the button grid is shown; Update sets it false when it hides the grid.
	/// </summary>
	private bool mIsInput;

	public override void Initialize(UIArgument arg)
	{
		mGalleryController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Gallery, base.transform) as GalleryUIPartController;
		mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
		AttachUIParts(mGalleryController);
		RegisterActionTargetUIPart(mGalleryController);

		// -1 is kept when no Argument is given and is passed to the gallery part unchanged.
		int id = -1;

		GalleryUIController.Argument args = arg as GalleryUIController.Argument;
		if (args != null)
		{
			id = args.EventId;
		}
		if (mButtonGrid != null)
		{
			mButtonGrid.Initialize();
			string[] button_name = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048),
			};

			mButtonGrid.SetButtonInformations(button_name, USE_BUTTON_INFO);
		}

		if (mGalleryController != null && mButtonGrid != null)
		{
			mGalleryController.Initialize(id);
		}

		mDeltaTime = 0f;
		mIsInput = true;

		UpdateButtonGrid();
	}

	public override void InputButtonDownCallback(InputButtonModel buttons)
	{
		if (mGalleryController == null || mButtonGrid == null)
		{
			return;
		}

		// Every press restarts the hide timer, including a press that is swallowed below.
		mDeltaTime = 0f;

		// If the grid was hidden, the first press only shows it again and returns without being
		// passed on, so scrolling takes a second press.
		if (!mIsInput)
		{
			SystemUtility.Activate(mButtonGrid);
			mIsInput = true;
			return;
		}

		base.InputButtonDownCallback(buttons);

		// The two checks are separate ifs, so a press holding both scroll buttons tries both
		// scrolls.
		if (buttons.Has(LEFT_SCROLL_BUTTON))
		{
			// The grid is rebuilt only when a scroll happened, because only then can ShowIndex
			// change.
			if (mGalleryController.TryLeftScroll())
			{
				UpdateButtonGrid();
			}
		}

		if (buttons.Has(RIGHT_SCROLL_BUTTON))
		{
			if (mGalleryController.TryRightScroll())
			{
				UpdateButtonGrid();
			}
		}
	}

	private void Update()
	{
		mDeltaTime += Time.deltaTime;
		// With a limit of 2.0, the grid hides on the first frame where the summed deltaTime since
		// the last press reaches 2.0. Clearing mIsInput stops this from repeating every frame.
		if (mDeltaTime >= BUTTON_INFO_VISIBLE_TIME && mIsInput)
		{
			SystemUtility.Deactivate(mButtonGrid);
			mIsInput = false;
		}
	}

	private void UpdateButtonGrid()
	{
		// Index 0 drops the left hint, and the last index (ShowGalleryListCount - 1) drops the
		// right hint. For example, with 5 entries, index 0 takes this branch, 4 takes the next,
		// and 1 to 3 show all three. With a single entry, index 0 takes this branch.
		if (mGalleryController.ShowIndex == 0)
		{
			string[] button_name = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048)
			};

			int[] button_type = new int[]
			{
				CANCEL_BUTTON,
				RIGHT_SCROLL_BUTTON
			};

			mButtonGrid.SetButtonInformations(button_name, button_type);
		}
		else if (mGalleryController.ShowGalleryListCount - 1 == mGalleryController.ShowIndex)
		{
			string[] button_name = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
			};

			int[] button_type = new int[]
			{
				LEFT_SCROLL_BUTTON,
				CANCEL_BUTTON
			};

			mButtonGrid.SetButtonInformations(button_name, button_type);
		}
		else
		{
			string[] button_name = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048)
			};

			mButtonGrid.SetButtonInformations(button_name, USE_BUTTON_INFO);
		}
	}
}

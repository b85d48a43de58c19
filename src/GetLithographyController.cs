/*
 * Action point for one lithography. It gets its GetLithographyCommand only if the unlocking event
 * is finished and that lithography has not been collected yet.
 */
using UnityEngine;

public class GetLithographyController : CustomActionPointController
{
	public enum ToolTypeEnum
	{
		/// <summary>
		/// None has the value -1, so Cultivating starts at 0.
		/// </summary>
		None=-1,
		Cultivating,
		Breaking,
		Cutting,
		Mining,
		Brushing,
	}

	//========================================

	[SerializeField]
	private int mId;

	[SerializeField]
	private ToolTypeEnum mToolType=ToolTypeEnum.None;

	//========================================

	public GetLithographyController ()
	{
	}
	//========================================

	private void Awake ()
	{
		// Checked once in Awake; after a pickup, the command's own IsValid is what keeps it from
		// running again.
		if
		(
			!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.GETABLE_LITHOGRAPHY_EVENT_ID)
			|| SingletonMonoBehaviour<UserManager>.Instance.User.IsGotLithography(mId)
		)
		{
			return;
		}

		mCommands=new ICommand[]
		{
			new GetLithographyCommand(mId,mToolType),
		};
	}
}

/*
 * Sign point whose text depends on the in-game day of the week. GetSignIds picks one of seven
 * inspector-set arrays from the user's current time. The LookSignCommand built in Awake calls it
 * on every validation and execution, so the shown text follows the day without rebuilding the
 * command.
 */
using UnityEngine;

public class DailySignController : CustomActionPointController, ISignController
{
	[SerializeField]
	private int[] mSundaySignIds;

	[SerializeField]
	private int[] mMondaySignIds;

	[SerializeField]
	private int[] mTuesdaySignIds;

	[SerializeField]
	private int[] mWednesdaySignIds;

	[SerializeField]
	private int[] mThursdaySignIds;

	[SerializeField]
	private int[] mFridaySignIds;

	[SerializeField]
	private int[] mSaturdaySignIds;

	[SerializeField]
	private Define.UI.Talk.WindowLocationTypeEnum mWindowLocationType;

	public Define.UI.Talk.WindowLocationTypeEnum WindowLocationType
	{
		get { return mWindowLocationType; }
	}

	public DailySignController()
	{
	}

	public int[] GetSignIds()
	{
		switch (SingletonMonoBehaviour<UserManager>.Instance.User.Time.DayOfWeek)
		{
			case Define.Time.DayOfWeek.Sunday: return mSundaySignIds;
			case Define.Time.DayOfWeek.Monday: return mMondaySignIds;
			case Define.Time.DayOfWeek.Tuesday: return mTuesdaySignIds;
			case Define.Time.DayOfWeek.Wednesday: return mWednesdaySignIds;
			case Define.Time.DayOfWeek.Thursday: return mThursdaySignIds;
			case Define.Time.DayOfWeek.Friday: return mFridaySignIds;
			case Define.Time.DayOfWeek.Saturday: return mSaturdaySignIds;
		}
		// Reached only when DayOfWeek holds a value outside the seven cases;
		// LookSignCommand.IsValid then treats the sign as having nothing to show.
		return null;
	}

	private void Awake()
	{
		mCommands = new ICommand[]
		{
			new LookSignCommand(this),
		};
	}
}

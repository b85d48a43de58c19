/*
 * Builds a label from the user's current season, day, weekday and zero-padded hour and minute,
 * using a format string from the text master. The label is refreshed whenever UpdateText is
 * called.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CurrentTimeUIPartController : UIPartController
{
	[SerializeField]
	private Text mText;

	/// <summary>
	/// Reused across calls. Setting Length to 0 clears it without allocating a new builder.
	/// </summary>
	private StringBuilder mStringBuilder = new StringBuilder();

	public void Initialize()
	{
		UpdateText();
	}

	public void UpdateText()
	{
		TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		mStringBuilder.Length = 0;
		mStringBuilder.AppendFormat(
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1002_0000),
			TextUtility.SeasonToText(time.OriginalSeason),
			time.Day,
			TextUtility.DayOfWeekToText(time.DayOfWeek),
			time.Hour.ToString("00"),
			time.Minute.ToString("00")
		);

		// The string is still formatted when no label is assigned; only the assignment is skipped.
		if(mText != null)
		{
			mText.text = mStringBuilder.ToString();
		}
	}
}

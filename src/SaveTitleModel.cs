/*
 * Keeps the summary for each of four save slots, plus a few global flags, as Unity-serialized
 * data. Overwrite fills one slot. It records that slot as the latest, then builds the farm date,
 * save date and play time strings from localized format texts. It stores those strings at that
 * index, together with the farm name and clear flag, so the arrays hold finished text rather than
 * raw times.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveTitleModel : INullableModel
{
	[SerializeField]
	private int mLatestSlot = 0;
	[SerializeField]
	private int mLatestDataSeason;
	[SerializeField]
	private bool mIsAfterGameCleared = false;
	[SerializeField]
	private bool mEndUserLicenseAgreement = false;
	[SerializeField]
	private string[] mFarmNames = new string[4];
	[SerializeField]
	private string[] mFarmTimes = new string[4];
	[SerializeField]
	private string[] mSaveTimes = new string[4];
	[SerializeField]
	private string[] mPlayTimes = new string[4];
	[SerializeField]
	private bool[] mIsGameCleareds = new bool[4];


	/// <summary>
	/// Scratch buffer shared by the three formatting steps in Overwrite. It has no SerializeField,
	/// so Unity does not save it, and each step empties it with Length = 0 before appending.
	/// </summary>
	private System.Text.StringBuilder mStringBuilder = new System.Text.StringBuilder();

	public string[] FarmNames { get { return this.mFarmNames; } }
	public string[] FarmTimes { get { return this.mFarmTimes; } }
	public string[] SaveTimes { get { return this.mSaveTimes; } }
	public string[] PlayTimes { get { return this.mPlayTimes; } }
	public bool[] IsGameCleareds { get { return this.mIsGameCleareds; } }
	public int LatestSlot { get { return this.mLatestSlot; } }       // 最後に関連したスロット番号のため、必ずしも最後のプレイ・セーブに使用したスロットというわけではない
	public int LatestDataSeason { get { return this.mLatestDataSeason; } }
	public bool IsAfterGameCleared { get { return this.mIsAfterGameCleared; } }
	public bool EndUserLicenseAgreement { get { return this.mEndUserLicenseAgreement; } }

	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel(){
	}

	public void Overwrite( Define.System.Save.SlotEnum slot, string farm_name, TimeModel farm_time, DateTime save_time, double play_time, bool is_game_cleared )
	{
		// The slot is recorded first because every following write indexes the arrays through
		// LatestSlot, and the slot's integer value must lie between 0 and 3 for the four-element
		// arrays.
		UpdateLatestSlot( slot );
		this.mFarmNames[ this.LatestSlot ] = farm_name;

		this.mStringBuilder.Length = 0;
		this.mStringBuilder.AppendFormat( MasterManager.Instance.TextMaster.GetText( Define.Text.UI.ID_1201_0005 ), farm_time.Year, TextUtility.SeasonToText( farm_time.OriginalSeason ), farm_time.Day, farm_time.Hour, farm_time.Minute );
		this.mFarmTimes[ this.LatestSlot ] = this.mStringBuilder.ToString();
		
		this.mStringBuilder.Length = 0;
		this.mStringBuilder.AppendFormat( MasterManager.Instance.TextMaster.GetText( Define.Text.UI.ID_1201_0006 ), save_time );
		this.mSaveTimes[ this.LatestSlot ] = this.mStringBuilder.ToString();
		
		int hour = 0;
		int minutes = 0;
		this.mStringBuilder.Length = 0;
		ConvertPlayTime( play_time, out hour, out minutes );
		this.mStringBuilder.AppendFormat( MasterManager.Instance.TextMaster.GetText( Define.Text.UI.ID_1201_0007 ), hour, minutes );
		this.mPlayTimes[ this.LatestSlot ] = this.mStringBuilder.ToString();
		
		this.mIsGameCleareds[ this.LatestSlot ] = is_game_cleared;

		// Only this field keeps the season as a number; the farm time itself is stored as
		// formatted text.
		this.mLatestDataSeason = (int)farm_time.OriginalSeason;
		
   	}

	public void UpdateLatestSlot( Define.System.Save.SlotEnum slot )
	{
		this.mLatestSlot = (int)slot;
	}

	public void SetIsAfterGameCleared( bool is_game_cleared )
	{
		this.mIsAfterGameCleared = is_game_cleared;
	}

	void ConvertPlayTime( double time, out int hour, out int minutes )
	{
		// The cast applies to time before dividing, so fractions are dropped: 7384.9 becomes 7384,
		// which gives 123 total minutes, then hour 2 and minutes 3.
		minutes = (int)time / 60;
		hour = minutes / 60;
		minutes = minutes - ( hour * 60 );
	}

	/// <summary>
	/// エンドユーザー使用許諾条件に同意したかどうかのフラグを立てる
	/// </summary>
	/// <param name="is_agree"></param>
	public void SetEndUserLicenseAgreement( bool is_agree )
	{
		this.mEndUserLicenseAgreement = is_agree;
	}
}

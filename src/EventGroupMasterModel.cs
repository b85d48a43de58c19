/*
 * Holds an event group's id, the text table id of its name and its icon id, copied unchanged from
 * the group data struct.
 */
using UnityEngine;

public class EventGroupMasterModel : IMasterModel {

	private readonly int mId;		// グループID
	private readonly int mNameId;	// グループ名がテキストテーブルに登録されているID
	private readonly int mIconId;	// アイコンID

	/// <summary>
	/// 定義データ
	/// </summary>
	public EventGroupMasterModel( CEventGroupData.SEventGroupData event_group )
	{
		mId          = event_group.mGroupId;
		mNameId      = event_group.mNameId;
		mIconId      = event_group.mIconId;
	}

	// ID
	public int Id{ get{ return mId; } }
	// グループ名がテキストテーブルに登録されているID
	public int NameId{ get{ return mNameId; } }
	// アイコンID
	public int IconId{ get{ return mIconId; } }
}

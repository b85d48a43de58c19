using UnityEngine;

/// <summary>
/// One cooking tool; every field refers to another table by ID.
/// </summary>
public class CookingToolMasterModel : IMasterModel
{
	private readonly int mId;				//!< クッキング道具ID
	private readonly int mNameId;		//!< 名称ID
	private readonly int mDescriptionId;//!< 説明文ID
	private readonly int mAnchorId;	//!< 表示位置ID
	private readonly int mSoundId;	//!< サウンドID
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CookingToolMasterModel( CCookingToolData.SCookingToolData cooking_tool )
	{
		mId = cooking_tool.mId;
		mNameId = cooking_tool.mNameId;
		mDescriptionId = cooking_tool.mDescriptionId;
		mAnchorId = cooking_tool.mAnchorId;
		mSoundId = cooking_tool.mSoundId;
	}
	/// <summary>
	/// クッキング道具ID取得
	/// </summary>
	public int Id{ get{ return mId; } }
	/// <summary>
	/// 名称ID取得
	/// </summary>
	public int NameId{ get{ return mNameId; } }
	/// <summary>
	/// 説明文ID取得
	/// </summary>
	public int DescriptionId{ get{ return mDescriptionId; } }
	/// <summary>
	/// 表示位置ID取得
	/// </summary>
	public int AnchorId{ get{ return mAnchorId; } }
	/// <summary>
	/// サウンドID取得
	/// </summary>
	public int SoundId{ get{ return mSoundId; } }
}

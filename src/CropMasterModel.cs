using UnityEngine;

/// <summary>
/// One growable crop, read as given with no checks.
/// </summary>
public class CropMasterModel : IMasterModel
{
	private readonly int mId;				//!< 育成植物ID
	private readonly int mNameId;		//!< 名称ID
	private readonly int mHarvestCount;		//!< 収穫個数
	private readonly int mStep;		//!< ステップ数
	private readonly int mReduceStep;	//!< 軽減ステップ数
	private readonly int mHarvestDays;//!< 収穫日数
	/// <summary>
	/// Stored as a single int, unlike the per-season flags used by the AI entries.
	/// </summary>
	private readonly int mSeason;		//!< 育成可能季節
	private readonly bool mCanReap;	//!< 育ち終わった作物放置で枯れるか
	private readonly int mAtlasId;//!< アイテムアトラスID
	private readonly int mSpriteId;//!< アイテムスプライトID
	private readonly int mItemId;	//!< アイテムID
	private readonly int mSeedItemId;	//!< 使用種アイテムID
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CropMasterModel( CCropData.SCropData crop )
	{
		mId = crop.mCropId;
		mNameId = crop.mNameId;
		mHarvestCount = crop.mHarvestCount;
		mStep = crop.mStep;
		mReduceStep = crop.mReduceStep;
		mHarvestDays = crop.mHarvestDays;
		mSeason = crop.mSeason;
		mCanReap = crop.mCanReap;
		mAtlasId = crop.mAtlasId;
		mSpriteId = crop.mSpriteId;
		mItemId = crop.mItemId;
		mSeedItemId = crop.mSeedItemId;
	}
	/// <summary>
	/// 育成植物ID取得
	/// </summary>
	public int Id{ get{ return mId; } }
	/// <summary>
	/// 名称ID取得
	/// </summary>
	public int NameId{ get{ return mNameId; } }
	/// <summary>
	/// 収穫個数取得
	/// </summary>
	public int HarvestCount{ get{ return mHarvestCount; } }
	/// <summary>
	/// ステップ数取得
	/// </summary>
	public int Step{ get{ return mStep; } }
	/// <summary>
	/// 軽減ステップ数取得
	/// </summary>
	public int ReduceStep{ get{ return mReduceStep; } }
	/// <summary>
	/// 収穫日数取得
	/// </summary>
	public int HarvestDays{ get{ return mHarvestDays; } }
	/// <summary>
	/// 育成可能季節取得
	/// </summary>
	public int Season{ get{ return mSeason; } }
	/// <summary>
	/// 育ち終わった作物放置で枯れるか取得
	/// </summary>
	public bool CanReap{ get{ return mCanReap; } }
	/// <summary>
	/// アイテムアトラスID取得
	/// </summary>
	public int AtlasId{ get{ return mAtlasId; } }
	/// <summary>
	/// アイテムスプライトID取得
	/// </summary>
	public int SpriteId{ get{ return mSpriteId; } }
	/// <summary>
	/// アイテムID取得
	/// </summary>
	public int ItemId{ get{ return mItemId; } }
	/// <summary>
	/// 使用種アイテムID取得
	/// </summary>
	public int SeedItemId{ get{ return mSeedItemId; } }
}

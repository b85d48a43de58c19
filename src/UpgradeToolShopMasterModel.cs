// 道具屋アップグレードマスターデータのモデル
public class UpgradeToolShopMasterModel : IMasterModel
{
	/// <summary>
	/// Every field is readonly and set only in the constructor, so an instance keeps the values of
	/// one master data row unchanged for its lifetime.
	/// </summary>
	private readonly int	mId;
	private readonly int	mItemId;
	/// <summary>
	/// The material ids 1 to 5 pair by number with mMaterialNum1 to mMaterialNum5, so slot N's
	/// required count is in MaterialNumN.
	/// </summary>
	private readonly int	mMaterialItemId1;
	private readonly int	mMaterialItemId2;
	private readonly int	mMaterialItemId3;
	private readonly int	mMaterialItemId4;
	private readonly int	mMaterialItemId5;
	private readonly int	mMaterialNum1;
	private readonly int	mMaterialNum2;
	private readonly int	mMaterialNum3;
	private readonly int	mMaterialNum4;
	private readonly int	mMaterialNum5;
	/// <summary>
	/// The money price and the event id sit beside the materials as further values of the same row.
	/// </summary>
	private readonly int	mPrice;
	private readonly int	mEventId;

	public UpgradeToolShopMasterModel( CUpgradeToolShopData.SUpgradeToolShopData upgrade_tool_shop )
	{
		// Copies each field of the source struct one to one with no check or conversion, so an id
		// or count left empty in the data comes through as stored.
		mId					= upgrade_tool_shop.mId;
		mItemId				= upgrade_tool_shop.mItemId;
		mMaterialItemId1	= upgrade_tool_shop.mMaterialItemId1;
		mMaterialItemId2	= upgrade_tool_shop.mMaterialItemId2;
		mMaterialItemId3	= upgrade_tool_shop.mMaterialItemId3;
		mMaterialItemId4	= upgrade_tool_shop.mMaterialItemId4;
		mMaterialItemId5	= upgrade_tool_shop.mMaterialItemId5;
		mMaterialNum1		= upgrade_tool_shop.mMaterialNum1;
		mMaterialNum2		= upgrade_tool_shop.mMaterialNum2;
		mMaterialNum3		= upgrade_tool_shop.mMaterialNum3;
		mMaterialNum4		= upgrade_tool_shop.mMaterialNum4;
		mMaterialNum5		= upgrade_tool_shop.mMaterialNum5;
		mPrice				= upgrade_tool_shop.mPrice;
		mEventId			= upgrade_tool_shop.mEventId;
	}

	// ID
	public int Id
	{
		get{ return this.mId; }
	}

	// ItemID
	public int ItemId
	{
		get{ return this.mItemId; }
	}

	// 素材道具ID1
	public int MaterialItemId1
	{
		// Each getter returns its field directly, and no accessor combines the five slots into a
		// list, so callers read the id and count slots one by one.
		get{ return this.mMaterialItemId1; }
	}

	// 素材道具ID2
	public int MaterialItemId2
	{
		get{ return this.mMaterialItemId2; }
	}

	// 素材道具ID3
	public int MaterialItemId3
	{
		get{ return this.mMaterialItemId3; }
	}

	// 素材道具ID4
	public int MaterialItemId4
	{
		get{ return this.mMaterialItemId4; }
	}

	// 素材道具ID5
	public int MaterialItemId5
	{
		get{ return this.mMaterialItemId5; }
	}

	// 素材道具ID1の要求数
	public int MaterialNum1
	{
		get{ return this.mMaterialNum1; }
	}

	// 素材道具ID2の要求数
	public int MaterialNum2
	{
		get{ return this.mMaterialNum2; }
	}

	// 素材道具ID3の要求数
	public int MaterialNum3
	{
		get{ return this.mMaterialNum3; }
	}

	// 素材道具ID4の要求数
	public int MaterialNum4
	{
		get{ return this.mMaterialNum4; }
	}

	// 素材道具ID5の要求数
	public int MaterialNum5
	{
		get{ return this.mMaterialNum5; }
	}

	// マネー
	public int Price
	{
		get{ return this.mPrice; }
	}

	// イベントID
	public int EventId
	{
		get{ return this.mEventId; }
	}
}

using UnityEngine;

/// <summary>
/// One cooking recipe: the item made, the tool used, and up to five material slots, each with an
/// item ID and a food group.
/// </summary>
public class CookingRecipeMasterModel : IMasterModel
{
	private readonly int mId;								//!< クッキングレシピデータId
	private readonly int mItemId;						//!< 生成アイテムID
	private readonly int mCookingToolId;		//!< 使用クッキング道具ID
	private readonly int mMaterialItemId1;	//!< 使用材料アイテムID1
	private readonly int mMaterialItemId2;	//!< 使用材料アイテムID2
	private readonly int mMaterialItemId3;	//!< 使用材料アイテムID3
	private readonly int mMaterialItemId4;	//!< 使用材料アイテムID4
	private readonly int mMaterialItemId5;	//!< 使用材料アイテムID5
	private readonly int mMaterialItemFoodGroup1; //!< 食品群1
	private readonly int mMaterialItemFoodGroup2; //!< 食品群2
	private readonly int mMaterialItemFoodGroup3; //!< 食品群3
	private readonly int mMaterialItemFoodGroup4;	//!< 食品群4
	private readonly int mMaterialItemFoodGroup5;	//!< 食品群5

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CookingRecipeMasterModel( CCookingRecipeData.SCookingRecipeData recipe )
	{
		mId = recipe.mId;
		mItemId = recipe.mItemId;
		mCookingToolId = recipe.mCookingToolId;
		mMaterialItemId1 = recipe.mMaterialItemId1;
		mMaterialItemId2 = recipe.mMaterialItemId2;
		mMaterialItemId3 = recipe.mMaterialItemId3;
		mMaterialItemId4 = recipe.mMaterialItemId4;
		mMaterialItemId5 = recipe.mMaterialItemId5;
		mMaterialItemFoodGroup1 = recipe.mMaterialItemFoodGroup1;
		mMaterialItemFoodGroup2 = recipe.mMaterialItemFoodGroup2;
		mMaterialItemFoodGroup3 = recipe.mMaterialItemFoodGroup3;
		mMaterialItemFoodGroup4 = recipe.mMaterialItemFoodGroup4;
		mMaterialItemFoodGroup5 = recipe.mMaterialItemFoodGroup5;
	}
	/// <summary>
	/// クッキングレシピデータId
	/// </summary>
	public int Id{ get{ return mId; } }
	/// <summary>
	/// 生成アイテムId取得
	/// </summary>
	public int ItemId{ get{ return mItemId; } }
	/// <summary>
	/// 使用クッキング道具ID取得
	/// </summary>
	public int CookingToolId{ get{ return mCookingToolId; } }
	/// <summary>
	/// 使用材料アイテムID1取得
	/// </summary>
	public int MaterialItemId1{ get{ return mMaterialItemId1; } }
	/// <summary>
	/// 使用材料アイテムID2取得
	/// </summary>
	public int MaterialItemId2{ get{ return mMaterialItemId2; } }
	/// <summary>
	/// 使用材料アイテムID3取得
	/// </summary>
	public int MaterialItemId3{ get{ return mMaterialItemId3; } }
	/// <summary>
	/// 使用材料アイテムID4取得
	/// </summary>
	public int MaterialItemId4{ get{ return mMaterialItemId4; } }
	/// <summary>
	/// 使用材料アイテムID5取得
	/// </summary>
	public int MaterialItemId5{ get{ return mMaterialItemId5; } }
	/// <summary>
	/// 食品群1
	/// </summary>
	public int MaterialItemFoodGroup1{ get{ return mMaterialItemFoodGroup1; } }
	/// <summary>
	/// 食品群2
	/// </summary>
	public int MaterialItemFoodGroup2{ get{ return mMaterialItemFoodGroup2; } }
	/// <summary>
	/// 食品群3
	/// </summary>
	public int MaterialItemFoodGroup3{ get{ return mMaterialItemFoodGroup3; } }
	/// <summary>
	/// 食品群4
	/// </summary>
	public int MaterialItemFoodGroup4{ get{ return mMaterialItemFoodGroup4; } }
	/// <summary>
	/// 食品群5
	/// </summary>
	public int MaterialItemFoodGroup5{ get{ return mMaterialItemFoodGroup5; } }
}

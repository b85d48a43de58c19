/// <summary>
/// Holds one item record copied from its raw struct with a few renames: Id comes from mItemId,
/// BaseSellingPrice from mPrice, and RecoveryValue from mRecover. Two properties are derived rather
/// than stored. CanSell is true only when the base price is above zero, so a price of 0 or any
/// negative price makes the item unsellable. CanEat is true for every recovery value except exactly
/// -1, so 0 or -5 still count as edible. The other ids, the flags, the atlas id and the min and max
/// sizes pass through unchanged, and every field is readonly.
/// </summary>
public class ItemMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mBaseSellingPrice;
    private readonly int mRecoveryValue;
    private readonly bool mHasQuality;
    private readonly bool mIsImportantItem;
    private readonly bool mIsIngredients;
    private readonly int mIngredientsPoint;
    private readonly int mNameId;
    private readonly int mDescriptionId;

    private readonly int mFoodGroup;
    private readonly int mCropId;
    private readonly int mToolId;
    private readonly int mFurnitureId;
    private readonly int mResourceId;

    private readonly int mAtlasId;
    private readonly float mMinSize;
    private readonly float mMaxSize;

    public ItemMasterModel(CItemData.SItemData item)
    {
        mId = item.mItemId;
        mBaseSellingPrice = item.mPrice;
        mRecoveryValue = item.mRecover;
        mHasQuality = item.mHasQuality;
        mIsImportantItem = item.mIsImportantItem;
        mIsIngredients = item.mIsIngredients;
        mIngredientsPoint = item.mIngredientsPoint;
        mNameId = item.mNameId;
        mDescriptionId = item.mDescriptionId;

        mFoodGroup = item.mFoodGroup;
        mCropId = item.mCropId;
        mToolId = item.mToolId;
        mFurnitureId = item.mFurnitureId;
        mResourceId = item.mResourceId;

        mAtlasId = item.mAtlasId;
        mMinSize = item.mMinSize;
        mMaxSize = item.mMaxSize;
    }

    public int Id => mId;

    public int BaseSellingPrice => mBaseSellingPrice;

    public bool CanSell => BaseSellingPrice > 0;

    public int RecoveryValue => mRecoveryValue;

    public bool CanEat => RecoveryValue != -1;

    public bool HasQuality => mHasQuality;

    public bool IsImportantItem => mIsImportantItem;

    public bool IsIngredients => mIsIngredients;

    public int IngredientsPoint => mIngredientsPoint;

    public int NameId => mNameId;

    public int DescriptionId => mDescriptionId;

    public int FoodGroup => mFoodGroup;

    public int CropId => mCropId;

    public int ToolId => mToolId;

    public int FurnitureId => mFurnitureId;

    public int ResourceId => mResourceId;

    public int AtlasId => mAtlasId;

    public float MinSize => mMinSize;

    public float MaxSize => mMaxSize;
}

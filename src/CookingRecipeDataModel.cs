/// <summary>
/// Builds a read-only view of one cooking recipe from the recipe master: the result item, a
/// material set of five item ids each with count 1, and a cooking tool that stays null when the
/// master's tool id is -1. Properties forward to these objects; the name goes through a common text
/// template, and the tool properties report -1 or null when no tool is needed. An unknown recipe id
/// makes the constructor return early with id 0 and no item, material or tool, so the item-based
/// properties need a valid id.
/// </summary>
public class CookingRecipeDataModel
{
	private int mId;
	private ItemModel mItem;

	private MaterialDataModel mMaterial;

	private CookingToolModel mCookingTool;


	public CookingRecipeDataModel( int recipe_id )
	{
		CookingRecipeMasterModel recipe_data = SingletonMonoBehaviour<MasterManager>.Instance.CookingRecipeMaster.GetRecipeData( recipe_id );

		if( recipe_data == null )
		{
			return;
		}

		mId = recipe_data.Id;
		mItem = new ItemModel( recipe_data.ItemId );
		mMaterial = new MaterialDataModel( new int[] { recipe_data.MaterialItemId1, recipe_data.MaterialItemId2, recipe_data.MaterialItemId3, recipe_data.MaterialItemId4, recipe_data.MaterialItemId5 }, new int[] { 1, 1, 1, 1, 1 }, false );
		mCookingTool = recipe_data.CookingToolId == -1? null : new CookingToolModel( recipe_data.CookingToolId );
	}

	public int Id { get { return mId; } }
	public int ItemId { get { return mItem.Id; } }
	public string Name { get { return string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0031 ), mItem.Name ); } }
	public string Description { get { return mItem.Description; } }
	public int SellPrice { get { return mItem.SellingPrice; } }
	public string RecoveryValueText { get { return TextUtility.GetRecoveryValueString( mItem.Master.RecoveryValue ); } }

	//!< レシピのアイテムの画像を使用
	public int AtlasId { get { return Define.Sprite.COOKING_RECIPE_ATLAS_ID; } }
	public int SpriteId { get { return mId; } }

	public ItemModel[] MaterialItems { get { return mMaterial.MaterialItems; } }

	public bool IsNeedCookingTool { get { return !( mCookingTool == null ); } }
	public int CookingToolId { get { return mCookingTool == null? -1 : mCookingTool.Id; } }
	public string CookingToolName { get{ return mCookingTool == null? null : mCookingTool.Name; } }
	public int CookingToolIconId { get{ return mCookingTool == null? -1 : mCookingTool.Id; } }
}

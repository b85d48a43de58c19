/*
 * Builds an array of ItemModel materials from parallel id and count arrays. It stops at the
 * shorter array's end or at the first id of -1.
 */
using System.Collections.Generic;

public class MaterialDataModel
{
	private ItemModel[] mMaterialItems;

	public MaterialDataModel( int[] item_ids, int[] nums, bool is_ignore_quality = false )
	{
		List< ItemModel > materialItems = new List< ItemModel >( item_ids.Length );
		for( int i = 0; i < item_ids.Length && i < nums.Length; i++ ) {
			if( item_ids[i] == -1 ) break;
			// The second argument is -1 when quality is ignored and 1 otherwise.
			materialItems.Add( new ItemModel( item_ids[i], (is_ignore_quality)? -1 : 1, nums[i], -1 ) );
		}
		mMaterialItems = materialItems.ToArray();
	}

	public ItemModel[] MaterialItems
	{
		get { return mMaterialItems; }
	}
}

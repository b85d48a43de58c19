/*
 * Holds one row of a mine item table as read-only values: the table the row belongs to, the item
 * it names and its Weight. Id is copied from mMineItemId.
 */
using UnityEngine;



public class MineItemMasterModel : IMasterModel
{
    public MineItemMasterModel( CMineItemData.SMineItemData mine_item )
    {
        mId       = mine_item.mMineItemId ;
        mTableId  = mine_item.mTableId ;
        mItemId   = mine_item.mItemId ;
        mWeight   = mine_item.mWeight ;
    }



    public int Id { get { return mId ; } }
    public int TableId { get { return mTableId ; } }
    public int ItemId { get { return mItemId ; } }
    public int Weight { get { return mWeight ; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0 ;
    private readonly int mTableId = 0 ;
    private readonly int mItemId = 0 ;
    private readonly int mWeight = 0 ;
}

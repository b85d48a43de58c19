/*
 * Holds one mine's read-only master values, copied from a CMineData.SMineData record: its id, the
 * id of its first floor and its floor count.
 */
using UnityEngine;



public class MineMasterModel : IMasterModel
{
    public MineMasterModel( CMineData.SMineData mine )
    {
        mId             = mine.mId ;
        mFirstFloorId   = mine.mFirstFloorId ;
        mFloorNum       = mine.mFloorNum ;
    }
    public int Id { get { return mId ; } }
    public int FirstFloorId { get { return mFirstFloorId ; } }
    public int FloorNum { get { return mFloorNum ; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0 ;
    private readonly int mFirstFloorId = 0 ;
    private readonly int mFloorNum = 0 ;
}

/*
 * Wraps one mine floor's master row: an id, an item table id, and three deposit weights.
 * GetDepositRandomly draws from those weights to pick a ground deposit type.
 */
using UnityEngine;



public class MineFloorMasterModel : IMasterModel
{
    public MineFloorMasterModel( CMineFloorData.SMineFloorData floor )
    {
        mId = floor.mId;
        mItemTableId = floor.mItemTableId;
        // The order here matters. Index 0 is soft, 1 is hard and 2 is black, and the case labels
        // in GetDepositRandomly must use the same order.
        mDepositWeights = new int[]
        {
            floor.mSoftDeposit ,
            floor.mHardDeposit ,
            floor.mBlackDeposit
        };
    }



    public int Id { get { return mId; } }

    public int ItemTableId { get { return mItemTableId; } }


    public Define.Ground.TypeEnum GetDepositRandomly()
    {
        switch( SystemUtility.GetLotteryIndex( mDepositWeights ) )
        {
        case 0: return Define.Ground.TypeEnum.SoftDeposit ;
        case 1: return Define.Ground.TypeEnum.HardDeposit ;
        case 2: return Define.Ground.TypeEnum.BlackDeposit ;
        // Any index the lottery returns outside 0 to 2 yields None.
        default: return Define.Ground.TypeEnum.None ;
        }
    }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0;

    private readonly int mItemTableId = 0;

    private readonly int[] mDepositWeights = null;
}

/*
 * Holds one obstacle's master row as read-only values copied in the constructor. The raw type is
 * cast to Define.Obstacle.TypeEnum on the way in. The row's per-season resource flags are packed
 * into a bool array indexed by the integer value of Define.Time.SeasonEnum. HasSeasonResource
 * reads that array with a bounds check.
 */
using UnityEngine;



public class ObstacleMasterModel : IMasterModel
{
    public ObstacleMasterModel( CObstacleData.SObstacleData obstacle )
    {
        mId                    = obstacle.mObstacleId;
        // Casting an int to an enum keeps whatever number the row holds, even a number with no
        // named member.
        mType                  = ( Define.Obstacle.TypeEnum )obstacle.mType;
        mSeason                = obstacle.mSeason;
        mRespawnDays           = obstacle.mRespawnDays;
        mBrokenObstacleId      = obstacle.mBrokenObstacleId;
        mRespawnedObstacleId   = obstacle.mRespawnedObstacleId;
        mSpawnGatheringId      = obstacle.mSpawnGatheringId;
        mSpawnGatheringNum     = obstacle.mSpawnGatheringNum;
        mHP                    = obstacle.mHP;
        mSizeX                 = obstacle.mSizeX;
        mSizeZ                 = obstacle.mSizeZ;
        mCanRemainWhenBroken   = obstacle.mCanRemainWhenBroken;
        mNameId                = obstacle.mNameId;
        // Slot 0 is fixed to true, so HasSeasonResource(None) always returns true. Slots 1 to 3
        // take the summer, autumn and winter flags in that order, so the enum's numbering has to
        // line up with this order.
        mHasSeasonResources = new bool[] // 対応する Define.Time.SeasonEnum でアクセスする
        {
            true, // Define.Time.SeasonEnum.None 
            obstacle.mHasSummerResource,
            obstacle.mHasAutumnResource,
            obstacle.mHasWinterResource
        };
    }

    public int Id { get { return mId ; } }
    public Define.Obstacle.TypeEnum Type { get { return mType ; } }
    public int Season { get { return mSeason ; } }
    public int RespawnDays { get { return mRespawnDays ; } }
    public int BrokenObstacleId { get { return mBrokenObstacleId ; } }
    public int RespawnedObstacleId { get { return mRespawnedObstacleId ; } }
    public int SpawnGatheringId { get { return mSpawnGatheringId ; } }
    public int SpawnGatheringNum { get { return mSpawnGatheringNum ; } }
    public int HP { get { return mHP ; } }
    public int SizeX { get { return mSizeX ; } }
    public int SizeZ { get { return mSizeZ ; } }
    public bool CanRemainWhenBroken { get { return mCanRemainWhenBroken; } }
    public int NameId { get { return mNameId; } }

    /// <summary>
    /// Casts the season to int and uses the result as an index. Any value outside 0 to 3 returns
    /// false instead of throwing; for example, a season whose value is 4 returns false.
    /// </summary>
    public bool HasSeasonResource( Define.Time.SeasonEnum season )
    {
        int index = ( int )season ;
        if( index < 0 || index >= mHasSeasonResources.Length )
        {
            return false ;
        }
        return mHasSeasonResources[ index ] ;
    }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0 ;
    private readonly Define.Obstacle.TypeEnum mType = Define.Obstacle.TypeEnum.None;
    private readonly int mSeason = 0 ;
    private readonly int mRespawnDays;
    private readonly int mBrokenObstacleId = -1 ;
    private readonly int mRespawnedObstacleId = -1 ;
    private readonly int mSpawnGatheringId = 0;
    private readonly int mSpawnGatheringNum = 0;
    private readonly int mHP = 0 ;
    private readonly int mSizeX = 0 ;
    private readonly int mSizeZ = 0 ;
    private readonly bool mCanRemainWhenBroken = false ;
    private readonly int mNameId = -1 ;
    private readonly bool[] mHasSeasonResources = null ;
}

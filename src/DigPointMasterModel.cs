/*
 * Holds one dig-point drop row: an item and three weights. The weights stay writable so that
 * AvarageDigWeight can flatten them in place.
 */
using UnityEngine;

public class DigPointMasterModel : IMasterModel
{
    public DigPointMasterModel(CDigPointData.SDigPointData dig_point)
    {
        mId = dig_point.mId;
        mPointId = dig_point.mPointId;
        mDigItemId = dig_point.mDigItemId;
        mWeight1 = dig_point.mWeight1;
        mWeight2 = dig_point.mWeight2;
        mWeight3 = dig_point.mWeight3;
    }

    public int Id{ get{ return mId; } }
    public int PointId{ get{ return mPointId; } }
    public int DigItemId{ get{ return mDigItemId; } }
    public int Weight1{ get{ return mWeight1; } }
    public int Weight2{ get{ return mWeight2; } }
    public int Weight3{ get{ return mWeight3; } }

    /// <summary>
    /// 重みを平準化
    /// </summary>
    public void AvarageDigWeight()
    {
        // Each nonzero weight becomes 100 and zero stays zero, so every enabled entry becomes
        // equally likely. For example, 10, 0, 50 becomes 100, 0, 100. The change is permanent for
        // this instance.
        if ( mWeight1 != 0) { mWeight1 = 100; }
        if ( mWeight2 != 0) { mWeight2 = 100; }
        if ( mWeight3 != 0) { mWeight3 = 100; }
    }

    private readonly int mId;
    private readonly int mPointId;
    private readonly int mDigItemId;
    private int mWeight1;
    private int mWeight2;
    private int mWeight3;
}

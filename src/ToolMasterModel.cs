/*
 * Holds one tool's read-only master values, copied from a CToolData.SToolData record and keyed by
 * mToolId. The values are power, stamina consumption, maximum usable count, maximum charge and
 * charge time. The class has no logic, and every property returns its field.
 */
using UnityEngine;



public class ToolMasterModel : IMasterModel
{
    public ToolMasterModel( CToolData.SToolData tool )
    {
        mId                   = tool.mToolId ;
        mPower                = tool.mPower ;
        mStaminaConsumption   = tool.mStaminaConsumption ;
        mMaxUsableCount       = tool.mMaxUsableCount ;
        mMaxCharge            = tool.mMaxCharge ;
        mChargeTime           = tool.mChargeTime;
    }



    public int Id { get { return mId; } }

    public int Power { get { return mPower; } }

    public int StaminaConsumption { get { return mStaminaConsumption; } }

    public int MaxUsableCount { get { return mMaxUsableCount; } }

    public int MaxCharge { get { return mMaxCharge; } }

    public float ChargeTime { get { return mChargeTime; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0;

    private readonly int mPower = 0;

    private readonly int mStaminaConsumption = 0;

    private readonly int mMaxUsableCount = 0;

    private readonly int mMaxCharge = 0;

    /// <summary>
    /// This is the only non-integer value: ChargeTime is a float, while MaxCharge is an int.
    /// </summary>
    private readonly float mChargeTime = 0.0f;
}

/*
 * Tracks one planted crop's day-by-day state: growth days, an internal quality score, accumulated
 * stress and the number of re-harvests. Growth and fertilizer calls stop once the crop is
 * harvestable or withered, stress calls push it toward the MAX_STRESS threshold, and ReduceGrowth
 * rolls a harvested crop back so it can grow again. The crop master is looked up lazily by id and
 * is not serialized, so a crop restored from save data fetches it again on first use.
 */
using System;
using UnityEngine;

/*====================================================================
 作物データ情報
 =====================================================================*/
[System.Serializable]
public class CropModel : INullableModel
{
    /*========================================================
    メンバ変数
    =========================================================*/
    /// <summary>
    /// ID
    /// </summary>
    [SerializeField]
    int mId;

    /// <summary>
    /// 成長日数
    /// </summary>
    [SerializeField]
    int mGrowth;

    /// <summary>
    /// 品質
    /// </summary>
    [SerializeField]
    int mQuality;
    
    /// <summary>
    /// ストレス
    /// </summary>
    [SerializeField]
    int mStress;

    /// <summary>
    /// 作物マスタ
    /// </summary>
    CropMasterModel mMaster;

    /// <summary>
    /// 再収穫回数
    /// </summary>
    [SerializeField]
    int mRepeatCount;

    /*========================================================
    パブリックメソッド
    =========================================================*/
    /// <summary>
    /// 作物モデル生成
    /// </summary>
    public CropModel( int id, int quality )
    {
        mId = id;
        // Quality is clamped into the internal range; growth, stress and repeat count start at 0.
        mQuality = Mathf.Clamp( quality, Define.Crop.MIN_QUALITY, Define.Crop.MAX_QUALITY );
    }

    public int Id
    {
        get{ return mId; }
    }

    public int Growth
    {
        get{ return mGrowth; }
    }

    /// <summary>
    /// 成長途中か
    /// </summary>
    public bool IsSeed
    {
        // A crop counts as a seed until the first stage boundary, HarvestDays / (Step - 1) in
        // integer division; with 10 harvest days and 4 steps that boundary is day 3.
        get{ return mGrowth < Master.HarvestDays / ( Master.Step - 1 ); }
    }

    /// <summary>
    /// 品質
    /// </summary>
    public int Quality
    {
        // Converts the internal score to item quality: the internal maximum maps to the item
        // maximum, and any other score to score / QUALITY_CONVERSION_RATE + 1, so with a rate of
        // 10 a score of 25 becomes 3.
        get{ return ( mQuality == Define.Crop.MAX_QUALITY ) ? Define.Item.MAX_QUALITY : ( mQuality / Define.Crop.QUALITY_CONVERSION_RATE ) + 1; }
    }
    

    public int Stress
    {
        get{ return mStress; }
    }

    /// <summary>
    /// 枯死しているか
    /// </summary>
    public bool IsWithered
    {
        get{ return Stress >= Define.Crop.MAX_STRESS; }
    }

    /// <summary>
    /// 再収穫できるか
    /// </summary>
    public bool CanRepeat
    {
        // HarvestCount includes the first harvest, so a HarvestCount of 3 allows two ReduceGrowth
        // rollbacks.
        get { return mRepeatCount < Master.HarvestCount - 1; }
    }

    /// <summary>
    /// 名前 
    /// </summary>
    public string Name
    {
        get
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Master.NameId);
        }
    }

    /// <summary>
    /// 作物マスタ
    /// </summary>
    public CropMasterModel Master
    {
        get
        {
            if (mMaster == null)
            {
                mMaster = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetCrop(mId);
            }
            return mMaster;
        }
    }
    
    /// <summary>
    /// 最初から生成しなおしたか
    /// （LocalSaveDataから読み込んだときの処理用）
    /// </summary>
    public bool IsNull()
    {
        return Id <= 0;
    }

    /// <summary>
    /// 完全生成したらIsNull()がfalseを返すようにしたい時に使用
    /// 編集直後に呼んでください
    /// </summary>
    public void CleanupNullModel()
    {
        // nop
    }

    /*========================================================================================
    成長処理ここから
    ========================================================================================*/
    /// <summary>
    /// 収穫可能か
    /// </summary>
    public bool CanHarvest
    {
        // Requires exact equality with the harvest day; Grow and GrowStep both stop growth at that
        // day.
        get{ return ( IsWithered == false ) && ( mGrowth == Master.HarvestDays ); }
    }

    /// <summary>
    /// １日分成長させる
    /// </summary>
    public void Grow()
    {
        // 枯死していない and 収穫不可能な時だけ成長
        if ( ( CanHarvest == false ) && ( IsWithered == false ) )
        {
                mGrowth++;
        }
    }
    
    /// <summary>
    /// 成長を減少させる
    /// </summary>
    public void ReduceGrowth()
    {
        // Proceeds when repeats remain or when the crop is withered; otherwise the crop is left
        // unchanged.
        if ( ( CanRepeat == false ) && ( IsWithered == false ) )
        {
            return;
        }

        // 再収穫の成長後退日数
        int divide;
        int quotient = Math.DivRem(
            Master.HarvestDays,
            ( Master.Step - 1 ),
            out divide );
        divide = ( divide > Master.ReduceStep ) ? Master.ReduceStep : divide;
        // Each stage spans quotient days, so the rollback is ReduceStep stages plus up to
        // ReduceStep leftover days; with 10 days, 4 steps and ReduceStep 2, quotient 3 and
        // remainder 1 give 3*2 + 1 = 7 days.
        int reduce = ( quotient * Master.ReduceStep ) + divide;

        // 決定した日数分、成長を後退する
        mGrowth -= reduce;
        // Quality loses the per-day share a high-quality fertilizer would add in Upgrade, once for
        // each day rolled back, and is then floored at MIN_QUALITY.
        mQuality -= Mathf.CeilToInt( Define.Crop.GetUpgradeValue( Define.Item.ID_HIGH_QUALITY_FERTILIZER ) / Master.HarvestDays ) * reduce;  // 再収穫時の品質減少量
        if ( mQuality < Define.Crop.MIN_QUALITY )
        {
            mQuality = Define.Crop.MIN_QUALITY;
        }
        mRepeatCount++;
    }

    /// <summary>
    /// 次の見た目まで成長させる
    /// </summary>
    public void GrowStep()
    {
        // 枯死 or 収穫可能なら成長しない
        if ( ( CanHarvest == true ) || ( IsWithered == true ) )
        {
            return;
        }

        int divide;
        int quotient = Math.DivRem(
            Master.HarvestDays,
            ( Master.Step - 1 ),
            out divide );

        // The last remainder stages are one day longer, so the stages add up to HarvestDays; with
        // 10 days and 4 steps growDay is 6 and growth goes 0, 3, 6, 10.
        int growDay = ( Master.Step - 1 - divide ) * quotient;
        if ( mGrowth < growDay )
        {
            mGrowth += quotient;
        }
        else
        {
            mGrowth += quotient + 1;
        }

        // 収穫日を超えないようにする
        if ( mGrowth > Master.HarvestDays )
        {
            // Clamping lands growth exactly on HarvestDays, which CanHarvest needs.
            mGrowth = Master.HarvestDays;
        }
    }

    /// <summary>
    /// 肥料で品質を上げる
    /// </summary>
    /// <param name="item_id">アイテムID</param>
    public void Upgrade( int item_id )
    {
        // 成長可能かチェック
        if ( ( CanHarvest == true ) || ( IsWithered == true ) )
        {
            return;
        }
 
        // Adds the fertilizer value spread over the growing days, rounded up, and caps the score
        // at MAX_QUALITY.
        mQuality += Mathf.CeilToInt( Define.Crop.GetUpgradeValue( item_id ) / Master.HarvestDays );
        if ( mQuality > Define.Crop.MAX_QUALITY )
        {
            mQuality = Define.Crop.MAX_QUALITY;
        }
    }

    /*========================================================================================
    成長処理ここまで
    ========================================================================================*/

    /*========================================================================================
    ストレス処理ここから
    ========================================================================================*/
    /// <summary>
    /// 乾燥ストレスを与える
    /// </summary>
    public void IncreaseStress()
    {
        if ( IsWithered == false )
        {
            mStress += Define.Crop.DRY_STRESS;
        }
    }
    
    /// <summary>
    /// ストレス解放
    /// </summary>
    public void ReleaseStress()
    {
        if (IsWithered == false)
        {
            mStress = 0;
        }
    }

    /// <summary>
    /// 害獣による被害
    /// </summary>
    public void Damage()
    {
        // Unity's int Random.Range excludes its upper bound, so the +1 lets one hit reach
        // MAX_STRESS; unlike the other stress calls, this one also runs on withered crops.
        mStress += UnityEngine.Random.Range(
            0,
            Define.Crop.MAX_STRESS + 1 );
    }
        
    /// <summary>
    /// 枯死被害
    /// </summary>
    public void Wither()
    {
        if ( IsWithered == false )
        {
            // Stress never drops below 0, so adding MAX_STRESS always makes IsWithered true.
            mStress += Define.Crop.MAX_STRESS;
        }
    }

    /*========================================================================================
    ストレス処理ここまで
    ========================================================================================*/
}

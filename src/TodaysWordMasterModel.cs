/*
 * Holds one today's-word entry: its id, a text id and a season. The raw season int is cast to
 * Define.Time.SeasonEnum as is.
 */
using UnityEngine;



public class TodaysWordMasterModel : IMasterModel
{
    public TodaysWordMasterModel( CTodaysWordData.STodaysWordData data )
    {
        mId      = data.mId;
        mTextId  = data.mTextId;
        mSeason  = ( Define.Time.SeasonEnum )data.mSeason;
    }
    public int Id { get { return mId; } }
    public int TextId { get { return mTextId; } }
    public Define.Time.SeasonEnum Season { get { return mSeason; } }


    // 初期化時点で設定済みのフィールド
    private readonly int mId = -1;
    private readonly int mTextId = -1;
    private readonly Define.Time.SeasonEnum mSeason = Define.Time.SeasonEnum.None;
}

/*
 * Wraps one text row, an id and a string, taken from any of twenty text tables, with one
 * constructor per record type. Every constructor copies mId and mTextData. Only the talk-text
 * constructor also sets a voice id, so VoiceId stays -1 for every other source. Text never returns
 * null: a null or empty stored string comes back as string.Empty.
 */
using UnityEngine;



public class TextMasterModel : IMasterModel
{
    /// <summary>
    /// Every overload takes a different record type but copies the same fields, so supporting
    /// another text table means adding another overload of this shape.
    /// </summary>
    public TextMasterModel( CItemText.SItemText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CCharacterText.SCharacterText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CAnimalText.SAnimalText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CBuildingText.SBuildingText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CEventText.SEventText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    /// <summary>
    /// This is the only constructor that reads a voice id.
    /// </summary>
    public TextMasterModel( CTalkText.STalkText text )
    {
        mId = text.mId;
        mText = text.mTextData;
        mVoiceId = text.mVoiceId;
    }

    public TextMasterModel( CMapText.SMapText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CCommonUIText.SCommonUIText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CUIText.SUIText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CCommandText.SCommandText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CNarrationText.SNarrationText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CSignText.SSignText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CObstacleText.SObstacleText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CEventTitleText.SEventTitleText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CCarnivalInfoText.SCarnivalInfoText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CCarnivalTitleText.SCarnivalTitleText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CTodaysWordText.STodaysWordText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CEndRollText.SEndRollText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CBgmText.SBgmText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }

    public TextMasterModel( CMiniGameTutorialText.SMiniGameTutorialText text )
    {
        mId = text.mId;
        mText = text.mTextData;
    }



    public int Id { get { return mId; } }

    /// <summary>
    /// Normalizes on every read, so callers can use the result without a null check. A stored empty
    /// string and a missing one look the same from outside.
    /// </summary>
    public string Text { get { return string.IsNullOrEmpty( mText ) ? string.Empty : mText; } }

    public int VoiceId { get { return mVoiceId; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = -1;
    /// <summary>
    /// Stays null if a source row's mTextData is null; the Text getter hides that.
    /// </summary>
    private readonly string mText = null;
    private readonly int mVoiceId = -1;
}

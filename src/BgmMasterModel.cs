/*
 * BGMのマスターモデル.
 */
public class BgmMasterModel : IMasterModel {
    /// <summary>
    /// Both -1 initial values are always overwritten by the constructor with the record's values.
    /// </summary>
    private readonly int mId = -1;
    private readonly int mTextId = -1;

    public BgmMasterModel(CBgmData.SBgmData data) {
        mId = data.mId;
        mTextId = data.mTextId;
    }

    public int Id {
        get { return mId; }
    }

    public int TextId {
        get { return mTextId; }
    }
}

/*
 * Holds one row of first end-roll data, made of an image id and title and name text ids, copied
 * from the data struct.
 */
using UnityEngine;

public class EndRoll01MasterModel : IMasterModel {

    public EndRoll01MasterModel(CEndRoll01Data.SEndRoll01Data data)
    {
        mId = data.mId;
        mImageId = data.mImageId;
        mTitleTextId = data.mTitleTextId;
        mNameTextId = data.mNameTextId;
    }

    public int Id{ get{ return mId; } }
    public int ImageId{ get{ return mImageId; } }
    public int TitleTextId{ get{ return mTitleTextId; } }
    public int NameTextId{ get{ return mNameTextId; } }

    /// <summary>
    /// The -1 initializers are always overwritten by the constructor, which assigns every field.
    /// </summary>
    private readonly int mId = -1;
    private readonly int mImageId = -1;
    private readonly int mTitleTextId = -1;
    private readonly int mNameTextId = -1;
}

/*
 * Holds one mini-game tutorial entry as read-only ids for its type, name, image and info. The
 * values are copied from a CMiniGameTutorialData record, and the class has nothing beyond getters.
 */
using UnityEngine;



public class MiniGameTutorialMasterModel : IMasterModel
{
    public MiniGameTutorialMasterModel( CMiniGameTutorialData.SMiniGameTutorialData data )
    {
        mId = data.mId;
        mTypeId = data.mTypeId;
        mNameId = data.mNameId;
        mImageId = data.mImageId;
        mInfoId = data.mInfoId;
    }



    public int Id { get { return mId; } }

    public int TypeId { get { return mTypeId; } }

    public int NameId { get { return mNameId; } }

    public int ImageId { get { return mImageId; } }

    public int InfoId { get { return mInfoId; } }



    /// <summary>
    /// These -1 defaults are never seen, because the single constructor overwrites every field.
    /// </summary>
    private readonly int mId = -1;

    private readonly int mTypeId = -1;

    private readonly int mNameId = -1;

    private readonly int mImageId = -1;

    private readonly int mInfoId = -1;

};

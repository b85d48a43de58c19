/*
 * Holds one row of second end-roll data with title and name text ids; unlike EndRoll01 it has no
 * image id.
 */
using UnityEngine;

public class EndRoll02MasterModel : IMasterModel {
    public EndRoll02MasterModel(CEndRoll02Data.SEndRoll02Data data)
    {
        mId = data.mId;
        mTitleTextId = data.mTitleTextId;
        mNameTextId = data.mNameTextId;
    }

    public int Id{ get{ return mId; } }
    public int TitleTextId{ get{ return mTitleTextId; } }
    public int NameTextId{ get{ return mNameTextId; } }

    /// <summary>
    /// The constructor sets every field, so these -1 defaults never remain.
    /// </summary>
    private readonly int mId = -1;
    private readonly int mTitleTextId = -1;
    private readonly int mNameTextId = -1;
}

/*
 * Holds one patrolling animal's master data: which animal it is, its starting map and position,
 * and an ordered array of pattern conditions. The constructor builds that array from the data's
 * pattern list, one entry per element. SelectValidPattern scans the conditions in that order and
 * returns the first one whose time and weather test passes.
 */
using UnityEngine;



public class PatrolAnimalMasterModel : IMasterModel
{
    public PatrolAnimalMasterModel( PatrolAnimalData.PatrolAnimalDataElement data )
    {
        mId              = data.mId;
        mAnimalId        = data.mAnimalId;
        mInitialMapId    = data.mInitialMapId;
        mInitialPosition = data.mInitialPosition;

        mPatterns = new PatrolAnimalPatternConditionMasterModel[ data.mPatrolPatternDataElementList.Count ];
        for( int i = 0; i < data.mPatrolPatternDataElementList.Count; ++i )
        {
            mPatterns[i] = new PatrolAnimalPatternConditionMasterModel( data.mPatrolPatternDataElementList[i] );
        }
    }

    public int Id { get { return mId; } }
    public int AnimalId { get { return mAnimalId; } }
    public int InitialMapId { get { return mInitialMapId; } }
    public Vector3 InitialPosition { get { return mInitialPosition; } }

    /// <summary>
    /// The first match wins, so list order sets the priority when ranges overlap. Returns null when
    /// no condition passes or the list is empty, and callers must handle that.
    /// </summary>
    public PatrolAnimalPatternConditionMasterModel SelectValidPattern( int hour, int minute, Define.Weather.TypeEnum weather )
    {
        for( int i = 0; i < mPatterns.Length; ++i )
        {
            if( mPatterns[i].IsValid( hour, minute, weather ) )
            {
                return mPatterns[i];
            }
        }
        return null;
    }

    private readonly int       mId;
    private readonly int       mAnimalId;
    private readonly int       mInitialMapId;
    private readonly Vector3   mInitialPosition;
    private readonly PatrolAnimalPatternConditionMasterModel[] mPatterns;
}

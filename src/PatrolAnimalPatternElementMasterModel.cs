/*
 * Holds one step of a patrol pattern as read-only values copied from a
 * PatrolPatternData.PatternDataElement. The values are the step type, the map and position it
 * refers to, a minimum and a maximum interval, and a radius. The class has no logic;
 * PatrolAnimalPatternMasterModel builds an array of these in the order of its element list.
 */
using UnityEngine;



public class PatrolAnimalPatternElementMasterModel : IMasterModel
{
    public PatrolAnimalPatternElementMasterModel( PatrolPatternData.PatternDataElement data )
    {
        mId = data.mId;
        mType = data.mType;
        mMapId = data.mMapId;
        mPosition = data.mPosition;
        mMinInterval = data.mMinInterval;
        mMaxInterval = data.mMaxInterval;
        mRadius = data.mRadius;
    }



    public int Id { get { return mId; } }

    public Define.Animal.PatrolPatternTypeEnum Type { get { return mType; } }

    public int MapId { get { return mMapId; } }

    public Vector3 Position { get { return mPosition; } }

    public float MinInterval { get { return mMinInterval; } }

    public float MaxInterval { get { return mMaxInterval; } }

    public float Radius { get { return mRadius;  } }



    private readonly int mId;

    private readonly Define.Animal.PatrolPatternTypeEnum mType;

    private readonly int mMapId;

    private readonly Vector3 mPosition;

    private readonly float mMinInterval;

    private readonly float mMaxInterval;

    private readonly float mRadius;
}

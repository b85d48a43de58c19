/// <summary>
/// Holds one patrol pattern: its id and an array of PatrolAnimalPatternElementMasterModel, built
/// one per entry of the data's element list and in the same order. The getter returns the array
/// itself, so callers can change its slots.
/// </summary>
public class PatrolAnimalPatternMasterModel : IMasterModel
{
    public PatrolAnimalPatternMasterModel( PatrolPatternData.PatrolPatternDataElement data )
    {
        mId = data.mId;
        mPatternElements = new PatrolAnimalPatternElementMasterModel[ data.mPatternDataElementList.Count ];
        for( int i = 0; i < data.mPatternDataElementList.Count; ++i )
        {
            mPatternElements[i] = new PatrolAnimalPatternElementMasterModel( data.mPatternDataElementList[i] );
        }
    }

    public int Id { get { return mId; } }

    public PatrolAnimalPatternElementMasterModel[] PatternElements { get { return mPatternElements; } }

    private readonly int mId;
    private readonly PatrolAnimalPatternElementMasterModel[] mPatternElements;
}

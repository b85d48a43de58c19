/*
 * Tracks the saved state of one patrolling animal: its ids, position, rotation, map, and place
 * within a patrol pattern. Master data for the animal, its patrol entry and its current pattern
 * are fetched from MasterManager on first use and cached in fields Unity does not serialize.
 * TryChangePattern picks a pattern for a given time and weather and resets progress. NextPattern
 * then steps through the pattern's elements, and GetCurrentPattern returns the element at the
 * current step or null.
 */
using UnityEngine;

[System.Serializable]
public class PatrolAnimalModel : INullableModel
{
    private AnimalMasterModel mAnimalMaster;

    private PatrolAnimalMasterModel mPatrolAnimalMaster;
    private PatrolAnimalPatternMasterModel mPatrolPatternMaster;

    // 初期化後セーブデータ読み込み時に上書きされる
    [SerializeField] private int mId = -1;
    [SerializeField] private int mAnimalId = -1;
    [SerializeField] private Vector3 mPosition;
    [SerializeField] private Quaternion mRotation;
    [SerializeField] private int mCurrentMapId = -1;
    [SerializeField] private int mPatrolPatternId = -1;
    /// <summary>
    /// -1 means the pattern has not started yet; the first NextPattern moves it to 0.
    /// </summary>
    [SerializeField] private int mPatrolPatternIndex = -1;
    [SerializeField] private bool mIsLoopPattern;

    /// <summary>
    /// mId is assigned first because PatrolAnimalMaster looks itself up by it. When no master is
    /// found, the animal id, position and map keep their defaults.
    /// </summary>
    public PatrolAnimalModel(int id)
    {
        this.mId = id;
        if(this.PatrolAnimalMaster != null)
        {
            this.mAnimalId = this.PatrolAnimalMaster.AnimalId;
            this.mPosition = this.PatrolAnimalMaster.InitialPosition;
            this.mCurrentMapId = this.PatrolAnimalMaster.InitialMapId;
        }
    }

    public int Id
    {
        get
        {
            return this.mId;
        }
    }

    public int AnimalId
    {
        get
        {
            return this.mAnimalId;
        }
    }

    /// <summary>
    /// Looked up by mAnimalId on first use and cached. A null result is not kept, so the lookup
    /// repeats on each access until it succeeds.
    /// </summary>
    public AnimalMasterModel AnimalMaster
    {
        get
        {
            if (this.mAnimalMaster == null)
            {
                this.mAnimalMaster = MasterManager.Instance.AnimalMaster.GetAnimal(this.mAnimalId);
            }
            return this.mAnimalMaster;
        }
    }

    /// <summary>
    /// Keyed by this model's own id, not by the animal id.
    /// </summary>
    public PatrolAnimalMasterModel PatrolAnimalMaster
    {
        get
        {
            if (this.mPatrolAnimalMaster == null)
            {
                this.mPatrolAnimalMaster = MasterManager.Instance.AnimalMaster.GetPatrolAnimal(this.mId);
            }
            return this.mPatrolAnimalMaster;
        }
    }

    public PatrolAnimalPatternMasterModel PatrolPatternMaster
    {
        get
        {
            if(this.mPatrolPatternMaster == null)
            {
                this.mPatrolPatternMaster = MasterManager.Instance.AnimalMaster.GetPatrolPattern(this.mPatrolPatternId);
            }
            return this.mPatrolPatternMaster;
        }
    }

    public Vector3 Position
    {
        set
        {
            this.mPosition = value;
        }
        get
        {
            return this.mPosition;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return this.mRotation;
        }
        set
        {
            this.mRotation = value;
        }
    }

    public int CurrentMapId
    {
        get
        {
            return this.mCurrentMapId;
        }
    }

    public int PatrolPatternId
    {
        get
        {
            return this.mPatrolPatternId;
        }
    }

    public int PatrolPatternIndex
    {
        get
        {
            return this.mPatrolPatternIndex;
        }
    }

    /// <summary>
    /// A model built with id -1 counts as the null model.
    /// </summary>
    public bool IsNull()
    {
        return this.Id == -1;
    }

    public void CleanupNullModel()
    {

    }

    public void SetCurrentMapId(int map_id)
    {
        this.mCurrentMapId = map_id;
    }

    /// <summary>
    /// Returns false and changes nothing when no condition matches the time and weather, or when
    /// the match names the current pattern. Otherwise it switches pattern, rewinds the index to -1
    /// and replaces the cached pattern master. The getter would not refresh it alone, since it only
    /// loads when the cache is null.
    /// </summary>
    public bool TryChangePattern(int hour, int minute, Define.Weather.TypeEnum weather)
    {
        PatrolAnimalPatternConditionMasterModel pattern_condition = this.PatrolAnimalMaster.SelectValidPattern(hour, minute, weather);
        if (pattern_condition == null || pattern_condition.PatternId == this.mPatrolPatternId)
        {
            return false;
        }
        this.mPatrolPatternId = pattern_condition.PatternId;
        this.mPatrolPatternIndex = -1;
        this.mIsLoopPattern = pattern_condition.IsLoop;
        this.mPatrolPatternMaster = MasterManager.Instance.AnimalMaster.GetPatrolPattern(this.mPatrolPatternId);

        return true;
    }

    /// <summary>
    /// Null when there is no pattern, before the first NextPattern, or once the index has run past
    /// the last element.
    /// </summary>
    public PatrolAnimalPatternElementMasterModel GetCurrentPattern()
    {
        if(PatrolPatternMaster == null || this.mPatrolPatternIndex == -1 || this.mPatrolPatternIndex >= this.PatrolPatternMaster.PatternElements.Length)
        {
            return null;
        }
        return this.PatrolPatternMaster.PatternElements[this.mPatrolPatternIndex];
    }

    /// <summary>
    /// Needs a pattern to be set; with none, the property is null and this access throws.
    /// </summary>
    public PatrolAnimalPatternElementMasterModel[] GetCurrentPatterns()
    {
        return this.PatrolPatternMaster.PatternElements;
    }

    /// <summary>
    /// Wraps to 0 only for looping patterns with more than one element. With three elements, index
    /// 2 becomes 3 and then 0 when looping, but stays 3 otherwise, so GetCurrentPattern returns
    /// null. A looping pattern with one element also ends at 1.
    /// </summary>
    public void NextPattern()
    {
        this.mPatrolPatternIndex++;
        if(this.mPatrolPatternIndex >= this.PatrolPatternMaster.PatternElements.Length && this.PatrolPatternMaster.PatternElements.Length > 1 && this.mIsLoopPattern)
        {
            this.mPatrolPatternIndex = 0;
        }
    }
}

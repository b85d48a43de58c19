/// <summary>
/// A saved model that can stand for "nothing" (an empty slot, a time that was never set) instead
/// of being null, so saving with JsonUtility keeps it.
/// </summary>
public interface INullableModel
{
    /// <summary>
    /// True when the model stands for nothing.
    /// </summary>
    bool IsNull();

    /// <summary>
    /// Clears what the model holds that stands for nothing, e.g. empty entries of its lists.
    /// </summary>
    void CleanupNullModel();
}

/// <summary>
/// A master table loaded into models. MasterManager sets up every collection that says it should.
/// </summary>
public interface IMasterCollection
{
    /// <summary>
    /// Loads the table into models.
    /// </summary>
    void Setup();

    /// <summary>
    /// True while the table has not been loaded yet.
    /// </summary>
    bool ShouldSetup();
}

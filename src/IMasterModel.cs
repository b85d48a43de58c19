/// <summary>
/// Marks a model built from one row of a master table.
/// </summary>
public interface IMasterModel
{
}

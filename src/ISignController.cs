/// <summary>
/// A sign that LookSignCommand reads out, one talk window per text id.
/// </summary>
public interface ISignController
{
    Define.UI.Talk.WindowLocationTypeEnum WindowLocationType { get; }

    int[] GetSignIds();
}

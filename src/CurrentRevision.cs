/// <summary>
/// Exposes a fixed revision string as a static readonly field, set once and not changed at run
/// time.
/// </summary>
public static class CurrentRevision {
  public static readonly string REVISION_NO = "17419";
}

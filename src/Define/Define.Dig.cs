namespace Define
{
  /// <summary>
  /// 掘る
  /// </summary>
  public static class Dig
  {
    /// <summary>
    /// Resource path of the controller prefab for digging.
    /// </summary>
    public static readonly string CONTROLLER_RESOURCE_PATH = "Prefabs/Farm/DigController"; // リソースパス
  }
}

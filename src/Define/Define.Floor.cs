/*
 * Holds floor tile constants, the floor panel prefab path and a helper that builds a floor prefab
 * path from an id.
 */
using UnityEngine;

namespace Define
{
  /// <summary>
  /// タイル
  /// </summary>
  public static class Floor
  {
    public static readonly int HOME_LAYOUT_FLOOR_ID = 1; // 自宅の床家具ID("現在の構造から見直し必須")

    public static readonly int MAX_FLOOR_ID = 9999; // システム上保障する内部ID最大値
    public static readonly int PANEL_INIT_NUM = 12; // 初期生成枚数
    public static readonly Vector3 PANEL_OFFSET = Vector3.up * 0.001f;  // 床との重なりを防ぐためのオフセット
    public static readonly int SPRINKLER_RANGE = 2; // 揚水池から土を湿らせられる距離
    public static readonly string PANEL_RESOURCE_PATH = "Prefabs/Common/pre_floor_panel"; // ぺらぺら床板パス

    /// <summary>
    /// リソースパス取得
    /// </summary>
    public static string GetResourcePath ( int id )
    {
      // The id is appended to the prefix, e.g. 3 gives "Prefabs/Floor/pre_floors_3".
      return "Prefabs/Floor/pre_floors_" + id; 
    }

    public enum TypeEnum
    {
      Vacant = 0,
      Filled,
    }
  }
}

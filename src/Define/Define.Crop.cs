using System.Collections.Generic;

namespace Define
{
  /// <summary>
  /// 作物
  /// </summary>
  public static class Crop
  {
    /// <summary>
    /// ストレスの最大値
    /// </summary>
    public static readonly int MAX_STRESS = 30;

    /// <summary>
    /// 何ストレスを与えれば干すか
    /// </summary>
    public static readonly int DRY_STRESS = 10;

    /// <summary>
    /// クオリティ下限
    /// </summary>
    public static readonly int MIN_QUALITY = 1;

    /// <summary>
    /// クオリティ上限
    /// </summary>
    public static readonly int MAX_QUALITY = 500;

    /// <summary>
    /// マスターデータn = 1 * RATE
    /// </summary>
    public static readonly int QUALITY_CONVERSION_RATE = MAX_QUALITY / Item.MAX_QUALITY;

    /// <summary>
    /// spriteStudioViewResourcePath
    /// </summary>
    public static readonly string SPRITE_STUDIO_VIEW_RESOURCE_PATH = "Prefabs/Common/pre_sprite_studio_view";
    
    /// <summary>
    /// 指定アイテムIDのアップグレード基礎値を取得
    /// （精製時に使用するもので、UpgradeValue * Quality = Material.Effect に相当するものを持っていない品は 0 が返る）
    /// 0が返った場合は、マスターデータのアップグレード基礎値を使う
    /// （！！！PropertyWindowで参照しているので移動禁止！！！）
    /// </summary>
    private static readonly Dictionary<int, float> UpgradeValueTable = new Dictionary<int, float>
    {
      // 肥料
      { Item.ID_FERTILIZER                              , 500f  },        // 通常肥料
      { Item.ID_HIGH_QUALITY_FERTILIZER                 , 1000f },        // 高品質肥料
    };
    /// <summary>
    /// Returns 0 for items missing from the table, which tells the caller to fall back to the
    /// master data value.
    /// </summary>
    public static float GetUpgradeValue( int item_id )
    {
      return SystemUtility.GetValue( UpgradeValueTable, item_id, 0f );
    }
  }
}

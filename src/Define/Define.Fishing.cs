/*
 * Supplies fishing constants and maps rod and bait item ids to time rates, bait levels, float
 * prefab paths and silhouette effect ids. Each lookup is a chain of equality tests that falls back
 * to a fixed default when no id matches.
 */
namespace Define
{
  /// <summary>
  /// 釣り
  /// </summary>
  public static class Fishing
  {
    /// <summary>
    /// 釣りざおのレベルカンスト値
    /// </summary>
    public const int MAX_WEIGHT_LEVEL = 5;
    
    // 最初の待ち時間
    public static readonly int RESET_FIRST_WAIT_TIME_DURATION = 30;
    public static readonly int MAX_FIRST_WAIT_TIME_SECOND = 12 * Time.CALC_HOUR_MINUTES;
    public const float FIRST_WAIT_TIME_SECOND = 6f;

    
    
    /// <summary>
    /// 再抽選時間間隔
    /// </summary>
    public const float LOTTERY_INTERVAL_SECOND = 3f;
    
    /// <summary>
    /// エサの効果時間 分
    /// </summary>
    public static readonly int GROUND_BAIT_DURATION = 3 * Time.CALC_HOUR_MINUTES;
    
    /// <summary>
    /// エサ使用時の待ち時間掛け値
    /// </summary>
    public const float ADD_WAIT_TIME_MULTIPLY_VALUE = 2f;
    
    // 釣りあげれるまでのディレイ時間(秒)
    public const float DELAY_PICK_ANIMATION_TIME_SECOND = 3.2f;
    
    // 魚影が突然現れた後、浮きが反応し始めるまでの時間(秒)
    public const float SILHOUETTE_REACH_FLOAT_TIME_SECOND = 3f;
    
    /// <summary>
    /// 釣り具による延長時間の割合を返す　1=100%
    /// </summary>
    public static float GetExtendTimeRate( int item_id ) 
    {
      // Rods 0 to 5 step up by 0.2, from 1 to 2; any other id, including
      // ID_UNDERGROUND_FISHING_ROD, gets 1.
      if( item_id == Define.Item.ID_FISHING_ROD ) 
        return 1;
      else if( item_id == Define.Item.ID_FISHING_ROD_1 ) 
        return 1.2f;
      else if( item_id == Define.Item.ID_FISHING_ROD_2 ) 
        return 1.4f;
      else if( item_id == Define.Item.ID_FISHING_ROD_3 ) 
        return 1.6f;
      else if( item_id == Define.Item.ID_FISHING_ROD_4 ) 
        return 1.8f;
      else if( item_id == Define.Item.ID_FISHING_ROD_5 ) 
        return 2f;

      
      return 1; // 一応デフォルト
    }
    
    // エサによるレベルの変化を返す
    public static int GetGroundBaitLevel( int item_id ) 
    {
      // Bait 1 gives level 2 and bait 2 gives level 3; no bait or any other item gives 1.
      if( item_id == Define.Item.ID_GROUND_BAIT_1 ) 
        return 2;
      else if( item_id == Define.Item.ID_GROUND_BAIT_2 ) 
        return 3;
          
      return 1; // 一応デフォルト
    }
    public const int SPLASH_EFFECT_ID = 200080000;
    public const int FIGHTING_SPLASH_EFFECT_ID = 200080010;
    public const int FIGHT_END_SPLASH_EFFECT_ID = 200080020;
    private const int FISH_SILHOUETTE_BASE_EFFECT_ID = 200090000;
    
    public static int GetFishSilhouetteEffectId( int shilhouette_id )
    {
      // -1 passes through unchanged; any other id is added to the base, e.g. 3 gives 200090003.
      if( shilhouette_id == -1 )
        return -1;
      
      return FISH_SILHOUETTE_BASE_EFFECT_ID + shilhouette_id;
    }
    
    private const string FISHING_FLOAT_RESOURCE_PATH_PREFIX = "Prefabs/Common/pre_fishingfloat_";
    
    public static string GetFishingFloatResourcePath( int item_id ) 
    {
      // Each rod maps to a suffix from "100" to "106", e.g. ID_FISHING_ROD_2 gives the prefix plus
      // "102"; an unlisted item returns null.
      if( item_id == Define.Item.ID_FISHING_ROD )
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "100";
      else if( item_id == Define.Item.ID_FISHING_ROD_1 ) 
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "101";
      else if( item_id == Define.Item.ID_FISHING_ROD_2 ) 
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "102";
      else if( item_id == Define.Item.ID_FISHING_ROD_3 ) 
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "103";
      else if( item_id == Define.Item.ID_FISHING_ROD_4 ) 
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "104";
      else if( item_id == Define.Item.ID_FISHING_ROD_5 ) 
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "105";
      else if( item_id == Define.Item.ID_UNDERGROUND_FISHING_ROD )
        return FISHING_FLOAT_RESOURCE_PATH_PREFIX + "106";
        

      return null;
    }
  }
}

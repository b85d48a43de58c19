using UnityEngine;

namespace Define
{
  /// <summary>
  /// エフェクト定義
  /// </summary>
  public static class Effect
  {
    /// <summary>
    /// 全エフェクト
    /// </summary>
    public enum Id	// ここに入れるクラス名などは自動生成されるので編集しない事。
    {
      /// <summary>
      /// Values are grouped by leading digits: 1xxxxxxxx common, 2xxxxxxxx field and world,
      /// 3xxxxxxxx character emotion.
      /// </summary>
      DigPoint                  = 100020010,  //!< 掘る場所
      CommonSmoke               = 100050000, //!< 共通出現
      Cultivate                 = 200010010, //!< 畑起こし
      RockBreaking0             = 200030000, //!< 岩を壊す 0
      RockBreaking1             = 200030001, //!< 岩を壊す 1
      RockBreaking2             = 200030002, //!< 岩を壊す 2
      RockBreaking3             = 200030003, //!< 岩を壊す 3
      RockBroken                = 200030010, //!< 岩 破壊時
      TreeBreaking0             = 200040000, //!< 木を壊す 0
      TreeBreaking1             = 200040001, //!< 木を壊す 1
      TreeBreaking2             = 200040002, //!< 木を壊す 2
      TreeBreaking3             = 200040003, //!< 木を壊す 3
      TreeBroken                = 200040010, //!< 木 破壊時
      BranchBroken              = 200040011, //!< 木の枝 破壊時
      StumpBroken               = 200040012, //!< 切り株 破壊時
      TreeShaking               = 200040020, //!< 木を揺らす
      CanHarvestCrop            = 200050000, //!< 収穫できる作物のエフェクトを表示
      HarvestCrop               = 200060000, //!< 作物収穫
      WeedBroken                = 200070000, //!< 雑草破壊
      DepositBroken             = 200120000, //!< 鉱石 パーツ 破壊時
      PlaceSmall                = 200180000, //!< 小家具設置
      PlaceMedium               = 200180010, //!< 中家具設置
      PlaceLarge                = 200180020, //!< 大家具設置
      Keronpas                  = 200230000, //!< ケロンパスイベント
      CheerUpBomb               = 200240000, //!< 元気回復ボム
      GradeupLiquid             = 200250000, //!< グレードアップ液
      CannedSeason              = 200260000, //!< 缶詰め
      BodyPump                  = 200270000, //!< 空気入れ
      WeatherBox                = 200280000, //!< 天気箱
      SLChimney_Head            = 200290000, //!< SLチムニー煙 頭
      SLChimney_Body            = 200290010, //!< SLチムニー煙 体
      BeeIn                     = 200320000, //!< ハチが入る
      HoneyIn                   = 200320010, //!< ハチミツが入る
      Flatten                   = 200340000, //!< 地面ならし
      GoodLuckMoon              = 200350000, //!< 幸運のお月さまエフェクト
      Splash                    = 200500000, //!< 水しぶき
      BugRaceDash               = 200500010, //!< 虫レースダッシュ
      HorseRaceDash             = 200500011, //!< 馬レース　その他スタン時
      Heart                     = 300010000, //!< 親密度上昇, ドキドキ
      MediumHeart               = 300010010, //!< 親密度上昇中 
      SmallHeart                = 300010020, //!< 親密度上昇小
      SignQuestion              = 300030000, //!< クエオタイトル
      Sad                       = 300040000, //!< 消沈
      JukeboxNoteLoop           = 300070010, //!< ジュークボックス 音符 ループ版
      Sick                      = 300100000, //!< やる気がない、気絶

      // 別名.
      DigDig                    = DigPoint,       //!< 掘る場所
      GrassBroken               = WeedBroken,     //!< 草を刈る
      ID_0290000                = SLChimney_Head, //!< SLチムニー煙 頭

      None                      = -1,
    }

    /// <summary>
    /// Title effects come from a separate folder with a different prefix, e.g. id 5 gives
    /// "Prefabs/Title/eff_title_5" when is_title is set and "Effect/eff_5" otherwise.
    /// </summary>
    public static string GetResourcePath ( int id, bool is_title = false ) 
    {
      if( is_title ) 
      {
        return "Prefabs/Title/eff_title_" + id;
      }
      else 
      {
        return "Effect/eff_" + id; 
      }
    }

    /// <summary>
    /// 足音エフェクトIdを取得
    /// </summary>
    /// <returns>The foot step effect identifier.</returns>
    /// <param name="area_mask">Area mask.</param>
    /// <param name="is_winter">If set to <c>true</c> is winter.</param>
    public static int GetFootStepEffectId ( int area_mask, bool is_winter)
    {
     
     // The winter mask applies only when is_winter is set; both branches return the same footprint
     // effect. -1 means no footstep effect on this area.
     if ( is_winter && (area_mask & NavMeshArea.MASK_WINTER_FOOT_PRINT_AREA )> 0 ) {
        return 700030000;
      }
      if ( ( area_mask & NavMeshArea.MASK_FOOT_PRINT_AREA ) > 0  )
      {
        return 700030000;
      }
      return -1;
    }
  }
}

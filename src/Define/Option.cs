/*
 * Holds option-screen defaults and choice tables, and maps key-config action ids to display text
 * ids and input categories. The default indices point into the arrays: DefaultResolutionIndex 2
 * selects 1920x1080 in RESOLUSIONS and DefaultFPSIndex 1 selects 60 in FPS. Reordering either
 * array therefore changes the defaults. GetKeySettingNameId and GetKeySettingActionCategory use
 * the same 1–52 action id numbering, so a new action needs a case in both. GetMaxResolutionIndex
 * returns the last RESOLUSIONS index that fits within a given screen size.
 */
using UnityEngine;

namespace Define
{
		/// <summary>
		/// オプション.
		/// </summary>
		public static class Option
		{
				#region 初期値.
				//! BGMボリュームデフォルト値.
				public static readonly float DEFAULT_BGM_VOLUME	= 0.533334f;
				//! SEボリュームデフォルト値.
				public static readonly float DEFAULT_SE_VOLUME	= 0.533334f;
				//! ボイスボリュームデフォルト値.
				public static readonly float DEFAULT_VOICE_VOLUME = 0.266667f;

				//! ボリュームゲージのMax値.
				public static readonly int VOLUME_GAUGE_MAX = 20;
				//! ボリュームゲージの初期値.
				public static readonly int VOLUME_GAUGE_DEFAULT = 15;
				#endregion

				#region 表示設定.
				//! 下限表示項目値.
				public static readonly int[] FPS = {30, 60, -1};
				//! 表示解像度.
				public static readonly Vector2[] RESOLUSIONS = {
					new Vector2(1280, 720),
					new Vector2(1680, 1050),
					new Vector2(1920, 1080),
					new Vector2(1920, 1200),
					new Vector2(3840, 2160),
					new Vector2(3840, 2400),
				};
				//! 描画品質のデフォルト値.
				public static readonly TextureQualityEnum DefaultTextureQuality = TextureQualityEnum.Middle;
				//! 下限表示項目デフォルト値.
				public static readonly int DefaultFPSIndex = 1;
				// ウィンドウ形式のデフォルト値.
				public static readonly WindowModeEnum DefaultWindowMode = WindowModeEnum.FullScreen;
				//! 解像度デフォルト値.
				public static readonly int DefaultResolutionIndex = 2;
				//! 言語デフォルト値.
				public static readonly LanguageTypeEnum DefaultLanguage = LanguageTypeEnum.None;
				#endregion

				#region 列挙.
				/// <summary>
				/// 言語の種類.
				/// </summary>
				public enum LanguageTypeEnum
				{
						/// <summary>
						/// None (-1) is the default language and lies outside the 0-based range of
						/// the real languages, which run from AMERICAN_ENGLISH at 0 to KOREAN at 9.
						/// </summary>
						None = -1,
						AMERICAN_ENGLISH,
						FRENCH,
						SPANISH,
						LATIN_AMERICAN_SPANISH,
						GERMAN,
						ITALIAN,
						CHINESE,
						SIMPLIFIED_CHINESE,
						TRADITIONAL_CHINESE,
						KOREAN,
				}

				/// <summary>
				/// テクスチャ品質.
				/// </summary>
				public enum TextureQualityEnum
				{
						/// <summary>
						/// Implicit values are Low 0, Middle 1 and High 2; DefaultTextureQuality
						/// uses Middle.
						/// </summary>
						Low,
						Middle,
						High,
				}

				/// <summary>
				/// スクリーンモード.
				/// </summary>
				public enum WindowModeEnum
				{
						FullScreen,
						Window,
						BorderLess,

						/// <summary>
						/// Length evaluates to 3, the count of the modes declared before it. A new
						/// mode must go before Length for that count to stay right.
						/// </summary>
						Length, //! 数.

						/// <summary>
						/// Full is an alias with value 0. It is declared after Length so it does
						/// not raise the count.
						/// </summary>
						Full = FullScreen,
				}
				#endregion

				/// <summary>
				/// Returns the display text id for a key-config action id from 1 to 52. Zero,
				/// negatives and anything above 52 fall through to -1.
				/// </summary>
				public static int GetKeySettingNameId(int action_id)
				{
						// Several action ids map to the same text id, e.g. 6 and 52, or 42 and 46.
						// The text id alone cannot be used to recover the action id.
						switch(action_id) {
						case 1:  return 1727000100;// 【項目】キーコンフィグ：閉じる、戻る
						case 2:  return 1727000101;// 【項目】キーコンフィグ：移動・選択：左
						case 3:  return 1727000102;// 【項目】キーコンフィグ：移動・選択：右
						case 4:  return 1727000103;// 【項目】キーコンフィグ：移動・選択：上
						case 5:  return 1727000104;// 【項目】キーコンフィグ：移動・選択：下
						case 6:  return 1727000143;// 【項目】キーコンフィグ：決定・回答する
						case 7:  return 1727000105;// 【項目】キーコンフィグ：オプションを開く
						case 8:  return 1727000106;// 【項目】キーコンフィグ：図鑑を開く
						case 9:  return 1727000107;// 【項目】キーコンフィグ：スペシャル倉庫を開く
						case 10: return 1727000108;// 【項目】キーコンフィグ：ショップを開く
						case 11: return 1727000109;// 【項目】キーコンフィグ：キョウダイ契約を開く
						case 12: return 1727000110;// 【項目】キーコンフィグ：移動・向き変え：左
						case 13: return 1727000111;// 【項目】キーコンフィグ：移動・向き変え：右
						case 14: return 1727000112;// 【項目】キーコンフィグ：移動・向き変え：前
						case 15: return 1727000113;// 【項目】キーコンフィグ：移動・向き変え：後
						case 16: return 1727000114;// 【項目】キーコンフィグ：ダッシュアクション：左
						case 17: return 1727000115;// 【項目】キーコンフィグ：ダッシュアクション：右
						case 18: return 1727000116;// 【項目】キーコンフィグ：話しかける・開ける
						case 19: return 1727000117;// 【項目】キーコンフィグ：宝箱を開ける
						case 20: return 1727000118;// 【項目】キーコンフィグ：アイテムポーチから切り替える：前
						case 21: return 1727000119;// 【項目】キーコンフィグ：アイテムポーチから切り替える：後
						case 22: return 1727000120;// 【項目】キーコンフィグ：アイテムポーチを開く
						case 23: return 1727000102;// 【項目】キーコンフィグ：移動・選択：右
						case 24: return 1727000103;// 【項目】キーコンフィグ：移動・選択：上
						case 25: return 1727000121;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：1
						case 26: return 1727000122;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：2
						case 27: return 1727000123;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：3
						case 28: return 1727000124;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：4
						case 29: return 1727000125;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：5
						case 30: return 1727000126;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：6
						case 31: return 1727000127;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：7
						case 32: return 1727000128;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：8
						case 33: return 1727000129;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：拡張
						case 34: return 1727000130;// 【項目】キーコンフィグ：近づく：前
						case 35: return 1727000131;// 【項目】キーコンフィグ：近づく：後
						case 36: return 1727000132;// 【項目】キーコンフィグ：近づいて抱っこ、横抱きにする
						case 37: return 1727000122;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：2
						case 38: return 1727000133;// 【項目】キーコンフィグ：近づいて撫でる・触る
						case 39: return 1727000134;// 【項目】キーコンフィグ：近づいてブラッシング
						case 40: return 1727000135;// 【項目】キーコンフィグ：近づいて餌をあげる
						case 41: return 1727000136;// 【項目】キーコンフィグ：近づいておもちゃで遊ぶ
						case 42: return 1727000137;// 【項目】キーコンフィグ：移動：左
						case 43: return 1727000138;// 【項目】キーコンフィグ：移動：右
						case 44: return 1727000139;// 【項目】キーコンフィグ：移動：前
						case 45: return 1727000140;// 【項目】キーコンフィグ：移動：後
						case 46: return 1727000137;// 【項目】キーコンフィグ：移動：左
						case 47: return 1727000138;// 【項目】キーコンフィグ：移動：右
						case 48: return 1727000139;// 【項目】キーコンフィグ：移動：前
						case 49: return 1727000140;// 【項目】キーコンフィグ：移動：後
						case 50: return 1727000141;// 【項目】キーコンフィグ：カメラ回転：左
						case 51: return 1727000142;// 【項目】キーコンフィグ：カメラ回転：右
						// Action 52 reuses the confirm text id of action 6.
						case 52: return 1727000143;// 【項目】キーコンフィグ：決定（汎用）

						default: break;
						}

						return -1;
				}

				/// <summary>
				/// キーコンフィグ設定のアクションカテゴリを取得.
				/// </summary>
				/// <returns>対応するアクションカテゴリ.</returns>
				/// <param name="action_id">Action entity (スクリプトから.ActionIdで指定)</param>
				public static Input.ActionCategoryEnum GetKeySettingActionCategory(int action_id)
				{
						// Puts each key-config action id into the input category its binding
						// belongs to. Ids map in contiguous runs: 1–11 Menu, 12–19 Basic and 20–24
						// Bag.
						switch(action_id) {
						case 1:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：閉じる、戻る
						case 2:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：移動・選択：左
						case 3:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：移動・選択：右
						case 4:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：移動・選択：上
						case 5:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：移動・選択：下
						case 6:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：決定・回答する
						case 7:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：オプションを開く
						case 8:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：図鑑を開く
						case 9:  return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：スペシャル倉庫を開く
						case 10: return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：ショップを開く
						case 11: return Input.ActionCategoryEnum.Menu;// 【項目】キーコンフィグ：キョウダイ契約を開く
						case 12: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：移動・向き変え：左
						case 13: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：移動・向き変え：右
						case 14: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：移動・向き変え：前
						case 15: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：移動・向き変え：後
						case 16: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：ダッシュアクション：左
						case 17: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：ダッシュアクション：右
						case 18: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：話しかける・開ける
						case 19: return Input.ActionCategoryEnum.Basic;// 【項目】キーコンフィグ：宝箱を開ける
						case 20: return Input.ActionCategoryEnum.Bag;// 【項目】キーコンフィグ：アイテムポーチから切り替える：前
						case 21: return Input.ActionCategoryEnum.Bag;// 【項目】キーコンフィグ：アイテムポーチから切り替える：後
						case 22: return Input.ActionCategoryEnum.Bag;// 【項目】キーコンフィグ：アイテムポーチを開く
						case 23: return Input.ActionCategoryEnum.Bag;// 【項目】キーコンフィグ：移動・選択：右
						case 24: return Input.ActionCategoryEnum.Bag;// 【項目】キーコンフィグ：移動・選択：上
						// The runs continue with 25–30 Animal, 31–33 Silo, 34–36 Furniture, 37–38
						// Villager and 39–41 Shipping.
						case 25: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：1
						case 26: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：2
						case 27: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：3
						case 28: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：4
						case 29: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：5
						case 30: return Input.ActionCategoryEnum.Animal;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：6
						case 31: return Input.ActionCategoryEnum.Silo;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：7
						case 32: return Input.ActionCategoryEnum.Silo;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：8
						case 33: return Input.ActionCategoryEnum.Silo;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：拡張
						case 34: return Input.ActionCategoryEnum.Furniture;// 【項目】キーコンフィグ：近づく：前
						case 35: return Input.ActionCategoryEnum.Furniture;// 【項目】キーコンフィグ：近づく：後
						case 36: return Input.ActionCategoryEnum.Furniture;// 【項目】キーコンフィグ：近づいて抱っこ、横抱きにする
						case 37: return Input.ActionCategoryEnum.Villager;// 【項目】キーコンフィグ：アイテムポーチから直接切り替える：2
						case 38: return Input.ActionCategoryEnum.Villager;// 【項目】キーコンフィグ：近づいて撫でる・触る
						case 39: return Input.ActionCategoryEnum.Shipping;// 【項目】キーコンフィグ：近づいてブラッシング
						case 40: return Input.ActionCategoryEnum.Shipping;// 【項目】キーコンフィグ：近づいて餌をあげる
						case 41: return Input.ActionCategoryEnum.Shipping;// 【項目】キーコンフィグ：近づいておもちゃで遊ぶ
						// Actions 42–45 (Movement) and 46–49 (Direction) share text ids pairwise,
						// so only the category tells the two sets apart.
						case 42: return Input.ActionCategoryEnum.Movement;// 【項目】キーコンフィグ：移動：左
						case 43: return Input.ActionCategoryEnum.Movement;// 【項目】キーコンフィグ：移動：右
						case 44: return Input.ActionCategoryEnum.Movement;// 【項目】キーコンフィグ：移動：前
						case 45: return Input.ActionCategoryEnum.Movement;// 【項目】キーコンフィグ：移動：後
						case 46: return Input.ActionCategoryEnum.Direction;// 【項目】キーコンフィグ：移動：左
						case 47: return Input.ActionCategoryEnum.Direction;// 【項目】キーコンフィグ：移動：右
						case 48: return Input.ActionCategoryEnum.Direction;// 【項目】キーコンフィグ：移動：前
						case 49: return Input.ActionCategoryEnum.Direction;// 【項目】キーコンフィグ：移動：後
						case 50: return Input.ActionCategoryEnum.Camera;// 【項目】キーコンフィグ：カメラ回転：左
						case 51: return Input.ActionCategoryEnum.Camera;// 【項目】キーコンフィグ：カメラ回転：右
						// Action 52 has no category and returns None, the same value that unknown
						// ids get.
						case 52: return Input.ActionCategoryEnum.None;// 【項目】キーコンフィグ：決定（汎用）

						default: break;
						}

						// Unknown ids, including 0 and negatives, return None rather than
						// throwing.
						return Input.ActionCategoryEnum.None;
				}

				/// <summary>
				/// 画面モードに応じた最大解像度インデックス.
				/// </summary>
				public static int GetMaxResolutionIndex(int screen_width, int screen_height)
				{
						// result starts at 0, so a screen smaller than 1280x720 still gets the
						// first entry.
						int result  = 0;
						Vector2 resolution;
						Vector2 max = Vector2.zero;

						// Every entry is tested in order, and a later fitting entry replaces an
						// earlier one, so the answer is the last index that fits. For 1920x1080,
						// entries 0, 1 (1680x1050) and 2 fit, and 2 is returned. For 1680x1200,
						// only 0 and 1 fit, so 1 is returned. For 3840x2160, the result is 4.
						for (int i = 0; i < Option.RESOLUSIONS.Length; ++i)
						{
								resolution = Option.RESOLUSIONS[i];

								// Width and height must both fit, and an equal size counts as
								// fitting.
								if (resolution.x <= screen_width && resolution.y <= screen_height)
								{
										if (resolution.x > max.x && resolution.y > max.y)
										{
												result = i;
										}
								}
						}

						// The value is an index into RESOLUSIONS, not a pixel size.
						return result;
				}
		}
}

/*
 * Collects sound ids, plus helpers that pick a sound for an action or for the ground underfoot and
 * that build resource paths from ids. BgmEnum, SEEnum and PlayerVoiceEnum carry the numeric ids
 * themselves. The Bgm, Se and Voice path helpers append that number to a fixed folder prefix, so
 * an enum value cast to int goes straight into a path. GetShowActionSoundId and GetFootStepSoundId
 * return plain ints that equal SEEnum values, or -1 when nothing applies. Id and EffectIdEnum
 * re-expose selected SEEnum values under other types.
 */
using UnityEngine;

namespace Define
{
	/// <summary>
	/// サウンド.
	/// </summary>
	public static class Sound
	{
		//! 行動開始SEの再生遅延時間.
		public const float SHOW_SOUND_DELAY_TIME = 0.45f;

		//! SE_ONE_SHOTで再生する上限数.
		public static readonly int ONE_SHOT_SE_LIMIT = 9;

		//! テスト用ボイスID.
		public static readonly int TEST_VOICE_ID = 100000000;

		//! 屋外の特定エリア限定の環境音のボリューム.
		public static readonly float OUTDOOR_ENVIRONMENT_SE_VOLUME = 0.8f;
		//! 屋内の特定エリア限定の環境音のボリューム.
		public static readonly float INDOOR_ENVIRONMENT_SE_VOLUME = 0.4f;

		/// <summary>
		/// BGMの種類.
		/// </summary>
		public enum BgmEnum
		{
			/// <summary>
			/// None is -1, apart from every real id. Each other member's value equals the number in
			/// its name, e.g. ID_1000000 cast to int gives Sound/Bgm/bgm_1000000 through
			/// GetBgmResourcePath.
			/// </summary>
			None = -1,
			ID_1000000 = 1000000, // tbl/csv/sound/1times_farm.csv.
			ID_1000100 = 1000100, // tbl/csv/sound/1times_dairy.csv.
			ID_1000200 = 1000200, // tbl/csv/sound/1times_barn.csv.
			ID_2000000 = 2000000, // tbl/csv/sound/2times_farm.csv.
			ID_2000100 = 2000100, // tbl/csv/sound/2times_dairy.csv.
			ID_2000200 = 2000200, // tbl/csv/sound/2times_barn.csv.
			ID_2000300 = 2000300, // tbl/csv/sound/2times_stable.csv.
			ID_2000400 = 2000400, // tbl/csv/sound/2times_fall_farm.csv.
			ID_2000500 = 2000500, // tbl/csv/sound/2times_fall_dairy.csv.
			ID_2000600 = 2000600, // tbl/csv/sound/2times_fall_barn.csv.
			ID_2000700 = 2000700, // tbl/csv/sound/2times_fall_stable.csv.
			ID_2000800 = 2000800, // tbl/csv/sound/2times_winter_farm.csv.
			ID_2000900 = 2000900, // tbl/csv/sound/2times_winter_dairy.csv.
			ID_2001000 = 2001000, // tbl/csv/sound/2times_winter_barn.csv.
			ID_2001100 = 2001100, // tbl/csv/sound/2times_winter_stable.csv.
			ID_2001200 = 2001200, // tbl/csv/sound/2times_winter_forcave.csv.
			ID_2001300 = 2001300, // tbl/csv/sound/2times_hotspring.csv.
			ID_2001400 = 2001400, // tbl/csv/sound/2times_toilet.csv.
			ID_2001500 = 2001500, // tbl/csv/sound/2times_village.csv.
			ID_2001600 = 2001600, // tbl/csv/sound/2times_shop.csv.
			ID_2001700 = 2001700, // tbl/csv/sound/2times_warehouse.csv.
			ID_2001800 = 2001800, // tbl/csv/sound/2times_fairy_forest.csv.
			ID_2001900 = 2001900, // tbl/csv/sound/2times_fall_forcave.csv.
			ID_2002000 = 2002000, // tbl/csv/sound/2times_winter_shelter.csv.
			ID_2002100 = 2002100, // tbl/csv/sound/2times_winter_park.csv.
			ID_2002200 = 2002200, // tbl/csv/sound/2times_winter_village.csv.
			ID_2002300 = 2002300, // tbl/csv/sound/2times_hotspring_cloudy.csv.
			ID_3000000 = 3000000, // tbl/csv/sound/3times_farm.csv.
			ID_3000100 = 3000100, // tbl/csv/sound/3times_dairy.csv.
			ID_3000200 = 3000200, // tbl/csv/sound/3times_barn.csv.
			ID_3000300 = 3000300, // tbl/csv/sound/3times_stable.csv.
			ID_3000400 = 3000400, // tbl/csv/sound/3times_fall_farm.csv.
			ID_3000500 = 3000500, // tbl/csv/sound/3times_fall_dairy.csv.
			ID_3000600 = 3000600, // tbl/csv/sound/3times_fall_barn.csv.
			ID_3000700 = 3000700, // tbl/csv/sound/3times_fall_stable.csv.
			ID_5000000 = 5000000, // tbl/csv/sound/5_skate.csv.
		}

		/// <summary>
		/// プレイヤーボイスの種類.
		/// </summary>
		public enum PlayerVoiceEnum
		{
			/// <summary>
			/// This enum has no None member. Both values go through GetVoiceResourcePath, e.g.
			/// WakeUp gives Sound/Voice/voice_100432300.
			/// </summary>
			WakeUp = 100432300, // tbl/csv/sound/voice_wakeup.csv.
			Sleep = 100880000, // tbl/csv/sound/voice_sleep.csv.
		}

		/// <summary>
		/// SEの種類.
		/// </summary>
		public enum SEEnum
		{
			/// <summary>
			/// Values are sparse rather than sequential; for example, ID_6001300 is followed by
			/// ID_6001600. Adding to a member's value does not reliably land on another member, so
			/// refer to ids by name.
			/// </summary>
			None = -1,
			/// <summary>
			/// SEEnum reuses numbers that BgmEnum also uses, e.g. 1000000 and 2000000. An int alone
			/// does not say whether it is a BGM or an SE; the path helper it is passed to decides
			/// the folder.
			/// </summary>
			ID_1000000 = 1000000, // tbl/csv/sound/UI_se_hokan_push.csv.
			ID_1000100 = 1000100, // tbl/csv/sound/UI_se_hokan_diary.csv.
			ID_1000200 = 1000200, // tbl/csv/sound/UI_se_save_menu_icon.csv.
			ID_1000300 = 1000300, // tbl/csv/sound/UI_se_pouch_menu_open.csv.
			ID_1000400 = 1000400, // tbl/csv/sound/UI_se_pouch_rotate.csv.
			ID_1000500 = 1000500, // tbl/csv/sound/UI_se_pose_menu_open.csv.
			ID_1000600 = 1000600, // tbl/csv/sound/UI_se_pose_chakuse_table.csv.
			ID_1000700 = 1000700, // tbl/csv/sound/UI_se_pose_pc.csv.
			ID_1000800 = 1000800, // tbl/csv/sound/UI_se_pose_tv.csv.
			ID_1000900 = 1000900, // tbl/csv/sound/UI_se_pose_gome.csv.
			ID_1001000 = 1001000, // tbl/csv/sound/UI_se_pose_dance.csv.
			ID_1001100 = 1001100, // tbl/csv/sound/UI_se_pose_esneeze.csv.
			ID_1001200 = 1001200, // tbl/csv/sound/UI_se_pose_sleep.csv.
			ID_1001300 = 1001300, // tbl/csv/sound/UI_se_pose_pray.csv.
			ID_1001400 = 1001400, // tbl/csv/sound/UI_se_pose_update.csv.
			ID_1001500 = 1001500, // tbl/csv/sound/UI_se_pose_sleep1.csv.
			ID_1001600 = 1001600, // tbl/csv/sound/UI_se_pose_pc1.csv.
			ID_1001700 = 1001700, // tbl/csv/sound/UI_se_pose_run.csv.
			ID_1001800 = 1001800, // tbl/csv/sound/UI_se_pouch_close.csv.
			ID_2000000 = 2000000, // tbl/csv/sound/op_tohoka.csv.
			ID_2000100 = 2000100, // tbl/csv/sound/op_tohoka_hit.csv.
			ID_2000200 = 2000200, // tbl/csv/sound/op_bochi_push.csv.
			ID_2000300 = 2000300, // tbl/csv/sound/op_bochi_hit.csv.
			ID_2000400 = 2000400, // tbl/csv/sound/op_damage.csv.
			ID_2000500 = 2000500, // tbl/csv/sound/op_yuki_push.csv.
			ID_2000600 = 2000600, // tbl/csv/sound/op_yuki_hit.csv.
			ID_2000700 = 2000700, // tbl/csv/sound/op_ukulele_push.csv.
			ID_2000800 = 2000800, // tbl/csv/sound/op_guitar_push.csv.
			ID_2000900 = 2000900, // tbl/csv/sound/op_flute_push.csv.
			ID_2001000 = 2001000, // tbl/csv/sound/op_ukulele_hit.csv.
			ID_2001100 = 2001100, // tbl/csv/sound/op_guitar_hit.csv.
			ID_2001200 = 2001200, // tbl/csv/sound/op_flute_hit.csv.
			ID_2001300 = 2001300, // tbl/csv/sound/op_ukulele_push_winter.csv.
			ID_2001400 = 2001400, // tbl/csv/sound/op_guitar_push_winter.csv.
			ID_2001500 = 2001500, // tbl/csv/sound/op_flute_push_winter.csv.
			ID_2001600 = 2001600, // tbl/csv/sound/op_ukulele_hit_winter.csv.
			ID_2001700 = 2001700, // tbl/csv/sound/op_guitar_hit_winter.csv.
			ID_2001800 = 2001800, // tbl/csv/sound/op_flute_hit_winter.csv.
			ID_2001900 = 2001900, // tbl/csv/sound/1times_tokihir.csv.
			ID_2002000 = 2002000, // tbl/csv/sound/op_woodknock.csv.
			ID_2002100 = 2002100, // tbl/csv/sound/op_drow.csv.
			ID_2002200 = 2002200, // tbl/csv/sound/op_nabekishi.csv.
			ID_2002300 = 2002300, // tbl/csv/sound/opse1_bocchi_snow.csv.
			ID_2002400 = 2002400, // tbl/csv/sound/opse2_bocchi_snow.csv.
			ID_2002500 = 2002500, // tbl/csv/sound/opse3_bocchi_snow.csv.
			ID_2002600 = 2002600, // tbl/csv/sound/opse4_bocchi_snow.csv.
			ID_2002700 = 2002700, // tbl/csv/sound/opse5_bocchi_snow.csv.
			ID_2002800 = 2002800, // tbl/csv/sound/opse6_bocchi_snow.csv.
			ID_2002900 = 2002900, // tbl/csv/sound/opse7_bocchi_snow.csv.
			ID_2003000 = 2003000, // tbl/csv/sound/op_despon_push.csv.
			ID_2003100 = 2003100, // tbl/csv/sound/op_chrimnoble.csv.
			ID_2003200 = 2003200, // tbl/csv/sound/op_takibi.csv.
			ID_2003300 = 2003300, // tbl/csv/sound/op_bochi_push2.csv.
			ID_2003400 = 2003400, // tbl/csv/sound/op_bochi_hit2.csv.
			ID_2003500 = 2003500, // tbl/csv/sound/op_bochi_push3.csv.
			ID_2003600 = 2003600, // tbl/csv/sound/op_bochi_hit3.csv.
			ID_2003700 = 2003700, // tbl/csv/sound/op_bochi_push4.csv.
			ID_2003800 = 2003800, // tbl/csv/sound/op_bochi_hit4.csv.
			ID_2003900 = 2003900, // tbl/csv/sound/op_tohoka_Mother.csv.
			ID_2004000 = 2004000, // tbl/csv/sound/op_coockingSE.csv.
			ID_2004100 = 2004100, // tbl/csv/sound/op_kamaguchi.csv.
			/// <summary>
			/// Within this run the last digits step by 1 rather than by 100, e.g. ID_3000000 to
			/// ID_3000002.
			/// </summary>
			ID_3000000 = 3000000, // tbl/csv/sound/cat_dajare01_a.csv.
			ID_3000001 = 3000001, // tbl/csv/sound/cat_dajare02_a.csv.
			ID_3000002 = 3000002, // tbl/csv/sound/cat_dajare03_a.csv.
			ID_3000100 = 3000100, // tbl/csv/sound/cat_dajare01_b.csv.
			ID_3000101 = 3000101, // tbl/csv/sound/cat_dajare02_b.csv.
			ID_3000102 = 3000102, // tbl/csv/sound/cat_dajare03_b.csv.
			ID_3000200 = 3000200, // tbl/csv/sound/cat_dajare01_c.csv.
			ID_3000201 = 3000201, // tbl/csv/sound/cat_dajare02_c.csv.
			ID_3000202 = 3000202, // tbl/csv/sound/cat_dajare03_c.csv.
			ID_3000300 = 3000300, // tbl/csv/sound/cat_dajare01_d.csv.
			ID_3000301 = 3000301, // tbl/csv/sound/cat_dajare02_d.csv.
			ID_3000302 = 3000302, // tbl/csv/sound/cat_dajare03_d.csv.
			ID_3000400 = 3000400, // tbl/csv/sound/cat_dajare01_e.csv.
			ID_3000401 = 3000401, // tbl/csv/sound/cat_dajare02_e.csv.
			ID_3000402 = 3000402, // tbl/csv/sound/cat_dajare03_e.csv.
			ID_3000500 = 3000500, // tbl/csv/sound/cat_dajare01_f.csv.
			ID_3000501 = 3000501, // tbl/csv/sound/cat_dajare02_f.csv.
			ID_3000502 = 3000502, // tbl/csv/sound/cat_dajare03_f.csv.
			ID_3000600 = 3000600, // tbl/csv/sound/food_cookie.csv.
			ID_3000601 = 3000601, // tbl/csv/sound/food_pudding.csv.
			ID_3100100 = 3100100, // tbl/csv/sound/cat_crush.csv.
			ID_3100101 = 3100101, // tbl/csv/sound/cat_pashaw.csv.
			ID_3100102 = 3100102, // tbl/csv/sound/cat_tasaashi.csv.
			ID_3100200 = 3100200, // tbl/csv/sound/cat_big.csv.
			ID_3100201 = 3100201, // tbl/csv/sound/cat_middle.csv.
			ID_3100202 = 3100202, // tbl/csv/sound/cat_small.csv.
			/// <summary>
			/// Footstep ids pair a start member ending in 00 with a stop member ending in 01 for
			/// each surface. GetFootStepSoundId returns only the members ending in 00 here, plus
			/// 8000800 for the chimney.
			/// </summary>
			ID_4000000 = 4000000, // tbl/csv/sound/fstep_gls_start.csv.
			ID_4000001 = 4000001, // tbl/csv/sound/fstep_gls_stop.csv.
			ID_4000100 = 4000100, // tbl/csv/sound/fstep_soil_start.csv.
			ID_4000101 = 4000101, // tbl/csv/sound/fstep_soil_stop.csv.
			ID_4000200 = 4000200, // tbl/csv/sound/fstep_rock_start.csv.
			ID_4000201 = 4000201, // tbl/csv/sound/fstep_rock_stop.csv.
			ID_4000300 = 4000300, // tbl/csv/sound/fstep_wood_start.csv.
			ID_4000301 = 4000301, // tbl/csv/sound/fstep_wood_stop.csv.
			ID_4000400 = 4000400, // tbl/csv/sound/fstep_sea_start.csv.
			ID_4000401 = 4000401, // tbl/csv/sound/fstep_sea_stop.csv.
			ID_4000500 = 4000500, // tbl/csv/sound/fstep_flu_start.csv.
			ID_4000501 = 4000501, // tbl/csv/sound/fstep_flu_stop.csv.
			ID_4000600 = 4000600, // tbl/csv/sound/fstep_cave_start.csv.
			ID_4000601 = 4000601, // tbl/csv/sound/fstep_cave_stop.csv.
			ID_4000700 = 4000700, // tbl/csv/sound/fstep_gls_start_winter.csv.
			ID_4000701 = 4000701, // tbl/csv/sound/fstep_gls_stop_winter.csv.
			ID_4000800 = 4000800, // tbl/csv/sound/fstep_gls_start_winter_deep.csv.
			ID_4000801 = 4000801, // tbl/csv/sound/fstep_gls_stop_winter_deep.csv.
			ID_4000900 = 4000900, // tbl/csv/sound/fstep_soil_winter.csv.
			ID_4000901 = 4000901, // tbl/csv/sound/fstep_soil_winter_stop.csv.
			ID_5000000 = 5000000, // tbl/csv/sound/run_bocchi_snow.csv.
			ID_5000100 = 5000100, // tbl/csv/sound/jump_bocchi_snow.csv.
			ID_5000101 = 5000101, // tbl/csv/sound/inertia_bocchi_snow.csv.
			ID_5000200 = 5000200, // tbl/csv/sound/pickup_bocchi_snow.csv.
			ID_5000201 = 5000201, // tbl/csv/sound/pickup_bocchi_down_hand.csv.
			ID_5000300 = 5000300, // tbl/csv/sound/lift_bocchi_snow.csv.
			ID_5000301 = 5000301, // tbl/csv/sound/lift_bocchi_down_snow.csv.
			ID_5000400 = 5000400, // tbl/csv/sound/interval_bocchi_snow.csv.
			ID_5000401 = 5000401, // tbl/csv/sound/interval_bocchi_snow_up.csv.
			ID_5000500 = 5000500, // tbl/csv/sound/jump_bocchi_rail.csv.
			ID_5000600 = 5000600, // tbl/csv/sound/fastest_bocchi_snow.csv.
			ID_5000700 = 5000700, // tbl/csv/sound/hit_bocchi_rail.csv.
			ID_6000000 = 6000000, // tbl/csv/sound/bc2_162_open.csv.
			ID_6000100 = 6000100, // tbl/csv/sound/bc2_162_close.csv.
			ID_6000200 = 6000200, // tbl/csv/sound/bc2_412_open.csv.
			ID_6000300 = 6000300, // tbl/csv/sound/bc2_412_close.csv.
			ID_6000400 = 6000400, // tbl/csv/sound/bc2_413_open.csv.
			ID_6000500 = 6000500, // tbl/csv/sound/bc2_413_close.csv.
			ID_6000600 = 6000600, // tbl/csv/sound/bc2_414_open.csv.
			ID_6000700 = 6000700, // tbl/csv/sound/bc2_414_close.csv.
			ID_6000800 = 6000800, // tbl/csv/sound/bc2_431_close.csv.
			ID_6000900 = 6000900, // tbl/csv/sound/bc2_432_close.csv.
			ID_6001000 = 6001000, // tbl/csv/sound/bc2_433_open.csv.
			ID_6001100 = 6001100, // tbl/csv/sound/bc2_433_close.csv.
			ID_6001200 = 6001200, // tbl/csv/sound/bc2_471_open.csv.
			ID_6001300 = 6001300, // tbl/csv/sound/bc2_471_close.csv.
			ID_6001600 = 6001600, // tbl/csv/sound/bc2_481_close.csv.
			ID_6001700 = 6001700, // tbl/csv/sound/bc2_482_close.csv.
			ID_6001800 = 6001800, // tbl/csv/sound/bc2_484_close.csv.
			ID_6001900 = 6001900, // tbl/csv/sound/bc2_485_close.csv.
			ID_6002000 = 6002000, // tbl/csv/sound/bc2_486_close.csv.
			ID_6002100 = 6002100, // tbl/csv/sound/bc2_488_close.csv.
			ID_6002200 = 6002200, // tbl/csv/sound/bc2_491_close.csv.
			ID_6002300 = 6002300, // tbl/csv/sound/bc2_492_close.csv.
			ID_6002400 = 6002400, // tbl/csv/sound/bc2_493_close.csv.
			ID_6002500 = 6002500, // tbl/csv/sound/bc2_494_close.csv.
			ID_6002600 = 6002600, // tbl/csv/sound/bc2_495_close.csv.
			ID_6002700 = 6002700, // tbl/csv/sound/bc2_496_close.csv.
			ID_6002800 = 6002800, // tbl/csv/sound/bc2_501_open.csv.
			ID_6002900 = 6002900, // tbl/csv/sound/bc2_501_close.csv.
			ID_7000000 = 7000000, // tbl/csv/sound/SE_obstacle_start.csv.
			ID_7000100 = 7000100, // tbl/csv/sound/SE_obstacle_Broken1.csv.
			ID_7000200 = 7000200, // tbl/csv/sound/SE_obstacle_Broken2.csv.
			ID_7000300 = 7000300, // tbl/csv/sound/SE_obstacle_Broken3.csv.
			ID_7000400 = 7000400, // tbl/csv/sound/SE_obstacle_Broken4.csv.
			ID_7000500 = 7000500, // tbl/csv/sound/SE_obstacle_Broken5.csv.
			ID_7000600 = 7000600, // tbl/csv/sound/SE_obstacle_Broken6.csv.
			ID_7000700 = 7000700, // tbl/csv/sound/SE_obstacle_Broken7.csv.
			ID_7000800 = 7000800, // tbl/csv/sound/SE_obstacle_Broken8.csv.
			ID_7000900 = 7000900, // tbl/csv/sound/SE_crop_start.csv.
			ID_7001000 = 7001000, // tbl/csv/sound/SE_crop_Harvest.csv.
			ID_7001100 = 7001100, // tbl/csv/sound/SE_crop_storage.csv.
			ID_7001200 = 7001200, // tbl/csv/sound/SE_crop_water.csv.
			ID_7001300 = 7001300, // tbl/csv/sound/SE_ridge_plant.csv.
			ID_7001400 = 7001400, // tbl/csv/sound/SE_ridge_reform.csv.
			ID_7001500 = 7001500, // tbl/csv/sound/SE_ridge_compost.csv.
			ID_7001600 = 7001600, // tbl/csv/sound/SE_fruits_open.csv.
			ID_7001700 = 7001700, // tbl/csv/sound/SE_fruits_close.csv.
			ID_7001800 = 7001800, // tbl/csv/sound/SE_toilet2_open.csv.
			ID_7001900 = 7001900, // tbl/csv/sound/SE_toilet2_close.csv.
			ID_7002000 = 7002000, // tbl/csv/sound/SE_toilet3_open.csv.
			ID_7002100 = 7002100, // tbl/csv/sound/SE_toilet3_close.csv.
			ID_7002200 = 7002200, // tbl/csv/sound/SE_cookware_collection.csv.
			ID_7100100 = 7100100, // tbl/csv/sound/UI_se_upgrade_tool2.csv.
			ID_7100200 = 7100200, // tbl/csv/sound/UI_se_cook_getitem.csv.
			ID_7100300 = 7100300, // tbl/csv/sound/UI_se_cook_start.csv.
			ID_7100400 = 7100400, // tbl/csv/sound/UI_se_bug_get.csv.
			ID_7100500 = 7100500, // tbl/csv/sound/UI_se_fish_get.csv.
			ID_7100600 = 7100600, // tbl/csv/sound/UI_se_lithograph_get.csv.
			ID_7100700 = 7100700, // tbl/csv/sound/UI_se_lithograph_Select.csv.
			ID_7100800 = 7100800, // tbl/csv/sound/UI_se_lithograph_action.csv.
			ID_7100802 = 7100802, // tbl/csv/sound/UI_se_lithograph_action2.csv.
			ID_7100900 = 7100900, // tbl/csv/sound/UI_se_lithograph_finish.csv.
			ID_8000000 = 8000000, // tbl/csv/sound/placeobj_se_open.csv.
			ID_8000100 = 8000100, // tbl/csv/sound/placeobj_se_item.csv.
			ID_8000200 = 8000200, // tbl/csv/sound/placeobj_se_take.csv.
			ID_8000300 = 8000300, // tbl/csv/sound/placeobj_se_close.csv.
			ID_8000400 = 8000400, // tbl/csv/sound/placeobj_peter_UP.csv.
			ID_8000500 = 8000500, // tbl/csv/sound/placeobj_peter_hit.csv.
			ID_8000600 = 8000600, // tbl/csv/sound/placeobj_se_vanish.csv.
			ID_8000700 = 8000700, // tbl/csv/sound/placeobj_permit.csv.
			ID_8000800 = 8000800, // tbl/csv/sound/placeobj_chimney.csv.
			ID_8010100 = 8010100, // tbl/csv/sound/animal_option_open.csv.
			ID_8010200 = 8010200, // tbl/csv/sound/animal_option_close.csv.
			ID_8010300 = 8010300, // tbl/csv/sound/animal_option_limit.csv.
			ID_9000000 = 9000000, // tbl/csv/sound/village_se_emoji_close.csv.
			ID_9000100 = 9000100, // tbl/csv/sound/village_se_emoji_get.csv.
			ID_9000200 = 9000200, // tbl/csv/sound/village_se_emoji_yanyan.csv.
			ID_9000300 = 9000300, // tbl/csv/sound/village_se_emoji_yanyan2.csv.
			ID_9000400 = 9000400, // tbl/csv/sound/village_se_goddess_close.csv.
			ID_9000500 = 9000500, // tbl/csv/sound/village_se_emoji_swing.csv.
			ID_9000600 = 9000600, // tbl/csv/sound/village_se_emoji_unlock.csv.
			ID_9000700 = 9000700, // tbl/csv/sound/village_se_syanho.csv.
			ID_9000800 = 9000800, // tbl/csv/sound/village_se_bouncyballoon.csv.
			ID_9000900 = 9000900, // tbl/csv/sound/village_se_plow.csv.
			ID_9001000 = 9001000, // tbl/csv/sound/village_se_ice.csv.
		}

		/// <summary>
		/// SEのID（int で渡す SEEnum の値）.
		/// </summary>
		public static class Id
		{
			/// <summary>
			/// These are const rather than static readonly, so they are compile-time constants
			/// usable in switch case labels and attribute arguments. The cast from SEEnum keeps
			/// each number defined in one place.
			/// </summary>
			public const int ID_2003300 = (int)SEEnum.ID_2003300; // tbl/csv/sound/op_bochi_push2.csv.
			public const int ID_2003400 = (int)SEEnum.ID_2003400; // tbl/csv/sound/op_bochi_hit2.csv.
			/// <summary>
			/// The same value, 8000600, also backs SE_FARM_CURSE_FADE and SE_FARM_EFFECT.
			/// </summary>
			public const int ID_8000600 = (int)SEEnum.ID_8000600; // tbl/csv/sound/placeobj_se_vanish.csv.
		}

		/// <summary>
		/// 料理のSE.
		/// </summary>
		public enum EffectIdEnum
		{
			/// <summary>
			/// Values are taken from SEEnum at compile time, so changing the SEEnum member changes
			/// these too once the code is recompiled.
			/// </summary>
			CookingToolHand = (int)SEEnum.ID_2004000,	// 調理器具なし（手で料理）: tbl/csv/sound/op_coockingSE.csv.
			/// <summary>
			/// CookingComplete's value, 7100200, is the same number GetShowActionSoundId returns
			/// for GetCookingTool, GetBag and CreateMaker.
			/// </summary>
			CookingComplete = (int)SEEnum.ID_7100200,	// 完成: tbl/csv/sound/UI_se_cook_getitem.csv.
		}

		//! 画面反転（呪い）がかかる・消えるSE.
		public static readonly int SE_FARM_CURSE_FADE = (int)SEEnum.ID_8000600;
		//! ガジェットの効果のSE（ほかのガジェットの効果と同じ placeobj_se_vanish）.
		public static readonly int SE_FARM_EFFECT = (int)SEEnum.ID_8000600;

		/// <summary>
		/// 行動開始時再生SEのタイプ.
		/// 新規の場合は最後に記載すること.
		/// </summary>
		public enum ShowActionSETypeEnum
		{
			/// <summary>
			/// None is -1 and the rest number implicitly from 0, with BugCatching at 0 and
			/// GetHandOverItem at 9. Inserting a member mid-list would shift every later value.
			/// </summary>
			None = -1,
			BugCatching,		// 虫取り.
			Fishing,			// 釣り.
			UpgradeTool,		// ツール交換.
			Cooking,			// 料理.
			GetLithography,		// リソグラフ.
			GetCookingTool,		// 調理器具ゲット.
			GetBag,				// カバンゲット.
			CreateMaker,		// クラフトマシンからのアイテム取得音.
			GetSecretTool,		// 秘密道具ゲット.
			GetHandOverItem,	// 受け取りで手渡しするサウンド.
		}

		/// <summary>
		/// サウンドの種類.
		/// </summary>
		public enum TypeEnum
		{
			/// <summary>
			/// None sits at -1, outside the counted range.
			/// </summary>
			None = -1,
			Bgm,		// BGM.
			SE,			// SE.
			Voice,		// ボイス.

			/// <summary>
			/// Length evaluates to 3 (Bgm 0, SE 1, Voice 2), so it can size per-type arrays.
			/// </summary>
			Length,		// 数.
		}

		#region 便利関数.
		/// <summary>
		/// 行動開始SEのIDを返す.
		/// </summary>
		public static int GetShowActionSoundId(ShowActionSETypeEnum type)
		{
			// Maps an action kind to an SEEnum id as a plain int. None and any unlisted value give
			// -1.
			switch(type) 
			{
			// Bug catching and fishing share one id, 7100500.
			case ShowActionSETypeEnum.BugCatching:		return 7100500;
			case ShowActionSETypeEnum.Fishing:			return 7100500;
			case ShowActionSETypeEnum.UpgradeTool:		return 7100100;
			// Cooking has no return of its own and falls through to the GetHandOverItem case, so
			// both give 2004100.
			case ShowActionSETypeEnum.Cooking:	
			case ShowActionSETypeEnum.GetHandOverItem:	return 2004100;
			case ShowActionSETypeEnum.GetLithography:	return 7100700;
			// Cooking tool, bag and craft-machine pickups share one id, 7100200.
			case ShowActionSETypeEnum.GetCookingTool:	return 7100200;
			case ShowActionSETypeEnum.GetBag:			return 7100200;
			case ShowActionSETypeEnum.CreateMaker:		return 7100200;
			case ShowActionSETypeEnum.GetSecretTool:	return 7100700;
			default:									return -1;
			}
		}

		/// <summary>
		/// 足音SEのIDを返す.
		/// </summary>
		public static int GetFootStepSoundId(int area_mask, bool is_winter, bool is_slchimney)
		{
			// スーパーらくらくピーターの煙突.
			if (is_slchimney) {
				// The chimney flag is checked first and overrides any area mask.
				return 8000800;
			}

			// Checks run in a fixed order and the first match wins, so a mask with both grass and
			// soil bits set gives the grass sound. The grass, soil, rock and wood checks match on
			// any overlapping bit.
			if ((area_mask & NavMeshArea.MASK_GRASS_SOUND_AREA) > 0) {
				// Only grass has a winter variant; is_winter does not change the soil, rock, wood,
				// sea or river results.
				return is_winter ? 4000700 : 4000000;
			}
			if ((area_mask & NavMeshArea.MASK_SOIL_SOUND_AREA) > 0) {
				return 4000100;
			}
			if ((area_mask & NavMeshArea.MASK_ROCK_SOUND_AREA) > 0) {
				return 4000200;
			}
			if ((area_mask & NavMeshArea.MASK_WOOD_SOUND_AREA) > 0) {
				return 4000300;
			}
			// Sea and river need the mask to equal the constant exactly. A sea mask with any extra
			// bit skips this check and only matches if an earlier bitwise check caught it.
			if (area_mask == NavMeshArea.MASK_SEA) {
				return 4000400;
			}
			if (area_mask == NavMeshArea.MASK_RIVER) {
				return 4000500;
			}

			// A return of -1 means there is no footstep sound for the mask, e.g. a mask of 0 with
			// the chimney flag false.
			return -1;
		}

		/// <summary>
		/// サウンドのリソースパスを返す.
		/// </summary>
		/// <returns>サウンドのリソースパス.</returns>
		/// <param name="id">ID.</param>
		public static string GetBgmResourcePath(int id)
		{
			// The int is appended in decimal with no check against BgmEnum, so a -1 from a lookup
			// would yield Sound/Bgm/bgm_-1. Test for -1 before calling this.
			return "Sound/Bgm/bgm_" + id;
		}

		/// <summary>
		/// サウンドのリソースパスを返す.
		/// </summary>
		/// <returns>サウンドのリソースパス.</returns>
		/// <param name="id">ID.</param>
		public static string GetSeResourcePath(int id)
		{
			// For example, 7100200 gives Sound/SE/se_7100200. Any int produces a path, whether or
			// not it is an SEEnum value.
			return "Sound/SE/se_" + id;
		}

		/// <summary>
		/// ボイスのリソースパスを返す.
		/// </summary>
		/// <returns>ボイスのリソースパス.</returns>
		/// <param name="id">ID.</param>
		public static string GetVoiceResourcePath(int id)
		{
			// Follows the same pattern under Sound/Voice, e.g. TEST_VOICE_ID gives
			// Sound/Voice/voice_100000000.
			return "Sound/Voice/voice_" + id;
		}
		#endregion
	}
}

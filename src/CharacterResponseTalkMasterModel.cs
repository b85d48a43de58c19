/*
 * Models one NPC response-talk row: the conditions for using it, and tables of text ids keyed by
 * likability, weather, season and time zone. The constructor expands the likability bands into one
 * entry for each level and stores two weather texts per weather, a normal one and a winter one.
 * GetListValidTextId and GetListValidCarnivalTextId first test this row's conditions, then collect
 * the text ids matching the situation, and finally drop every negative id. CharacterMasterModel
 * merges these lists across rows and picks one id at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterResponseTalkMasterModel : IMasterModel {

	private readonly int                                               mId;                              // 対話ランダムID
	private readonly bool                                              mIsGreeting;                      // 話かけた時の会話として抽出するフラグ
	private readonly int                                               mMapCategoryId;                   // マップカテゴリID
	private readonly bool                                              mIsMoving;                        // 移動中はONにして、止まっている時はOFFにします
	private readonly int                                               mHunger;                          // 空腹度がｘｘ以下
	private readonly int                                               mEnergy;                          // 体力がｘｘ以下
	private readonly int                                               mCarnivalId;                      // カーニバル実行中
	/// <summary>
	/// Keyed by each likability level from 1 to LikabilityDegree.MAX_RATE, with each level mapping
	/// to its band's text id.
	/// </summary>
	private readonly Dictionary<int, int>                              mDictionaryLikabilityTextId = new Dictionary<int,int>();    // 好感度
	/// <summary>
	/// Each array holds two entries: index 0 is used outside winter and index 1 in winter.
	/// </summary>
	private readonly Dictionary<Define.Weather.TypeEnum, int[]>        mDictionaryWeatherTextId = new Dictionary<Define.Weather.TypeEnum, int[]>();    // テキスト情報（天候）
	private readonly Dictionary<Define.Time.SeasonEnum, int>           mDictionarySeasonTextId = new Dictionary<Define.Time.SeasonEnum, int>();    // テキスト情報（季節）
	private readonly Dictionary<Define.Time.Zone.TypeEnum, int>        mDictionaryZoneTextId = new Dictionary<Define.Time.Zone.TypeEnum, int>();    // テキスト情報（時間帯）

	/// <summary>
	/// データ定義
	/// </summary>
	public CharacterResponseTalkMasterModel( CCharacterResponseTalk.SCharacterResponseTalk talk )
	{
		mId                               = talk.mResponseTalkId;
		mIsGreeting                       = talk.mIsGreeting;                     // 話しかけた時に表示される条件は話しかけられた時の会話と異なります
		mMapCategoryId                    = talk.mMapCategoryId;
		mIsMoving                         = talk.mIsMoving;
		mHunger                           = talk.mHunger;
		mEnergy                           = talk.mEnergy;
		mCarnivalId                       = talk.mCarnivalId;
		// 好感度
		for (int i = 1; i <= Define.Character.Npc.LikabilityDegree.MAX_RATE; i++) {
			// Bands: 1 to 3 use the low text, 4 to 6 the middle one, and 7 or higher the high one.
			// If MAX_RATE is above 10, those levels also get the 7 to 10 text.
			if (7 <= i ) {
				// 好感度7～10
				mDictionaryLikabilityTextId.Add (i, talk.mLikability710TextId);
			} else if (4 <= i && i <= 6) {
				// 好感度4～6
				mDictionaryLikabilityTextId.Add (i, talk.mLikability46TextId);
			} else {
				// 好感度1～3
				mDictionaryLikabilityTextId.Add (i, talk.mLikability13TextId);
			}
		}
		// 天候のテキスト
		mDictionaryWeatherTextId.Add(Define.Weather.TypeEnum.Sunny, new int[]{talk.mWeatherSunnyTextId, talk.mWeatherSunnyTextId});
		mDictionaryWeatherTextId.Add(Define.Weather.TypeEnum.Cloudy, new int[]{talk.mWeatherCloudyTextId, talk.mWeatherCloudyTextId});
		// Rainy is the only weather with a separate winter entry, the snow text; the other
		// weathers store the same id in both slots.
		mDictionaryWeatherTextId.Add(Define.Weather.TypeEnum.Rainy, new int[]{talk.mWeatherRainyTextId, talk.mWeatherSnowTextId});
		mDictionaryWeatherTextId.Add(Define.Weather.TypeEnum.Shower, new int[]{talk.mWeatherShowerTextId, talk.mWeatherShowerTextId});
		// 季節のテキスト
		mDictionarySeasonTextId.Add(Define.Time.SeasonEnum.Spring, talk.mSeasonSpringTextId);
		mDictionarySeasonTextId.Add(Define.Time.SeasonEnum.Summer, talk.mSeasonSummerTextId);
		mDictionarySeasonTextId.Add(Define.Time.SeasonEnum.Autumn, talk.mSeasonAutumnTextId);
		mDictionarySeasonTextId.Add(Define.Time.SeasonEnum.Winter, talk.mSeasonWinterTextId);
		// 時間帯
		mDictionaryZoneTextId.Add(Define.Time.Zone.TypeEnum.Morning, talk.mTimeZoneMorningTextId);
		mDictionaryZoneTextId.Add(Define.Time.Zone.TypeEnum.Noon, talk.mTimeZoneNoonTextId);
		mDictionaryZoneTextId.Add(Define.Time.Zone.TypeEnum.Evening, talk.mTimeZoneEveningTextId);
	}

	// 対話ランダム構造ID
	public int Id{ get{ return mId; } }
	/// <summary>
	/// Returns an empty list when is_talked is false and the row is not a greeting, when a map
	/// category is set (0 or above) and differs, when the row needs movement and the NPC is still,
	/// when hunger or energy is above a set limit (0 or above) that acts as an upper bound, and
	/// when the row belongs to a carnival. Likability, season and zone texts are used only in Sunny
	/// or Cloudy weather. The weather text is always added, using the winter slot in winter.
	/// </summary>
	public List<int> GetListValidTextId( bool is_talked, int map_category_id, bool is_moving, int energy, int hunger, int likability, Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, Define.Time.Zone.TypeEnum zone )
	{
		// Example: Rainy in Winter adds only the snow text id; Sunny in Spring adds the
		// likability, sunny, spring and zone ids.
		List<int> listTextId = new List<int>();
		// 話かけた時の会話で、話しかけた時に表示される条件ではない、または話しかけられた時の会話で、話しかけられた時に表示される条件につき処理を抜ける
		if ( is_talked == false && mIsGreeting == false ) { return listTextId; }
		// マップのカテゴリ
		if ( 0 <= mMapCategoryId && map_category_id != mMapCategoryId ) { return listTextId; }
		// 移動中か
		if ( mIsMoving && is_moving == false ) { return listTextId; }
		// 空腹度
		if ( 0 <= mHunger && hunger > mHunger ) { return listTextId; }
		// 体力
		if ( 0 <= mEnergy && energy > mEnergy ) { return listTextId; }
		// カーニバル実行中
		if ( mCarnivalId != -1 ) { return listTextId; }
		// 晴れか曇りかどうか
		bool is_fine = weather == Define.Weather.TypeEnum.Sunny || weather == Define.Weather.TypeEnum.Cloudy;
		// 冬かどうか
		int season_index = (season == Define.Time.SeasonEnum.Winter) ? 1 : 0;
		// 好感度
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionaryLikabilityTextId, likability, -1)); }
		// 天候
		listTextId.Add(SystemUtility.GetValue(mDictionaryWeatherTextId, weather, null)[season_index]);
		// 季節
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionarySeasonTextId, season, -1)); }
		// 時間帯
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionaryZoneTextId, zone, -1)); }

		// 有効なテキストがあるものを抽出
		listTextId.RemoveAll(CheckTextId);

		// Negative entries have already been removed, so an unset text or a likability missing
		// from the table (read as -1) never reaches the caller.
		return listTextId;
	}
	/// <summary>
	/// Only carnival rows whose id matches hold_carniva_id pass; a negative row id never matches.
	/// No map, movement, hunger or energy filters apply here. Text gathering is the same as in the
	/// normal path: weather always, and the others only in fine weather.
	/// </summary>
	public List<int> GetListValidCarnivalTextId( int hold_carniva_id, int likability, Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, Define.Time.Zone.TypeEnum zone )
	{
		List<int> listTextId = new List<int>();
		// カーニバルの階層が実行中のカーニバルでない場合処理を抜ける
		if ( mCarnivalId < 0 || mCarnivalId != hold_carniva_id ) { return listTextId; }
		// 晴れか曇りかどうか
		bool is_fine = weather == Define.Weather.TypeEnum.Sunny || weather == Define.Weather.TypeEnum.Cloudy;
		// 冬かどうか
		int season_index = (season == Define.Time.SeasonEnum.Winter) ? 1 : 0;
		// 好感度
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionaryLikabilityTextId, likability, -1)); }
		// 天候
		listTextId.Add(SystemUtility.GetValue(mDictionaryWeatherTextId, weather, null)[season_index]);
		// 季節
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionarySeasonTextId, season, -1)); }
		// 時間帯
		if ( is_fine ) { listTextId.Add(SystemUtility.GetValue(mDictionaryZoneTextId, zone, -1)); }

		// 有効なテキストがあるものを抽出
		listTextId.RemoveAll(CheckTextId);

		// Negative ids have already been dropped from this list, as in the normal path.
		return listTextId;
	}
	// テキストIDが無効かどうか
	private bool CheckTextId( int text_id )
	{
		// Used as the RemoveAll predicate: any negative text id counts as "no text" and is
		// removed.
		return text_id < 0;
	}
}

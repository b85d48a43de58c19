/*
 * Collects one character's static data, namely sprite, names, gift preferences, reply text ids,
 * shadow placement and speed, together with that character's AI rows and response-talk rows. The
 * constructor wraps each AI element and each talk record in its own model and files them in tables
 * keyed by their ids. At run time SelectValidAI asks each AI's IsValid, keeps only the passing
 * rows at the highest priority and draws one by weight. The two talk selectors gather the usable
 * text ids from every talk model and pick one at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMasterModel : IMasterModel
{
	/// <summary>
	/// Keyed by AI id. GetAI and every selector read from this table.
	/// </summary>
	private readonly Dictionary<int, CharacterAIMasterModel> mAITable = new Dictionary<int, CharacterAIMasterModel>();
	private readonly Dictionary<int, CharacterResponseTalkMasterModel> mTalkTable = new Dictionary<int, CharacterResponseTalkMasterModel>();

	private readonly int mId;
	private readonly int mSpriteId;
	private readonly int mNameId;
	private readonly bool mIsWildAnimal;
	/// <summary>
	/// The item arrays have fixed sizes of four, two and four, taken straight from the row's slots.
	/// The getters return these same arrays, so any change a caller makes is seen by every later
	/// reader.
	/// </summary>
	private readonly int[] mLikeItems;
	private readonly int mLikeItemResponseTextId;
	private readonly int[] mFavoriteItems;
	private readonly int mFavoriteItemResponseTextId;
	private readonly int[] mDislikeItems;
	private readonly int mDislikeItemResponseTextId;
	private readonly int mOrdinaryItemResponseTextId;
	private readonly int mAlreadyReceivedTextId;
	private readonly int mNotReceivedTextId;
	private readonly int mWhileEatingTextId;
	private readonly int mPrivateHookId;
	private readonly int mWorkStartTextId;
	private readonly int mWorkEndTextId1;
	private readonly int mWorkEndTextId2;
	private readonly int mEventRewardReceivedTextId;
	private readonly int mEventRewardNotReceivedTextId;
	private readonly int mThanksgivingReceivedTextId;
	private readonly int mThanksgivingGiftTextId;
	private readonly int mThanksgivingGiftItemId;
	private readonly int mWorkItemId;
	private readonly float mShadowPositionX;
	private readonly float mShadowPositionY;
	private readonly float mShadowPositionZ;
	private readonly float mShadowScaleX;
	private readonly float mShadowScaleZ;
	private readonly float mSpeed;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterMasterModel ( CCharacterData.SCharacterData chara, CharacterAiData ai_data, CCharacterResponseTalk.SCharacterResponseTalk[] talks )
	{
		mId = chara.mCharacterId;
		mSpriteId = chara.mSpriteId;
		mNameId = chara.mNameId;
		mIsWildAnimal = chara.mIsWildAnimal;
		// Each slot is copied as it is, so an unused slot keeps whatever placeholder value the
		// data row holds.
		mLikeItems = new int[] {
			chara.mLikeItem01,
			chara.mLikeItem02,
			chara.mLikeItem03,
			chara.mLikeItem04,
		};
		mLikeItemResponseTextId = chara.mLikeItemResponseTextId;
		mFavoriteItems = new int[] {
			chara.mFavoriteItem01,
			chara.mFavoriteItem02,
		};
		mFavoriteItemResponseTextId = chara.mFavoriteItemResponseTextId;
		mDislikeItems = new int[] {
			chara.mDislikeItem01,
			chara.mDislikeItem02,
			chara.mDislikeItem03,
			chara.mDislikeItem04,
		};
		mDislikeItemResponseTextId = chara.mDislikeItemResponseTextId;
		mOrdinaryItemResponseTextId = chara.mOrdinaryItemResponseTextId;
		mAlreadyReceivedTextId = chara.mAlreadyReceivedTextId;
		mNotReceivedTextId = chara.mNotReceivedTextId;
		mWhileEatingTextId = chara.mWhileEatingTextId;
		mPrivateHookId = chara.mPrivateHookId;
		mWorkStartTextId = chara.mWorkStartTextId;
		mWorkEndTextId1 = chara.mWorkEndTextId1;
		mWorkEndTextId2 = chara.mWorkEndTextId2;
		mEventRewardReceivedTextId = chara.mEventRewardReceivedTextId;
		mEventRewardNotReceivedTextId = chara.mEventRewardNotReceivedTextId;
		mThanksgivingReceivedTextId = chara.mThanksgivingReceivedTextId;
		mThanksgivingGiftTextId = chara.mThanksgivingGiftTextId;
		mThanksgivingGiftItemId = chara.mThanksgivingGiftItemId;
		mWorkItemId = chara.mWorkItemId;
		mShadowPositionX = chara.mShadowPositionX;
		mShadowPositionY = chara.mShadowPositionY;
		mShadowPositionZ = chara.mShadowPositionZ;
		mShadowScaleX = chara.mShadowScaleX;
		mShadowScaleZ = chara.mShadowScaleZ;
		mSpeed = chara.mSpeed;

		// A null ai_data or null talks just leaves that table empty; the selectors then return
		// null or -1.
		if ( ai_data != null )
		{
			foreach ( CharacterAiData.CharacterAiElement element in ai_data.ListCharacterAiElement )
			{
				CharacterAIMasterModel ai = new CharacterAIMasterModel(element);
				// Dictionary.Add throws when two AI elements share an id, so AI ids must be unique
				// within a character.
				mAITable.Add(ai.Id, ai);
			}
		}
		if ( talks != null )
		{
			for ( int i = 0; i < talks.Length; i++ )
			{
				CharacterResponseTalkMasterModel talk = new CharacterResponseTalkMasterModel(talks[i]);
				// Talk ids must also be unique here, or Add throws.
				mTalkTable.Add(talk.Id, talk);
			}
		}
	}
	/// <summary>
	/// キャラクターデータID取得
	/// </summary>
	public int Id{ get { return mId; } }
	/// <summary>
	/// スプライトID取得
	/// </summary>
	public int SpriteId{ get { return mSpriteId; } }
	/// <summary>
	/// 名前ID取得
	/// </summary>
	public int NameId{ get { return mNameId; } }
	/// <summary>
	/// 野生動物かどうか
	/// </summary>
	public bool IsWildAnimal{ get { return mIsWildAnimal; } }
	/// <summary>
	/// 好きな贈り物のアイテムID取得
	/// </summary>
	public int[] LikeItems{ get { return mLikeItems; } }
	/// <summary>
	/// 好きな贈り物を渡した時のレスポンステキストID取得
	/// </summary>
	public int LikeItemResponseTextId{ get { return mLikeItemResponseTextId; } }
	/// <summary>
	/// 大好きな贈り物のアイテムID取得
	/// </summary>
	public int[] FavoriteItems{ get { return mFavoriteItems; } }
	/// <summary>
	/// 大好きな贈り物を渡した時のレスポンステキストID取得
	/// </summary>
	public int FavoriteItemResponseTextId{ get { return mFavoriteItemResponseTextId; } }
	/// <summary>
	/// 嫌いな贈り物のアイテムID取得
	/// </summary>
	public int[] DislikeItems{ get { return mDislikeItems; } }
	/// <summary>
	/// 嫌いな贈り物を渡した時のレスポンステキストID取得
	/// </summary>
	public int DislikeItemResponseTextId{ get { return mDislikeItemResponseTextId; } }
	/// <summary>
	/// 普通の贈り物を渡した時のレスポンステキストID取得
	/// </summary>
	public int OrdinaryItemResponseTextId{ get { return mOrdinaryItemResponseTextId; } }
	/// <summary>
	/// 一日一回しか贈り物できない時で、贈り物をすでに受け取っている際のレスポンステキストID
	/// </summary>
	public int AlreadyReceivedTextId{ get { return mAlreadyReceivedTextId; } }
	/// <summary>
	/// 一日一回しか贈り物できない時で、贈り物を受け取れない際のレスポンステキストID
	/// </summary>
	public int NotReceivedTextId{ get { return mNotReceivedTextId; } }
	/// <summary>
	/// 食事中に話しかけた時のレスポンステキスト
	/// </summary>
	public int WhileEatingTextId{ get { return mWhileEatingTextId; } }
	/// <summary>
	/// プライベートフック
	/// </summary>
	public int PrivateHookId{ get { return mPrivateHookId; } }
	/// <summary>
	/// 仕事開始時のフック
	/// </summary>
	public int WorkStartTextId{ get { return mWorkStartTextId; } }
	/// <summary>
	/// 就業時間中に商品渡した際のフック（営業時間前or営業時間終了後）
	/// </summary>
	public int WorkEndTextId1{ get { return mWorkEndTextId1; } }
	/// <summary>
	/// 仕事中断時のフック
	/// </summary>
	public int WorkEndTextId2{ get { return mWorkEndTextId2; } }
	/// <summary>
	/// The two event-reward text ids are passed through unchanged from the data row.
	/// </summary>
	public int EventRewardReceivedTextId{ get { return mEventRewardReceivedTextId; } }
	public int EventRewardNotReceivedTextId{ get { return mEventRewardNotReceivedTextId; } }
	/// <summary>
	/// 感謝祭の報酬を受け取りした際のフック
	/// </summary>
	public int ThanksgivingReceivedTextId{ get { return mThanksgivingReceivedTextId; } }
	/// <summary>
	/// 感謝祭の際に贈り物を見せるフック
	/// </summary>
	public int ThanksgivingGiftTextId{ get { return mThanksgivingGiftTextId; } }
	/// <summary>
	/// 感謝祭のギブアイテムID
	/// </summary>
	public int ThanksgivingGiftItemId{ get { return mThanksgivingGiftItemId; } }
	/// <summary>
	/// 仕事道具ID取得
	/// </summary>
	public int WorkItemId{ get { return mWorkItemId; } }
	/// <summary>
	/// 仕事道具を持っているかどうか
	/// </summary>
	public bool HasWorkItem{ get { return mWorkItemId != -1; } }
	/// <summary>
	/// 影の位置(X)
	/// </summary>
	public float ShadowPositionX{ get { return mShadowPositionX; } }
	/// <summary>
	/// 影の位置(Y)
	/// </summary>
	public float ShadowPositionY{ get { return mShadowPositionY; } }
	/// <summary>
	/// 影の位置(Z)
	/// </summary>
	public float ShadowPositionZ{ get { return mShadowPositionZ; } }
	/// <summary>
	/// 影の拡大率(X)
	/// </summary>
	public float ShadowScaleX{ get { return mShadowScaleX; } }
	/// <summary>
	/// 影の拡大率(Z)
	/// </summary>
	public float ShadowScaleZ{ get { return mShadowScaleZ; } }
	/// <summary>
	/// スピード
	/// </summary>
	public float Speed{ get { return mSpeed; } }
	/// <summary>
	/// AIマスタ取得
	/// </summary>
	public CharacterAIMasterModel GetAI ( int ai_id )
	{
		// Looks up by AI id and passes null to SystemUtility.GetValue as the fallback value.
		return SystemUtility.GetValue(mAITable, ai_id, null);
	}
	/// <summary>
	/// 条件を満たしたAIマスタ取得
	/// </summary>
	public CharacterAIMasterModel SelectValidAI ( int energy, int hunger, Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, int minute, Define.Weather.TypeEnum weather, int[] finished_events )
	{
		if ( mAITable == null ) { return null; }

		// Because best_priority starts at 0, a valid AI with a negative priority falls into the
		// "lower" branch and is never chosen. Priority 0 rows are added without clearing the list.
		int best_priority = 0;
		int total_weight = 0;
		List<CharacterAIMasterModel> valid_ais = new List<CharacterAIMasterModel>();

		// One pass keeps only the candidates at the highest priority seen so far, plus the running
		// sum of their weights.
		foreach ( var ai in mAITable.Values )
		{
			// 条件チェック
			if ( ai.IsValid(energy, hunger, season, day_of_week, hour, minute, weather, finished_events) )
			{
				// 優先度が高いか、同じ優先度かどうかで分岐
				if ( ai.Priority > best_priority )
				{
					// A strictly higher priority throws away the earlier, lower-priority
					// candidates and their weight total. For example, valid priorities 1, 3, 3
					// leave only the two priority 3 rows.
					valid_ais.Clear();
					total_weight = 0;
					best_priority = ai.Priority;
				}
				else if ( ai.Priority < best_priority )
				{
					// Lower-priority rows are skipped; equal-priority rows fall through and are
					// added below.
					continue;
				}

				// The weight is added only for rows kept at the current best priority, so
				// total_weight always matches the list.
				valid_ais.Add(ai);
				total_weight += ai.Weight;
			}
		}

		// 見つからなかった場合
		if ( valid_ais.Count == 0 ) { return null; }
		// 1つだけの場合
		if ( valid_ais.Count == 1 ) { return valid_ais[0]; }
		// 複数の場合は重みに応じてランダムで決定
		return SelectValidAIByWeight(valid_ais, total_weight);
	}
	/// <summary>
	/// カーニバルAI選択
	/// </summary>
	public CharacterAIMasterModel SelectCarnivalAI ( int map_id )
	{
		if ( mAITable == null ) { return null; }

		foreach ( var ai in mAITable.Values )
		{
			if ( ai.Type == Define.Character.Npc.AI.TypeEnum.Carnival && ai.DestinationMapId1 == map_id ) { return ai; }
		}
		return null;
	}
	/// <summary>
	/// 重みに応じてAI選択
	/// </summary>
	private CharacterAIMasterModel SelectValidAIByWeight ( List<CharacterAIMasterModel> valid_ais, int total_weight )
	{
		// Random.Range with int arguments excludes its maximum, so the draw lies between 1 and
		// total_weight inclusive.
		int random = Random.Range(1, total_weight + 1);
		for ( int i = 0; i < valid_ais.Count; i++ )
		{
			// ランダムで決まった数値が現在のAIの重み以下であれば、このAIに決定
			if ( valid_ais[i].Weight >= random ) { return valid_ais[i]; }
			// ランダムで決まった数値から重みの数を引いた数を新しいランダム値とする
			random -= valid_ais[i].Weight;
		}
		// Reached only when no cumulative weight covers the draw. Example with weights 3 and 5
		// (total 8): a draw of 5 fails 3 >= 5 and becomes 2, then 5 >= 2 picks the second row;
		// draws 1 to 3 pick the first.
		return valid_ais[0];
	}
	/// <summary>
	/// 条件を満たしたレスポンストークのテキストからランダムで1つ取得
	/// </summary>
	public int SelectValidTalkTextId ( bool is_talked, int map_category_id, bool is_moving, int energy, int hunger, int likability, Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, Define.Time.Zone.TypeEnum zone )
	{
		if ( mTalkTable == null ) { return -1; }

		// Ids from all talk rows go into one flat list, so each usable text id is an equally
		// likely outcome, whichever row it came from.
		List<int> list = new List<int>();
		foreach ( var talk in mTalkTable.Values )
		{
			// 条件判定
			List<int> valid_list = talk.GetListValidTextId(is_talked, map_category_id, is_moving, energy, hunger, likability, weather, season, zone);
			// A text id that several rows return appears several times, which raises its chance of
			// being drawn.
			foreach ( int text_id in valid_list ) { list.Add(text_id); }
		}
		// -1 tells the caller that no talk text fits the current situation.
		if ( list.Count <= 0 ) { return -1; }
		return SystemUtility.GetByRandom(list);
	}
	/// <summary>
	/// 条件を満たしたカーニバルのレスポンストークのテキストからランダムで1つ取得
	/// </summary>
	public int SelectValidCarnivalTalkTextId ( int hold_carnival_id, int likability, Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, Define.Time.Zone.TypeEnum zone )
	{
		if ( mTalkTable == null ) { return -1; }

		// Works like SelectValidTalkTextId, but each row is filtered by the running carnival
		// instead of by map, movement and stats.
		List<int> list = new List<int>();
		foreach ( var talk in mTalkTable.Values )
		{
			// 条件判定
			List<int> valid_list = talk.GetListValidCarnivalTextId(hold_carnival_id, likability, weather, season, zone);
			foreach ( int text_id in valid_list ) { list.Add(text_id); }
		}
		// Like the normal talk path, this returns -1 when no carnival row matched.
		if ( list.Count <= 0 ) { return -1; }
		return SystemUtility.GetByRandom(list);
	}
}

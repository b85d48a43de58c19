/*
 * Holds the saved state of one non-player character and turns player actions into linked chains of
 * ResponseModel objects. Talk, CarnivalTalk, ReceivePresent and HandOverItem read the character's
 * master data and the shared MasterManager singleton, adjust likability and the interaction flags,
 * and join responses with AddNextResponse so the caller plays them in order. Quests move through
 * shared fields: Talk may store mQuest through TryCreateQuest, and the offer, check and reception
 * chains attach FinishQuest as a finish callback. FinishQuest starts mQuestInterval, which
 * ReduceQuestInterval must count back to zero before CanCreateQuest allows another quest.
 * TryChangeAI picks the current AI entry from the master table, using the two condition values and
 * the time the current entry has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class NpcModel : CharacterModel
{
    [SerializeField]
    Define.Character.Npc.AI.StatusEnum mStatus;

    [SerializeField]
    int mAIId;

    /// <summary>
    /// Remaining lifetime of the current AI entry. The condition-based TryChangeAI counts it down
    /// once per call, and once it is zero any valid entry may replace the current one.
    /// </summary>
    [SerializeField]
    int mAIDuration;

    /// <summary>
    /// Kept between LikabilityDegree.MIN and MAX by AddLikabilityDegree, the only method in this
    /// class that writes it.
    /// </summary>
    [SerializeField]
    int mLikabilityDegree;

    /// <summary>
    /// Set by the first Talk or CarnivalTalk, so the talk bonus is given once until ResetFlags
    /// clears it.
    /// </summary>
    [SerializeField]
    bool mIsTalked;

    /// <summary>
    /// Set only when a present is accepted; while true, ReceivePresent answers every non-quest item
    /// with the already-received text.
    /// </summary>
    [SerializeField]
    bool mIsReceivedPresent;

    [SerializeField]
    bool mIsWorked;

    /// <summary>
    /// Starts at -1; this class only stores and returns it through HookId.
    /// </summary>
    [SerializeField]
    int mHookId = -1;

    /// <summary>
    /// Two condition values, filled by SetConditionRandomly and indexed by Condition.TypeEnum in
    /// AddCondition; the AI and talk selectors receive index 1 before index 0.
    /// </summary>
    [SerializeField]
    int[] mCondition = new int[2];

    [SerializeField]
    QuestModel mQuest;

    /// <summary>
    /// Countdown that starts after a quest ends; CanCreateQuest requires it to be exactly zero.
    /// </summary>
    [SerializeField]
    int mQuestInterval;

    [SerializeField]
    int mCurrentMapId;

    /// <summary>
    /// Queue of items waiting to be given. Null means empty, because HandOverItem drops the list
    /// once its last item is removed.
    /// </summary>
    [SerializeField]
    List<ItemModel> mHandOverItems;

    /// <summary>
    /// Not serialized; a cache that MapMaster refills whenever it is null or its Id no longer
    /// matches CurrentMapId.
    /// </summary>
    MapMasterModel mMapMaster;

    public NpcModel(int id)
        : base(id)
    {
        // Each new character starts with random conditions within Condition.MIN to MAX.
        SetConditionRandomly();
    }

    /// <summary>ステータスの取得/設定</summary>
    public Define.Character.Npc.AI.StatusEnum Status
    {
        get { return mStatus; }
        set
        {
            mStatus = value;
            // Observers are notified on every assignment, even when the value has not changed.
            NotifyObservers();
        }
    }

    public int HookId { get { return mHookId; } set { mHookId = value; } }
    public int AIId { get { return mAIId; } }
    public int[] Condition { get { return mCondition; } }

    /// <summary>好感度の取得</summary>
    public int LikabilityDegree { get { return mLikabilityDegree; } }
    /// <summary>好感度レートを取得（1が最低、最高値は8）</summary>
    public int LikabilityDegreeRate { get { return CalculateLikabilityDegreeRate(mLikabilityDegree, Master.IsWildAnimal); } }
    /// <summary>話したかを取得</summary>
    public bool IsTalked { get { return mIsTalked; } }
    /// <summary>プレゼントを受け取ったかを取得</summary>
    public bool IsReceivedPresent { get { return mIsReceivedPresent; } }
    /// <summary>仕事をしたかを取得</summary>
    public bool IsWorked { get { return mIsWorked; } }

    /// <summary>クエストの取得</summary>
    public QuestModel Quest { get { return mQuest; } }

    /// <summary>クエストがあるかを取得</summary>
    public bool HasQuest { get { return mQuest != null; } }

    /// <summary>クエストを作成出来るかを取得</summary>
    public bool CanCreateQuest
    {
        get
        {
            // All three conditions must hold. LikabilityDegreeRate is recomputed on each read, so
            // a talk bonus added earlier in the same call already counts.
            return !HasQuest &&
                   mQuestInterval == 0 &&
                   LikabilityDegreeRate >= Define.Character.Npc.LikabilityDegree.QUEST_OCCURRENCE_RATE;
        }
    }

    /// <summary>現在のマップのＩＤを取得/設定</summary>
    public int CurrentMapId { get { return mCurrentMapId; } set { mCurrentMapId = value; } }

    /// <summary>現在のマップのマスターモデルを取得</summary>
    MapMasterModel MapMaster
    {
        get
        {
            // Refetches when the cache is empty or stale, so setting CurrentMapId needs no
            // separate invalidation. A map that GetMap cannot find leaves the cache null, and it
            // is looked up again on the next read.
            if (mMapMaster == null || mMapMaster.Id != CurrentMapId)
            {
                mMapMaster = MasterManager.Instance.MapMaster.GetMap(CurrentMapId);
            }
            return mMapMaster;
        }
    }

    /// <summary>現在のエリアのＩＤを取得</summary>
    public int CurrentAreaId { get { return MapMaster == null ? - 1 : MapMaster.AreaId; } }

    /// <summary>受け渡し出来るアイテムを取得</summary>
    public ItemModel[] HandOverItems { get { return mHandOverItems != null ?  mHandOverItems.ToArray() : new ItemModel[] {}; } }

    /// <summary>Nullであるかを判定</summary>
    /// <returns>Nullであればtrue</returns>
    public override bool IsNull()
    {
        // Every NpcModel reports itself as real; CleanupNullModel only checks the quest held
        // inside it.
        return false;
    }

    /// <summary>モデル中のゴーストを掃除</summary>
    public override void CleanupNullModel()
    {
        // Drops a quest that reports itself as null, so HasQuest becomes false and a new quest can
        // be offered once the interval allows.
        if (mQuest != null && mQuest.IsNull())
        {
            mQuest = null;
        }
    }

    /// <summary>状態を変更</summary>
    /// <param name="season">季節</param>
    /// <param name="day_of_week">曜日</param>
    /// <param name="hour">時間</param>
    /// <param name="minute">分</param>
    /// <param name="weather">天気</param>
    /// <param name="finished_events">達成したイベント</param>
    /// <returns>状態を変更した場合はtrue</returns>
    public bool TryChangeAI(Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, int minute, Define.Weather.TypeEnum weather, int[] finished_events)
    {
        // 状態の継続時間を減らし
        mAIDuration--;

        // 現在の状態マスターを取得
        CharacterAIMasterModel current_master = Master.GetAI(AIId);

        // 新しい状態が取得出来なければFAILED
        CharacterAIMasterModel new_master =
            Master.SelectValidAI(Condition[1], Condition[0], season, day_of_week, hour, minute, weather, finished_events);
        // If no entry matches the current conditions, the current AI stays, but the duration
        // decrement above has already happened.
        if (new_master == null)
        {
            return false;
        }

        // 優先度が高い or 現在の状態の継続時間が無ければ状態を変更する
        if (current_master == null || new_master.Priority > current_master.Priority || mAIDuration <= 0)
        {
            // Switches when there is no current entry, when the candidate has strictly higher
            // priority, or when the duration has run out. For example, a duration of 1 drops to 0
            // on this call, so an equal-priority candidate replaces the current entry and its own
            // Duration is loaded.
            mAIId = new_master.Id;
            mAIDuration = new_master.Duration;
            return true;
        }
        else
        {
            // A candidate of equal or lower priority waits until the remaining duration has been
            // used up.
            return false;
        }
    }

    /// <summary>状態を変更</summary>
    /// <param name="ai_id">状態ＩＤ</param>
    /// <returns>状態を変更した場合はtrue</returns>
    public bool TryChangeAI(int ai_id)
    {
        // Forces a specific entry regardless of priority or remaining duration and restarts the
        // duration from that entry; an unknown id leaves the state unchanged.
        CharacterAIMasterModel ai_master = Master.GetAI(ai_id);
        if (ai_master == null)
        {
            return false;
        }

        mAIId = ai_master.Id;
        mAIDuration = ai_master.Duration;
        return true;
    }

    /// <summary>会話する</summary>
    /// <param name="quest_num">クエスト数</param>
    /// <param name="weather">天気</param>
    /// <param name="season">季節</param>
    /// <param name="hour">時間</param>
    /// <param name="minute">分</param>
    /// <param name="is_allowed_quest">クエストを許可するか？</param>
    /// <returns>レスポンスモデル</returns>
    public ResponseModel Talk(int quest_num, Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, int hour, int minute,
                              bool is_allowed_quest)
    {
        // Captures the flag before it is set below, so a false value here marks the first talk and
        // later adds the heart effect for characters marked wild.
        bool is_first_talked = mIsTalked;

        // 初めて会話したのであれば
        if (!mIsTalked)
        {
            // 好感度上昇＆フラグON
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.TALK);
            // The bonus is applied before the quest checks, so it can lift LikabilityDegreeRate
            // over the quest threshold on this same talk.
            mIsTalked = true;
        }

        // クエストがあるのであれば確認レスポンスを作成
        if (HasQuest)
        {
            // An open quest takes over the whole talk, and no normal text is chosen while one
            // exists.
            return CreateQuestCheckResponse();
        }

        // クエスト出現判定
        if (is_allowed_quest && IsOccurredQuest(quest_num) && TryCreateQuest(UserManager.Instance.User.Time))
        {
            // TryCreateQuest must run before the offer because the offer chain reads the texts and
            // voices of the newly stored mQuest. The short-circuit order also skips the random
            // roll when a quest is not allowed.
            return CreateQuestOfferResponse();
        }

        // 通常選択肢
        int type_id = Master.SelectValidTalkTextId(mIsTalked, CMapData.GetData(mCurrentMapId).mMapCategoryId,
                                                   BitUtility.Has(mStatus, Define.Character.Npc.AI.StatusEnum.Move),
                                                   Condition[1], Condition[0],
                                                   LikabilityDegreeRate, weather, season,
                                                   TimeUtility.ConvertTimeToTimeZoneType(season, hour, minute));
        // The id chosen above depends on the talked flag (always true by this point), the map's
        // category, whether the Move status bit is set, both conditions, the likability rate,
        // weather, season and time zone. The same id supplies both the text and the voice.
        string text = MasterManager.Instance.TextMaster.GetText(type_id);

        // 家畜でなければ
        if (!Master.IsWildAnimal)
        {
            // Path for characters whose master is not marked wild: a single line spoken under the
            // character's own Id.
            ResponseModel response = new ResponseModel(text, Id);
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(type_id));
            return response;
        }
        // 野生動物であれば
        else
        {
            // 馬なら
            if (Id == 601)
            {
                // For this id the spoken line uses 100 as its speaker id instead of Id and plays
                // the talk cry sound.
                ResponseModel response = new ResponseModel(text, 100);
                response.SetPlaySe(Define.Character.GetTalkCrySoundId(Id));
                response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(type_id));
                if (!is_first_talked)
                {
                    // On the first talk, an empty response carrying the heart effect plays before
                    // the spoken one.
                    ResponseModel empty = new ResponseModel(string.Empty, Id);
                    empty.SetUnitEffect(new UnitEffectModel(Define.Animal.LOVE_EFFECT_ID, UnitNodeHolder.TypeEnum.Top_Fix));
                    empty.AddNextResponse(response);
                    return empty;
                }
                else
                {
                    return response;
                }
            }
            else
            {
                // 撫でている状態にする
                Status = BitUtility.On(Status, Define.Character.Npc.AI.StatusEnum.Stroke);

                // 撫で始まりアクションをするレスポンスを作成
                ResponseModel stroke_in = new ResponseModel(string.Empty, Id);
                // The Stroke status bit is already on here and stays on through the whole chain
                // until the callback on stroke_end turns it off.
                stroke_in.SetAction(new ActionModel(Define.Action.Id.StrokeIn), true);

                // 初めて会話した時はハートのエフェクトを付ける
                if (!is_first_talked)
                {
                    stroke_in.SetUnitEffect(new UnitEffectModel(Define.Animal.LOVE_EFFECT_ID, UnitNodeHolder.TypeEnum.Top_Fix));
                }

                // 撫で始まりアクションが終わるまで待つレスポンスを作成
                ResponseModel none = new ResponseModel(string.Empty, 100);
                // Pairs with stroke_in: it uses the same action id with the second argument false
                // and speaker 100 instead of Id.
                none.SetAction(new ActionModel(Define.Action.Id.StrokeIn), false);

                // 撫でアクションをするレスポンスを作成
                ResponseModel stroke = new ResponseModel(string.Empty, Id);
                stroke.SetAction(new ActionModel(Define.Action.Id.Stroke), true);
                // The cry sound plays on the stroke step, before the text line.
                stroke.SetPlaySe(Define.Character.GetTalkCrySoundId(Id));

                // 会話をするレスポンスを作成
                ResponseModel response = new ResponseModel(text, 100);
                response.SetAction(new ActionModel(Define.Action.Id.Stroke), true);
                response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(type_id));

                // 撫で終わりアクションをするレスポンスを作成
                ResponseModel stroke_out = new ResponseModel(string.Empty, Id);
                stroke_out.SetAction(new ActionModel(Define.Action.Id.StrokeOut), true);

                // 撫で終わりアクションが終わるまで待つレスポンスを作成
                ResponseModel none2 = new ResponseModel(string.Empty, 100);
                none2.SetAction(new ActionModel(Define.Action.Id.StrokeOut), false);

                // 撫で終わった後のレスポンスを作成
                ResponseModel stroke_end = new ResponseModel(string.Empty, Id);
                stroke_end.SetAction(new ActionModel(Define.Action.Id.Idle), true);
                // The lambda captures this model, so the bit is cleared on the NpcModel that built
                // the chain when the last step finishes.
                stroke_end.FinishedCallback += () => {
                    // 撫でている状態を解除
                    Status = BitUtility.Off(Status, Define.Character.Npc.AI.StatusEnum.Stroke);
                };

                // レスポンスを連携
                stroke_in.AddNextResponse(none);
                // The steps are linked strictly in sequence: stroke_in, none, stroke, response,
                // stroke_out, none2, stroke_end. Only the head is returned, and the caller reaches
                // the rest through these links.
                none.AddNextResponse(stroke);
                stroke.AddNextResponse(response);
                response.AddNextResponse(stroke_out);
                stroke_out.AddNextResponse(none2);
                none2.AddNextResponse(stroke_end);

                return stroke_in;
            }
        }
    }

    /// <summary>ファンフェスで会話する</summary>
    /// <param name="hold_carnival_id">開催中のファンフェスＩＤ</param>
    /// <param name="weather">天気</param>
    /// <param name="season">季節</param>
    /// <param name="hour">時間</param>
    /// <param name="minute">分</param>
    /// <returns>レスポンスモデル</returns>
    public ResponseModel CarnivalTalk(int hold_carnival_id,
                                      Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, int hour, int minute)
    {
        // 初めて会話したのであれば
        if (!mIsTalked)
        {
            // 好感度上昇＆フラグON
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.TALK);
            // Shares mIsTalked with Talk, so a festival talk also uses up the once-per-reset talk
            // bonus.
            mIsTalked = true;
        }

        // 選択肢を取得
        int type_id = Master.SelectValidCarnivalTalkTextId(hold_carnival_id, LikabilityDegreeRate, weather, season,
                                                           TimeUtility.ConvertTimeToTimeZoneType(season, hour, minute));
        // Unlike Talk, there is no quest handling and no wild-animal branch. The text id comes
        // from the running festival id, likability rate, weather, season and time zone.
        string text = MasterManager.Instance.TextMaster.GetText(type_id);

        // レスポンスを作成
        ResponseModel response = new ResponseModel(text, Id);
        response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(type_id));
        return response;
    }

    /// <summary>プレゼントを受け取る</summary>
    /// <param name="item_id">ＩＤ</param>
    /// <param name="can_receive_reward">受け取れるか？</param>
    /// <param name="is_thanksgiving_present">感謝祭のプレゼントか？</param>
    /// <param name="is_allowed_reaction">リアクションをしてよいか？</param>
    /// <param name="response">レスポンス</param>
    /// <returns>レスポンスの成否</returns>
    public bool ReceivePresent(int item_id, bool can_receive_reward, bool is_thanksgiving_present, bool is_allowed_reaction,
                               out ResponseModel response)
    {
        // Speaker id for every non-quest reply: 100 for characters marked wild, otherwise the
        // character's own Id.
        int id = Master.IsWildAnimal ? 100 : Id;

        // クエストを出されているならば
        if (HasQuest && Quest.RequestItem.Id == item_id)
        {
            // Checked before the already-received flag, so a requested quest item is handled even
            // after a present was accepted. This path changes neither likability nor
            // mIsReceivedPresent, and it returns whether the reward can be received.
            response = CreateQuestReceptionResponse(can_receive_reward);
            return can_receive_reward;
        }

        // 既に受け取っていれば
        if (mIsReceivedPresent)
        {
            // Refusal replies return false and change no state.
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.AlreadyReceivedTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, false));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.AlreadyReceivedTextId));
            return false;
        }

        ItemMasterModel item_master = MasterManager.Instance.ItemMaster.GetItem(item_id);

        // 売れないアイテムであれば
        if (!item_master.CanSell)
        {
            // Items that cannot be sold are refused without setting the present flag, so another
            // item can still be offered.
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.NotReceivedTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, false));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.NotReceivedTextId));
            return false;
        }

        // 喜んだ場合は300010000、好きな場合は300010010、大好きな場合は300010000、嫌いな場合は300040000、普通に気にいった場合は300010020
        int effect_id = -1;

        // 感謝祭のプレゼントであれば
        if (is_thanksgiving_present)
        {
            // The categories are tested in order, so a thanksgiving present always gets the
            // favourite bonus whatever the item. An item listed in both LikeItems and
            // FavoriteItems gets the like treatment.
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.FAVORITE_PRESENT);
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.ThanksgivingReceivedTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, true));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.ThanksgivingReceivedTextId));
            // リアクションが許可されていて家畜なら
            if (is_allowed_reaction && !Master.IsWildAnimal)
            {
                // Reaction actions are attached only for characters not marked wild; wild ones
                // show only the effect.
                response.SetAction(new ActionModel(Define.Action.Id.Happy), true);
            }
            effect_id = (int)Define.Effect.Id.Heart;
        }
        // 好きなアイテムであれば
        else if (Array.IndexOf(Master.LikeItems, item_id) >= 0)
        {
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.GOOD_PRESENT);
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.LikeItemResponseTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, true));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.LikeItemResponseTextId));
            // リアクションが許可されていて家畜なら
            if (is_allowed_reaction && !Master.IsWildAnimal)
            {
                response.SetAction(new ActionModel(Define.Action.Id.Positive), true);
            }
            effect_id = (int)Define.Effect.Id.MediumHeart;
        }
        // 大好きなアイテムであれば
        else if (Array.IndexOf(Master.FavoriteItems, item_id) >= 0)
        {
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.FAVORITE_PRESENT);
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.FavoriteItemResponseTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, true));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.FavoriteItemResponseTextId));
            // リアクションが許可されていて家畜なら
            if (is_allowed_reaction && !Master.IsWildAnimal)
            {
                response.SetAction(new ActionModel(Define.Action.Id.Happy), true);
            }
            effect_id = (int)Define.Effect.Id.Heart;
        }
        // 嫌いなアイテムであれば
        else if (Array.IndexOf(Master.DislikeItems, item_id) >= 0)
        {
            // The only branch that applies BAD_PRESENT, and it plays the negative cry variant used
            // by the refusal replies.
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.BAD_PRESENT);
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.DislikeItemResponseTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, false));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.DislikeItemResponseTextId));
            // リアクションが許可されていて家畜なら
            if (is_allowed_reaction && !Master.IsWildAnimal)
            {
                response.SetAction(new ActionModel(Define.Action.Id.Sad), true);
            }
            effect_id = (int)Define.Effect.Id.Sad;
        }
        // 通常のアイテムであれば
        else
        {
            AddLikabilityDegree(Define.Character.Npc.LikabilityDegree.IncreaseValue.PRESENT);
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.OrdinaryItemResponseTextId), id);
            response.SetPlaySe(Define.Character.GetPresentCrySoundId(Id, true));
            response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.OrdinaryItemResponseTextId));
            // The ordinary branch never sets an action, even when reactions are allowed.
            effect_id = (int)Define.Effect.Id.SmallHeart;
        }

        if (!Master.IsWildAnimal)
        {
            // Characters not marked wild show the effect on the reply itself; wild ones get it on
            // an empty follow-up response.
            response.SetUnitEffect(new UnitEffectModel(effect_id, UnitNodeHolder.TypeEnum.Top_Fix));
        }
        else
        {
            ResponseModel none = new ResponseModel(string.Empty, Id);
            none.SetUnitEffect(new UnitEffectModel(effect_id, UnitNodeHolder.TypeEnum.Top_Fix));
            response.AddNextResponse(none);
        }

        // Reached only through the five category branches, so only an accepted present blocks
        // further presents until ResetFlags.
        mIsReceivedPresent = true;
        return true;
    }

    /// <summary>仕事をする</summary>
    public void Work()
    {
        // Only records the flag; within this class, only ResetFlags clears it.
        mIsWorked = true;
    }

    /// <summary>フラグをリセットする</summary>
    public void ResetFlags()
    {
        // Clears all three interaction flags, which reopens the talk bonus and present acceptance.
        // Likability, the quest and the interval are kept.
        mIsTalked = false;
        mIsReceivedPresent = false;
        mIsWorked = false;
    }

    /// <summary>コンディションをランダムに決める</summary>
    public void SetConditionRandomly()
    {
        for (int i = 0; i < 2; i++)
        {
            // The int overload of Random.Range excludes its upper bound, hence MAX + 1 so that MAX
            // itself can be drawn. Both slots are drawn independently.
            mCondition[i] = UnityEngine.Random.Range(Define.Character.Npc.Condition.MIN, Define.Character.Npc.Condition.MAX + 1);
        }
    }

    /// <summary>コンディションを加算する</summary>
    /// <param name="type">種類</param>
    /// <param name="value">値</param>
    public void AddCondition(Define.Character.Npc.Condition.TypeEnum type, int value)
    {
        // The enum value is used directly as the array index, so it must be 0 or 1. The sum is
        // clamped: with bounds 0 and 10, for example, 8 plus 5 stores 10.
        mCondition[(int)type] = Mathf.Clamp(mCondition[(int)type] + value, Define.Character.Npc.Condition.MIN,
                                                                           Define.Character.Npc.Condition.MAX);
    }

    /// <summary>好感度を加算する</summary>
    /// <param name="value">値</param>
    public void AddLikabilityDegree(int value)
    {
        // Clamping keeps the degree in range, which CalculateLikabilityDegreeRate relies on when
        // it tests for MAX with equality.
        mLikabilityDegree = Mathf.Clamp(mLikabilityDegree + value, Define.Character.Npc.LikabilityDegree.MIN,
                                                                   Define.Character.Npc.LikabilityDegree.MAX);
    }

    /// <summary>クエストを終了する</summary>
    public void FinishQuest()
    {
        if (!HasQuest)
        {
            // With no quest this returns early, so several finish callbacks for one quest start
            // the interval only once.
            return;
        }
        mQuest = null;
        // Starts the countdown that ReduceQuestInterval lowers; CanCreateQuest stays false until
        // it reaches zero.
        mQuestInterval = Define.Character.Quest.INTERVAL;
    }

    /// <summary>クエストインターバルを短縮する</summary>
    public void ReduceQuestInterval()
    {
        // Never goes below zero, so CanCreateQuest's test for exactly zero succeeds once the
        // countdown ends.
        if (mQuestInterval <= 0)
        {
            return;
        }

        mQuestInterval--;
    }

    /// <summary>受け渡し出来るアイテムを追加する</summary>
    /// <param name="item">アイテム</param>
    public void AddHandOverItem(ItemModel item)
    {
        if (mHandOverItems == null)
        {
            // Created lazily because the empty state is represented by null.
            mHandOverItems = new List<ItemModel>();
        }

        mHandOverItems.Add(item);
    }

    /// <summary>受け渡し出来るアイテムを取得</summary>
    /// <returns>先頭にあるアイテム</returns>
    public ItemModel GetHandOverItem()
    {
        if (mHandOverItems == null || mHandOverItems.Count == 0)
        {
            return null;
        }
        // Looks without removing; HandOverItem removes this same front item only when the
        // hand-over succeeds.
        return mHandOverItems[0];
    }

    /// <summary>アイテムを受け渡しをする</summary>
    /// <param name="can_hand_over">アイテムを受け渡し出来るか？</param>
    /// <returns>レスポンス</returns>
    public ResponseModel HandOverItem(bool can_hand_over)
    {
        if (mHandOverItems == null)
        {
            // A null list means nothing is queued, and no response is produced.
            return null;
        }

        ItemModel item = mHandOverItems[0];

        // The received-reward text is used as a format string, with the item name as its argument.
        ResponseModel response = new ResponseModel(
            string.Format(MasterManager.Instance.TextMaster.GetText(Master.EventRewardReceivedTextId), item.Name), Id);
        response.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.EventRewardReceivedTextId));

        // アイテムを受け渡し出来る場合
        if (can_hand_over)
        {
            // 受け渡し出来るアイテムから削除
            mHandOverItems.RemoveAt(0);
            if (mHandOverItems.Count == 0)
            {
                // Reset to null when drained, so the entry check above and the other accessors see
                // the empty case.
                mHandOverItems = null;
            }
            // The follow-up shows the item, with a narration line formatted with its name.
            response.AddNextResponse(ResponseUtility.CreateShowItemResponse(item.Id,
                                    string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0026),
                                                  item.Name), true, true, Define.Sound.ShowActionSETypeEnum.GetHandOverItem, null));
        }
        // アイテムを受け渡し出来ない場合
        else
        {
            // When the hand-over fails, the item stays at the front of the queue and the reply
            // continues with the not-received line.
            ResponseModel response2 = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Master.EventRewardNotReceivedTextId), Id);
            response2.SetVoiceId(MasterManager.Instance.TextMaster.GetVoiceId(Master.EventRewardNotReceivedTextId));
            response.AddNextResponse(response2);
        }

        return response;
    }

    /// <summary>クエストを作成を試みる</summary>
    /// <returns>success or failed</returns>
    bool TryCreateQuest(TimeModel now_time)
    {
        List<QuestMasterModel> master_list = MasterManager.Instance.QuestMaster.GetQuestList(Id);
        if (master_list == null)
        {
            return false; // もしクエストがなければ作成しない
        }

        // 季節を考慮して抽選する
        int[] probabilitys = new int[master_list.Count];
        for (int i = 0; i < master_list.Count; ++i)
        {
            // Weight 1 for quests with no season (-1) or the current season, 0 otherwise. For
            // example, quest seasons {-1, 2, 3} in season 2 give weights {1, 1, 0}.
            probabilitys[i] = ((master_list[i].Season == -1 || master_list[i].Season == (int)now_time.Season) ? 1 : 0);
        }
        // The chosen master id is combined with the character's disliked items and the current
        // time; storing the quest here is what makes HasQuest true.
        mQuest = new QuestModel(master_list[SystemUtility.GetLotteryIndex(probabilitys)].Id, Master.DislikeItems, now_time);
        return true;
    }

    /// <summary>クエストが発生したかを返す</summary>
    bool IsOccurredQuest(int quest_num)
    {
        // 出現フラグがOFFならば
        if (!CanCreateQuest)
        {
            // CanCreateQuest already covers an open quest, the interval and the likability
            // threshold.
            return false;
        }

        // クエスト数が最大なら
        if (quest_num >= Define.Character.Quest.MAX)
        {
            // A quest count at or above the limit blocks new quests.
            return false;
        }

        // Range(0, 100) yields 0 to 99, so OCCURRENCE_PROBABILTY works as a percentage: a value of
        // 30 succeeds for 30 of the 100 outcomes.
        return UnityEngine.Random.Range(0, 100) < Define.Character.Quest.OCCURRENCE_PROBABILTY;
    }

    /// <summary>クエストオファーレスポンスを作成</summary>
    ResponseModel CreateQuestOfferResponse()
    {
        // Runs right after TryCreateQuest, so Quest is the newly created one.
        ResponseModel response1 = new ResponseModel(Quest.OfferText1, Id);
        ResponseModel response2 = new ResponseModel(Quest.OfferText2, Id);
        ResponseModel response3_1 = new ResponseModel(Quest.AcceptanceText1, Id, MasterManager.Instance.TextMaster.
            GetText(Define.Text.Common.ID_0000_0000));
        ResponseModel response3_2 = new ResponseModel(Quest.RefusalText, Id, MasterManager.Instance.TextMaster.
            GetText(Define.Text.Common.ID_0000_0001));

        response1.SetVoiceId(Quest.OfferVoiceId1);
        response2.SetVoiceId(Quest.OfferVoiceId2);
        response3_1.SetVoiceId(Quest.AcceptanceVoiceId1);
        response3_2.SetVoiceId(Quest.RefusalVoiceId);

        response1.AddNextResponse(response2);
        response2.AddNextResponse(response3_1);
        // response2 has two next responses, one per option, each built with a common text as its
        // third argument.
        response2.AddNextResponse(response3_2);

        // Refusing ends the quest and starts the interval. Accepting keeps mQuest, so the next
        // Talk shows the check chain.
        response3_2.FinishedCallback += FinishQuest;

        return response1;
    }

    /// <summary>クエスト確認レスポンスを作成</summary>
    ResponseModel CreateQuestCheckResponse()
    {
        ResponseModel response1 = new ResponseModel(Quest.CheckText, Id);
        ResponseModel response2_1 = new ResponseModel(Quest.AcceptanceText2, Id,
            MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000));
        ResponseModel response2_2 = new ResponseModel(Quest.RefusalText, Id,
            MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001));

        response1.SetVoiceId(Quest.CheckVoiceId);
        response2_1.SetVoiceId(Quest.AcceptanceVoiceId2);
        response2_2.SetVoiceId(Quest.RefusalVoiceId);

        response1.AddNextResponse(response2_1);
        response1.AddNextResponse(response2_2);

        // Same choice layout as the offer, reusing the refusal text and voice; refusing here also
        // drops the quest through FinishQuest.
        response2_2.FinishedCallback += FinishQuest;

        return response1;
    }

    /// <summary>クエスト受け取りレスポンスを作成</summary>
    /// <param name="can_receive_reward">アイテムを受け取れるか？</param>
    /// <returns>レスポンス</returns>
    ResponseModel CreateQuestReceptionResponse(bool can_receive_reward)
    {
        ResponseModel response1 = new ResponseModel(Quest.ReceptionText, Id);
        response1.SetVoiceId(Quest.ReceptionVoiceId);
        // Only a receivable reward completes the quest; otherwise the unaccepted line plays and
        // the quest stays open.
        if (can_receive_reward)
        {
            ResponseModel response2 = new ResponseModel(Quest.CompleteText, Id);
            response2.SetVoiceId(Quest.CompleteVoiceId);
            response1.AddNextResponse(response2);
            response2.FinishedCallback += FinishQuest;
        }
        else
        {
            ResponseModel response2 = new ResponseModel(Quest.UnacceptedText, Id);
            response2.SetVoiceId(Quest.UnacceptedVoiceId);
            response1.AddNextResponse(response2);
        }
        return response1;
    }

    /// <summary>好感度レートを計算する</summary>
    /// <param name="degree">好感度</param>
    /// <param name="is_wild_animal">野生動物であるか</param>
    /// <returns>好感度レート</returns>
    static int CalculateLikabilityDegreeRate(int degree, bool is_wild_animal)
    {
        // Only the exact maximum maps to MAX_RATE; any lower degree is rated through the threshold
        // table.
        if (degree == Define.Character.Npc.LikabilityDegree.MAX)
        {
            return Define.Character.Npc.LikabilityDegree.MAX_RATE;
        }
        int[] thresholds = is_wild_animal ? Define.Character.Npc.LikabilityDegree.WILD_ANIMAL_THRESHOLDS
                                          : Define.Character.Npc.LikabilityDegree.THRESHOLDS;
        // Scans from the highest threshold down and returns its position plus one. For example,
        // with thresholds {0, 100, 200}, a degree of 150 fails at 200, passes at 100 and gives
        // rate 2.
        for (int i = thresholds.Length - 1; i >= 0; i--)
        {
            if (degree >= thresholds[i])
            {
                return i + 1;
            }
        }
        // A degree below every threshold falls back to rate 1.
        return 1;
    }
}

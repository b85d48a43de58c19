/*
 * Holds one quest offer: the item a character asks for, the reward item and the due date, all
 * drawn in the constructor from the quest master tables chosen by the quest id. The id, request,
 * reward and due date are serialized. The quest master row is looked up lazily from the id, so it
 * is found again after loading. The dialogue properties format master texts with the request name,
 * reward name and due-date text as arguments 0, 1 and 2. The voice properties look up the voice
 * tied to the same text ids, and one StringBuilder is shared by both formatting helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// クエスト情報
/// </summary>
[Serializable]
public class QuestModel : INullableModel
{
    public QuestModel(int id, int[] dislike_items, TimeModel now_time)
    {
        // mId must be set first, because Master, used just below for the table ids, looks the
        // quest up by it.
        mId = id;

        // 欲しい物を選択
        List<QuestItemMasterModel> requestItemsList = MasterManager.Instance.QuestMaster.GetQuestItems(Master.RequestItemTableId);
        // Items in dislike_items get weight zero in this weighted draw, so they have no share in
        // it.
        QuestItemMasterModel request = SelectItemRandomly(requestItemsList, dislike_items);
        mRequestItem = new ItemModel(request.ItemId);

        // 報酬を選択
        List<QuestItemMasterModel> rewardItemsList = MasterManager.Instance.QuestMaster.GetQuestItems(Master.RewardItemTableId);
        // The request item's id is the only exclusion here, which gives it no share in the reward
        // draw.
        QuestItemMasterModel reward = SelectItemRandomly(rewardItemsList, new int[] { mRequestItem.Id });
        mRewardItem = new ItemModel(
            reward.ItemId,
            GetRewardQualityRandomly(reward.ItemId),
            reward.RewardCount,
            -1 // ランダムで選んだ報酬に固定店売り価格を入れても意味が無いので上書きなし
            );

        // 受注期限
        mDueDate = new TimeModel(now_time);
        // The due date counts the next day as the first of VALID_TERM days: if VALID_TERM were 3,
        // a quest made on day 10 would be due on day 13.
        mDueDate.SkipToNextDay();
        mDueDate.AdvanceDays(Define.Character.Quest.VALID_TERM - 1);
    }

    /// <summary>
    /// Serialized with the quest; IsNull treats an id of 0 or below as an empty quest.
    /// </summary>
    [SerializeField]
    private int mId = 0;
    public int Id { get { return mId; } }

    [SerializeField]
    private ItemModel mRequestItem = null;
    public ItemModel RequestItem { get { return mRequestItem; } }

    [SerializeField]
    private ItemModel mRewardItem = null;
    public ItemModel RewardItem { get { return mRewardItem; } }

    [SerializeField]
    private TimeModel mDueDate = null;
    public TimeModel DueDate { get { return mDueDate; } }

    public string OfferText1
    {
        // The three arguments fill {0} with the request name, {1} with the reward name and {2}
        // with the due-date text in the master text.
        get { return BuildString(Master.OfferTextId1, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string OfferText2
    {
        get { return BuildString(Master.OfferTextId2, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string AcceptanceText1
    {
        get { return BuildString(Master.AcceptanceTextId1, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string AcceptanceText2
    {
        get { return BuildString(Master.AcceptanceTextId2, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string RefusalText
    {
        // Refusal and completion texts are formatted with no arguments, so their master texts must
        // hold no {n} placeholders.
        get { return BuildString(Master.RefusalTextId); }
    }

    public string CheckText
    {
        get { return BuildString(Master.CheckTextId, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string ReceptionText
    {
        get { return BuildString(Master.ReceptionTextId, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string UnacceptedText
    {
        get { return BuildString(Master.UnacceptedTextId, RequestItem.Name, RewardItem.Name, DueDateToString()); }
    }

    public string CompleteText
    {
        get { return BuildString(Master.CompleteTextId); }
    }

    public int OfferVoiceId1
    {
        // Each voice id is looked up with the same text id as the matching text property, which
        // keeps line and voice paired.
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.OfferTextId1); }
    }

    public int OfferVoiceId2
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.OfferTextId2); }
    }

    public int AcceptanceVoiceId1
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.AcceptanceTextId1); }
    }

    public int AcceptanceVoiceId2
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.AcceptanceTextId2); }
    }

    public int RefusalVoiceId
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.RefusalTextId); }
    }

    public int CheckVoiceId
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.CheckTextId); }
    }

    public int ReceptionVoiceId
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.ReceptionTextId); }
    }

    public int UnacceptedVoiceId
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.UnacceptedTextId); }
    }

    public int CompleteVoiceId
    {
        get { return MasterManager.Instance.TextMaster.GetVoiceId(Master.CompleteTextId); }
    }

    /// <summary>
    /// Not serialized; it is cached on first access from mId and looked up again after a load.
    /// </summary>
    private QuestMasterModel mMaster = null;
    public QuestMasterModel Master
    {
        get
        {
            if (mMaster == null)
            {
                mMaster = MasterManager.Instance.QuestMaster.GetQuest(mId);
            }

            return mMaster;
        }
    }

    /// <summary>
    /// 空オブジェクト判定
    /// </summary>
    public bool IsNull()
    {
        // An id of 0 or less marks the empty quest used as a null object.
        return (Id <= 0);
    }

    public void CleanupNullModel()
    {

    }

    /// <summary>
    /// 受注期限が過ぎたか判定
    /// </summary>
    public bool IsExpiration(TimeModel now_time)
    {
        // The comparison is strictly greater, so at the due minute itself the quest is still
        // valid.
        return (now_time.ConvertDateTimeToMinutes() > DueDate.ConvertDateTimeToMinutes());
    }

    /// <summary>
    /// 欲しい物・報酬を選択
    /// </summary>
    private QuestItemMasterModel SelectItemRandomly(List<QuestItemMasterModel> quest_items, int[] exclude_items = null)
    {
        HashSet<int> hashSet = null;
        if (exclude_items != null)
        {
            hashSet = new HashSet<int>(exclude_items);
        }

        // Excluded items keep the array's default weight 0, and all others take their master
        // weight. Example: weights 10, 20, 30 with the second item excluded become 10, 0, 30.
        int[] weights = new int[quest_items.Count];
        for (int i = 0; i < quest_items.Count; ++i)
        {
            if ((hashSet == null) || (hashSet.Contains(quest_items[i].ItemId) == false))
            {
                weights[i] = quest_items[i].Weight;
            }
        }

        // The returned index points into quest_items, which has the same order as weights.
        int index = SystemUtility.GetLotteryIndex(weights);
        return quest_items[index];
    }

    /// <summary>
    /// セリフの文字列を作成
    /// </summary>
    private string BuildString(int text_id, params object[] args)
    {
        if (mStringBuilder == null)
        {
            mStringBuilder = new StringBuilder();
        }

        // Setting Length to 0 empties the shared builder so it can be reused.
        mStringBuilder.Length = 0;
        mStringBuilder.AppendFormat(MasterManager.Instance.TextMaster.GetText(text_id), args);
        return mStringBuilder.ToString();
    }

    private StringBuilder mStringBuilder = new StringBuilder();

    /// <summary>
    /// 受注期限を文字列に変換
    /// </summary>
    private string DueDateToString()
    {
        // DueDateToString runs while BuildString's arguments are evaluated, before BuildString
        // clears the builder, so its string is already produced when the builder is reused.
        if (mStringBuilder == null)
        {
            mStringBuilder = new StringBuilder();
        }

        mStringBuilder.Length = 0;
        // The UI text gets {0} as the due date's season name, taken from OriginalSeason, and {1}
        // as its day.
        mStringBuilder.AppendFormat(
            MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1004_0000),
            TextUtility.SeasonToText(DueDate.OriginalSeason), DueDate.Day
            );

        return mStringBuilder.ToString();
    }

    /// <summary>
    /// アイテムの品質をランダム抽選
    /// </summary>
    private int GetRewardQualityRandomly(int item_id)
    {
        ItemMasterModel master = MasterManager.Instance.ItemMaster.GetItem(item_id);
        if ((master == null) || (master.HasQuality == false))
        {
            // An item with no master row or no quality gets quality 0.
            return 0;
        }

        // Crop items (CropId not -1) use the crop rate table. The drawn index is itself the
        // quality, so position n of a table holds the weight of quality n.
        int[] table = (master.CropId != -1) ?
            Define.Item.RANDOM_QUALITY_CROP_RATES :
            Define.Item.RANDOM_QUALITY_DEFAULT_RATES;

        return SystemUtility.GetLotteryIndex(table);
    }
}

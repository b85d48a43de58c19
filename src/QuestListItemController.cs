/*
 * Fills one entry of a request list from an NPC: the character icon and name, the requested item,
 * the reward item with its count, and the due date as a season and a day. Initialize sets the two
 * fixed titles from the text master and does not depend on the NPC. SetQuest fills everything
 * else. Icons are assigned in callbacks passed to AtlasFactory.LoadSprite, while the texts are set
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お手伝いリストアイテムコントローラ
/// </summary>
public class QuestListItemController : MonoBehaviour
{
    /// <summary>
    /// キャラクターアイコン
    /// </summary>
    [SerializeField]
    private Image mCharacterIcon = null;

    /// <summary>
    /// キャラクターネーム
    /// </summary>
    [SerializeField]
    private Text mCharacterNameText = null;

    /// <summary>
    /// 要求アイテムタイトル
    /// </summary>
    [SerializeField]
    private Text mGiveTitleText = null;

    /// <summary>
    /// 要求アイテム
    /// </summary>
    [SerializeField]
    private Image mGiveItemIcon = null;

    /// <summary>
    /// 要求アイテム名
    /// </summary>
    [SerializeField]
    private Text mGiveItemNameText = null;

    /// <summary>
    /// 報酬アイテムタイトル
    /// </summary>
    [SerializeField]
    private Text mTakeTitleText = null;

    /// <summary>
    /// 報酬アイテム
    /// </summary>
    [SerializeField]
    private Image mTakeItemIcon = null;

    /// <summary>
    /// 報酬アイテム名
    /// </summary>
    [SerializeField]
    private Text mTakeItemNameText = null;

    /// <summary>
    /// でっどらいん
    /// </summary>
    [SerializeField]
    private Text mDeadLineText = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        mGiveTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1004_0001);
        mTakeTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1004_0002);
    }

    /// <summary>
    /// 依頼のセット
    /// </summary>
    public void SetQuest(NpcModel npc)
    {
        // An NPC without a quest leaves the entry showing its previous contents.
        if (npc == null
            || npc.Quest == null)
        {
            return;
        }

        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, npc.Master.SpriteId, (sprite) => { mCharacterIcon.sprite = sprite; });
        mCharacterNameText.text = npc.Name;

        ItemModel giveItem = npc.Quest.RequestItem;
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(giveItem.Master.AtlasId, giveItem.Master.Id, (sprite) => { mGiveItemIcon.sprite = sprite; });
        mGiveItemNameText.text = giveItem.Name;

        ItemModel takeItem = npc.Quest.RewardItem;
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(takeItem.Master.AtlasId, takeItem.Master.Id, (sprite) => { mTakeItemIcon.sprite = sprite; });
        // The reward's name and count are passed, in that order, as format arguments to the master
        // text.
        mTakeItemNameText.text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0108),takeItem.Name,takeItem.Count);
        TimeModel deadLine = npc.Quest.DueDate;
        // The due date is formatted from its OriginalSeason converted by TextUtility, followed by
        // the day.
        mDeadLineText.text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0107),TextUtility.SeasonToText(deadLine.OriginalSeason),deadLine.Day);
    }



}

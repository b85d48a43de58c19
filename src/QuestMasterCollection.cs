/*
 * Loads the quest and quest-item master tables. Each quest is stored by Id and also appended to a
 * per-character list keyed by CharacterId, so both views hold the same model objects. Quest items
 * are grouped into lists by TableId. Setup clears and refills all three dictionaries, and
 * ShouldSetup is true while either loader is unfinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestMasterCollection : IMasterCollection {

    Dictionary<int, QuestMasterModel> mQuests = new Dictionary<int, QuestMasterModel>();//個別のデータ

    /// <summary>
    /// Built in the same pass as mQuests, so each quest appears in exactly one list: the one for
    /// its CharacterId.
    /// </summary>
    Dictionary<int, List< QuestMasterModel >> mQuestLists = new Dictionary<int, List<QuestMasterModel>>();//キャラクターごとのまとめ

    Dictionary<int, List< QuestItemMasterModel >> mQuestItems = new Dictionary<int, List<QuestItemMasterModel>>();//貰えるアイテム

    public QuestMasterModel GetQuest(int id) {
        return SystemUtility.GetValue( mQuests , id );
    }
    public List< QuestMasterModel > GetQuestList(int character_id) {
        return SystemUtility.GetValue( mQuestLists , character_id );
    }
    public List< QuestItemMasterModel > GetQuestItems(int table_id) {
        return SystemUtility.GetValue( mQuestItems , table_id );
    }

    public void Setup() {
        mQuests.Clear();
        // Both quest views are cleared together because one loop rebuilds them from the same
        // records.
        mQuestLists.Clear();
        CQuestData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/QuestData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CQuestData.SQuestData[] quest_datas = SystemUtility.ValueToArray( CQuestData.mQuestDataStructDic );
        for (int i = 0; i < quest_datas.Length; ++i) {
            QuestMasterModel data = new QuestMasterModel( quest_datas[i] );
            mQuests.Add(data.Id, data);

            // The first quest seen for a character creates its list. For example, quests 10 and 11
            // for character 4 yield {4: [10, 11]} in load order.
            if (mQuestLists.ContainsKey( data.CharacterId ) == false) {
                mQuestLists.Add( data.CharacterId , new List<QuestMasterModel>() );
            }
            mQuestLists[ data.CharacterId ].Add( data );
        }

        mQuestItems.Clear();
        CQuestItemData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/QuestItemData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CQuestItemData.SQuestItemData[] quest_reward_datas = SystemUtility.ValueToArray( CQuestItemData.mQuestItemDataStructDic );
        for (int i = 0; i < quest_reward_datas.Length; ++i) {
            QuestItemMasterModel data = new QuestItemMasterModel( quest_reward_datas[i] );
            // Reward rows are grouped the same way, keyed by TableId, so one table id can list
            // several reward items.
            if (mQuestItems.ContainsKey( data.TableId ) == false) {
                mQuestItems.Add( data.TableId , new List<QuestItemMasterModel>() );
            }
            mQuestItems[ data.TableId ].Add( data );
        }
    }
    public bool ShouldSetup() {
        return CQuestData.IsSetupEnd() == false || CQuestItemData.IsSetupEnd() == false;
    }
}

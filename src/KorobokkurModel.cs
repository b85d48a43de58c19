/*
 * Tracks whether an NPC is assisting and for how many more days. The assist type is fixed from the
 * NPC id at construction. IsNull treats the default id of -1 as no NPC.
 */
using UnityEngine;

[System.Serializable]
public class KorobokkurModel : INullableModel
{
    [SerializeField]
    private int mAssistDayCount;

    [SerializeField]
    private int mNpcId = -1;

    [SerializeField]
    private Define.Character.Korobokkur.AssistType mAssistType = Define.Character.Korobokkur.AssistType.None;

    public KorobokkurModel(int npc_id)
    {
        mNpcId = npc_id;

        mAssistType = Define.Character.Korobokkur.GetAssistType(mNpcId);
    }

    public int NpcId { get { return mNpcId; } }
    public int AssistDayCount { get { return mAssistDayCount; } }
    public Define.Character.Korobokkur.AssistType AssistType { get { return mAssistType; } }
    public int AssistWorkAIId { get { return Define.Character.Korobokkur.GetAssistWorkAIId(mNpcId); } }
    public int AssistTypeTextId { get { return Define.Character.Korobokkur.GetAssistTypeTextId(mAssistType); } }
    public bool IsAssisting { get { return mAssistDayCount > 0; } }

    public bool IsNull()
    {
        return mNpcId == -1;
    }

    public void CleanupNullModel()
    {
    }

    public void Assist(int day_count)
    {
        mAssistDayCount = day_count;
    }

    public void ReduceAssistDayCount(int count)
    {
        // There is no floor, so the count can go negative. IsAssisting turns false once the count
        // is 0 or below.
        mAssistDayCount -= count;
    }
}

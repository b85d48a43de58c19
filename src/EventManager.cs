/*
 * Loads master events once, splitting managed ones into per-NPC lists and a map list, then for
 * each entered map builds two snapshots of unfinished map events: position-triggered and
 * unpositioned, both sorted by descending priority. Update calls check conditions on those
 * snapshots and put at most one event per call into a FIFO queue, which the consumer drains with
 * DequeueActiveEvent. Entering the farm also queues the construction-end, reward, achievement and
 * carnival-begin events, so the reward and achievement updates must run before that SetMapEvent. A
 * second group of one-shot requests (NPC AI, position, facing, skip date and time) is stored until
 * a Pop call takes and clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 전체맵에 대한 이벤트 검사를 수행한다.
///
/// 맵별 발동가능 이벤트를 판별하므로 EventModel에서 이벤트 발동체크가 되지 않을경우 다음이벤트로 판별을 수행해야 한다.
/// 이쪽은 맵이벤트 관련 부분만 수행하고, NPC이벤트는 이쪽에서 판별하지 않고 이후 처리에서 판별한다.
/// </summary>
public class EventManager : SingletonMonoBehaviour<EventManager>
{
    /// <summary>큐잉된 이벤트</summary>
    private Queue<EventModel> mActiveEventQueue = new Queue<EventModel>();
    /// <summary>보상 이벤트 데이터</summary>
    private RewardEventMasterModel[] mRewardEventDatas;
    /// <summary>마스터 이벤트 전체 데이터</summary>
    private List<EventModel> mEventDataList = new List<EventModel>();
    /// <summary>현재 맵에 적용가능한 이벤트 데이터</summary>
    private List<EventModel> mMapEventDataList = new List<EventModel>();
    /// <summary>현재 맵에 적용가능하며, 좌표지정되지 않은 이벤트 데이터</summary>
    private EventModel[] mCurrentActivateEvents;
    /// <summary>현재 맵에 적용가능하나 좌표지정된 이벤트 데이터</summary>
    private EventModel[] mCurrentTargetPositionEvent;
    /// <summary>NPC별 위치 지정된 이벤트 데이터 딕셔너리</summary>
    private Dictionary<int, List<EventModel>> mNpcEventDataDic = new Dictionary<int, List<EventModel>>();
    /// <summary>요청된 NPC AI 변경데이터</summary>
    private Dictionary<int, int> mRequestChangeAIs;
    /// <summary>요청된 NPC 배치데이터</summary>
    private Dictionary<int, Vector3> mRequestNpcPositions;
    /// <summary>요청된 NPC 방향전환 데이터</summary>
    private Dictionary<int, Vector3> mRequestNpcLookAts;
    /// <summary>요청된 스킵날짜</summary>
    private TimeModel mRequestSkipDate;
    /// <summary>요청된 스킵시간</summary>
    private TimeModel mRequestSkipTime;
    /// <summary>재시청이벤트 진행중 여부</summary>
    private bool mIsReplayEvent;
    /// <summary>회상후 귀환시 이동위치</summary>
    private Vector3 mMemoirsPosition;
    /// <summary>회상후 귀환시 회전각</summary>
    private Quaternion mMemoirsRotation;
    /// <summary>회상후 귀환시 맵 찾기용 아이디</summary>
    private int mMemoirsMapId = -1;
    /// <summary>실행될 보상 이벤트</summary>
    private EventModel mActiveRewardEvent = null;
    /// <summary>실행될 업적 클리어 이벤트</summary>
    private EventModel mActiveAchievementEvent = null;
    /// <summary>보상 이벤트 스킵 요청</summary>
    private bool mIsRewardEventSkip;
    /// <summary>업적 이벤트 스킵 요청</summary>
    private bool mIsAchievementEventSkip;

    /// <summary>
    /// Reads the pending skip time without clearing it, unlike PopSkipTimeRequest.
    /// </summary>
    public TimeModel RequestSkipTime { get { return mRequestSkipTime; } }
    public bool IsReplayEvent { get { return mIsReplayEvent; } set { mIsReplayEvent = value; } }
    public Vector3 MemoirsPosition { get { return mMemoirsPosition; } set { mMemoirsPosition = value; } }
    public Quaternion MemoirsRotation { get { return mMemoirsRotation; } set { mMemoirsRotation = value; } }
    public int MemoirsMapId { get { return mMemoirsMapId; } set { mMemoirsMapId = value; } }
    /// <summary>
    /// DequeueActiveEvent and the Update methods rely on this; true only while at least one event
    /// is waiting.
    /// </summary>
    public bool IsEventQueuing { get { return mActiveEventQueue.Count > 0; } }
    public bool IsRewardEventSkip { get { return mIsRewardEventSkip; } set { mIsRewardEventSkip = value; } }
    public bool IsAchievementEventSkip { get { return mIsAchievementEventSkip; } set { mIsAchievementEventSkip = value; } }
    /// <summary>
    /// True while a held carnival has a valid NameId and its state is neither None nor
    /// AfterEndEvent, for example AfterBeginEvent as set in SetMapEvent. While true, NPC lines are
    /// suppressed and map events on blocked maps are skipped.
    /// </summary>
    private bool IsBeganCarnival
    {
        get
        {
            return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null &&
                   SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.NameId != -1 &&
                   SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState != Define.Carnival.StateEnum.None &&
                   SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState != Define.Carnival.StateEnum.AfterEndEvent;
        }
    }

    /// <summary>시작시 초기화수행</summary>
    void Start()
    {
        // Builds the event lists as soon as the component starts, so SetMapEvent can use them.
        Initialize();
    }

    /// <summary>초기화시행</summary>
    public void Initialize()
    {
        // Clearing first lets Initialize run again without duplicating entries in any list.
        mEventDataList.Clear();
        mNpcEventDataDic.Clear();
        mMapEventDataList.Clear();

        EventMasterCollection eventMaster = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster;
        // Lets the master collection prepare itself before events are read, but only when it
        // reports that it needs to.
        if (eventMaster.ShouldSetup() == true)
        {
            eventMaster.Setup();
        }
        EventMasterModel[] allEvent = eventMaster.GetAllEvent();
        for (int i = 0; i < allEvent.Length; i++)
        {
            EventModel model = new EventModel(allEvent[i]);
            RegisterEvent(model);
        }
        // Each NPC list is sorted by ascending Priority and then reversed, so the highest priority
        // comes first. For example, priorities 1, 5, 3 become 5, 3, 1, and GetActiveNpcEvent
        // returns the first match in that order.
        foreach (KeyValuePair<int, List<EventModel>> keyValue in mNpcEventDataDic)
        {
            keyValue.Value.Sort((x, y) => x.Master.Priority.CompareTo(y.Master.Priority));
            keyValue.Value.Reverse();
        }
        // Kept as an array and scanned in order by UpdateActiveRewardEvent.
        mRewardEventDatas = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetAllRewardEvent();
    }

    /// <summary>마스터 이벤트로부터 등록을 수행한다</summary>
    private void RegisterEvent(EventModel model)
    {
        // Unmanaged events are left out of every list, so no update ever picks them.
        // ForceQueuingEvent(int) can still queue them, because it builds the model from the id.
        if (model.Master.IsUnManaged == true)
        {
            return;
        }
        mEventDataList.Add(model);
        // The Npc flag bit sends an event to the list keyed by its NpcId; every other managed
        // event goes to the map list. mEventDataList receives both kinds.
        if ((model.Master.Condition & Define.Event.ConditionEnum.Npc) == Define.Event.ConditionEnum.Npc)
        {
            // A null result is treated as a missing key, so the first event for an NPC creates and
            // registers that NPC's list.
            List<EventModel> eventDataList = SystemUtility.GetValue(mNpcEventDataDic, model.Master.NpcId);
            if (eventDataList == null)
            {
                eventDataList = new List<EventModel>();
                mNpcEventDataDic.Add(model.Master.NpcId, eventDataList);
            }
            eventDataList.Add(model);
        }
        else
        {
            mMapEventDataList.Add(model);
        }
    }

    /// <summary>큐잉된 이벤트가 있을 경우 가장위의 이벤트를 빼내온다</summary>
    public EventModel DequeueActiveEvent()
    {
        // Returns null instead of throwing when the queue is empty.
        if (IsEventQueuing == false)
        {
            return null;
        }

        return mActiveEventQueue.Dequeue();
    }

    /// <summary>이벤트 강제 큐잉을 수행한다.</summary>
    public void ForceQueuingEvent(int event_id)
    {
        // A model whose Master is null means the id matched no master event, and the request is
        // dropped.
        EventModel eventModel = new EventModel(event_id);
        if (eventModel.Master == null)
        {
            return;
        }
        ForceQueuingEvent(eventModel);
    }
    /// <summary>이벤트 강제 큐잉을 수행한다.</summary>
    public void ForceQueuingEvent(EventModel event_model)
    {
        // Enqueues without the duplicate check that the Update methods apply, so the same event
        // can be queued twice.
        mActiveEventQueue.Enqueue(event_model);
    }

    /// <summary>FinishedEventModel상에 있는 이벤트를 큐잉처리한다</summary>
    public void SetRecollectionEvent(int event_id)
    {
        // Replays an event from the user's finished-event record. If that record has no entry for
        // the id, nothing is queued.
        EventModel eventModel = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.GetEvent(event_id);
        if (eventModel == null)
        {
            return;
        }
        mActiveEventQueue.Enqueue(eventModel);
    }

    /// <summary>맵정보를 설정한다</summary>
    public void SetMapEvent(int map_id)
    {
        // The snapshots are reset first, so an early return leaves them null, which the Update
        // methods treat as nothing to check.
        mCurrentActivateEvents = null;
        mCurrentTargetPositionEvent = null;
        List<EventModel> currentActiveEvents = new List<EventModel>();
        List<EventModel> currentTargetPositionEvent = new List<EventModel>();

        if (mMapEventDataList == null)
        {
            return;
        }
        // Keeps unfinished events whose MapId is -1 (any map) or equals map_id. The Position flag
        // then decides which snapshot each one goes into.
        for (int i = 0; i < mMapEventDataList.Count; i++)
        {
            // 이벤트가 완료되지 않아야하고
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mMapEventDataList[i].Id) == false)
            {
                // 맵 정보가 설정되있지 않거나, 이벤트의 맵 정보와 일치하고
                if (mMapEventDataList[i].Master.MapId == -1 || mMapEventDataList[i].Master.MapId == map_id)
                {
                    // 이벤트의 장소가 지정되어있으면
                    if ((mMapEventDataList[i].Master.Condition & Define.Event.ConditionEnum.Position) == Define.Event.ConditionEnum.Position)
                    {
                        currentTargetPositionEvent.Add(mMapEventDataList[i]);
                    }
                    else
                    {
                        currentActiveEvents.Add(mMapEventDataList[i]);
                    }
                }
            }
        }

        // Only the farm map queues the pending one-off events, in this order: construction end,
        // reward, achievement.
        if (map_id == Define.Map.ID_FARM)
        {
            // A value of -1 means no construction has just finished.
            int constructionEndEventId = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetConstructionEndEventId();
            if (constructionEndEventId != -1)
            {
                // The pending id is cleared only when the event actually queues on this map;
                // otherwise it stays for a later farm entry.
                EventModel eventModel = new EventModel(constructionEndEventId);
                if (eventModel.Master.MapId == -1 || eventModel.Master.MapId == map_id)
                {
                    mActiveEventQueue.Enqueue(eventModel);
                    SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ClearConstructionEndEventId();
                }
            }
            // The reward event was prepared by UpdateActiveRewardEvent. It is queued once and then
            // dropped.
            if (mActiveRewardEvent != null)
            {
                mActiveEventQueue.Enqueue(mActiveRewardEvent);
                mActiveRewardEvent = null;
            }
            if (mActiveAchievementEvent != null)
            {
                mActiveEventQueue.Enqueue(mActiveAchievementEvent);
                mActiveAchievementEvent = null;
            }
        }
        // 미개시 카니발이 있을경우
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Type == Define.Carnival.TypeEnum.None &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState == Define.Carnival.StateEnum.None &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.MapId == map_id)
        {
            // Queues the carnival's begin event and moves the state to AfterBeginEvent. The check
            // above requires state None, so the next entry to this map will not queue it again.
            EventModel eventModel = new EventModel(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.BeginEventId);
            if (eventModel.Master.MapId == -1 || eventModel.Master.MapId == map_id)
            {
                mActiveEventQueue.Enqueue(eventModel);
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetCarnivalState(Define.Carnival.StateEnum.AfterBeginEvent);
            }
        }

        // Same descending-priority order as the NPC lists, so each Update method checks the
        // highest priority first.
        currentActiveEvents.Sort((x, y) => x.Master.Priority.CompareTo(y.Master.Priority));
        currentActiveEvents.Reverse();
        currentTargetPositionEvent.Sort((x, y) => x.Master.Priority.CompareTo(y.Master.Priority));
        currentTargetPositionEvent.Reverse();
        // The snapshots change only on the next SetMapEvent, so an event finished since then stays
        // in them. This is why the Update methods check completion again.
        mCurrentActivateEvents = currentActiveEvents.ToArray();
        mCurrentTargetPositionEvent = currentTargetPositionEvent.ToArray();
    }

    /// <summary>이벤트 범위지정 처리를 갱신한다</summary>
    public void UpdateCollideMapEvent(Vector3 pos)
    {
        // Position events are checked against the given position, and only the highest-priority
        // event that passes is queued on each call.
        if(mCurrentTargetPositionEvent == null || mCurrentTargetPositionEvent.Length == 0)
        {
            return;
        }

        // Read once per call so the carnival check does not repeat the user lookups for every
        // event.
        bool isBeganCarnival = this.IsBeganCarnival;
        for (int i = 0; i < mCurrentTargetPositionEvent.Length; i++)
        {
            // While a carnival runs, events whose MapId is in the blocked list are skipped, but
            // not removed.
            if (this.IsDisallowEnqueueEvent(isBeganCarnival, mCurrentTargetPositionEvent[i].Master) == true)
            {
                continue;
            }
            // 이벤트가 완료되지 않아야하고
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mCurrentTargetPositionEvent[i].Id) == false)
            {
                // 해당 이벤트가 적용가능할 경우 ( 발동조건판별 )
                if (IsSatisfyCondition(mCurrentTargetPositionEvent[i].Master) == true)
                {
                    // 해당 이벤트가 적용가능일시 ( 불발일시 방식특성상 다음것으로 통과한다 )
                    if (mCurrentTargetPositionEvent[i].CheckSatisfyDateTimeCondition(SingletonMonoBehaviour<UserManager>.Instance.User.Time) == true)
                    {
                        // 해당 이벤트가 조건유무상 실행가능일시
                        // 해당 이벤트가 현재 큐에 없어야한다
                        if (mCurrentTargetPositionEvent[i].IsCollided(pos) == true && mActiveEventQueue.Contains(mCurrentTargetPositionEvent[i]) == false)
                        {
                            // At most one position event is queued per call.
                            mActiveEventQueue.Enqueue(mCurrentTargetPositionEvent[i]);
                            // Returning after the first enqueue means that, when several zones
                            // overlap, the highest-priority one is queued and lower ones wait for
                            // a later call.
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>이벤트 범위지정 처리를 갱신한다</summary>
    public void UpdateActiveMapEvent()
    {
        // Same rules as UpdateCollideMapEvent for events that have no position condition.
        if (mCurrentActivateEvents == null || mCurrentActivateEvents.Length == 0)
        {
            return;
        }

        bool isBeganCarnival = this.IsBeganCarnival;
        for (int i = 0; i < mCurrentActivateEvents.Length; i++)
        {
            if (this.IsDisallowEnqueueEvent(isBeganCarnival, mCurrentActivateEvents[i].Master) == true)
            {
                continue;
            }
            // 이벤트가 완료되지 않아야하고
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mCurrentActivateEvents[i].Id) == false)
            {
                // 해당 이벤트가 적용가능할 경우 ( 발동조건판별 )
                if (IsSatisfyCondition(mCurrentActivateEvents[i].Master) == true)
                {
                    // 해당 이벤트가 적용가능일시 ( 불발일시 방식특성상 다음것으로 통과한다 )
                    if (mCurrentActivateEvents[i].CheckSatisfyDateTimeCondition(SingletonMonoBehaviour<UserManager>.Instance.User.Time) == true)
                    {
                        // 해당 이벤트가 현재 큐에 없어야한다
                        if (mActiveEventQueue.Contains(mCurrentActivateEvents[i]) == false)
                        {
                            mActiveEventQueue.Enqueue(mCurrentActivateEvents[i]);
                            // At most one event is queued per call. Events already queued are
                            // skipped, so the next eligible one can go in on a later call.
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>활성화된 고유대사가 있으면 가져온다</summary>
    public EventModel GetActiveNpcEvent(int npc_id, int present_item_id = -1, bool is_force = false)
    {
        // 카니발 진행중에는 고유대사가 실행되면 안됨(특정 이벤트가 실행되므로.)
        if (is_force == false &&
            this.IsBeganCarnival == true)
        {
            // Passing is_force as true bypasses the carnival block.
            return null;
        }
        // NPCs without registered events return null.
        List<EventModel> eventDataList = SystemUtility.GetValue(mNpcEventDataDic, npc_id);
        if(eventDataList == null)
        {
            return null;
        }

        TimeModel currentTime = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        for (int i = 0; i < eventDataList.Count; i++)
        {
            //----------------------------------------------------------------------------------
            // 이벤트 완료판별 정보 갱신용 코드 【이곳에는 아래에 있는 이벤트 판별이 없으므로 이쪽에서 이벤트 정보를 갱신한다.】
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(eventDataList[i].Id) == true)
            {
                // Finished events are removed from the cached list until Initialize runs again.
                // The --i makes the loop revisit the same index. For example, after removing index
                // 2, the old index 3 moves to 2, and --i followed by i++ checks it next.
                eventDataList.RemoveAt(i);
                --i;
                continue;
            }
            //----------------------------------------------------------------------------------

            // 이벤트의 부가조건 판별방식이 변경됨에 따라 이쪽에 기존 이벤트 판별방식을 넣어줌
            if (IsSatisfyCondition(eventDataList[i].Master) == false)
            {
                continue;
            }

            // 날짜 시간 판별
            if (eventDataList[i].CheckSatisfyDateTimeCondition(currentTime) == false)
            {
                continue;
            }

            // 이벤트 NPC조건을 판별
            if (eventDataList[i].CheckSatisfyNpcCondition(npc_id, present_item_id) == true)
            {
                // Because the list is in descending priority, the first event that passes every
                // check wins.
                return eventDataList[i];
            }
        }
        // 이벤트가 발동가능한 NPC 이벤트가 없을경우
        return null;
    }

    /// <summary>활성화된 보상 이벤트를 가져온다</summary>
    public void UpdateActiveRewardEvent()
    {
        // 이벤트가 없다면 확인하지 않는다
        if (mRewardEventDatas == null)
        {
            return;
        }
        // 엔딩 종료가 체크되어있지 않다면 실행하지 않는다.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.START_REWARD_EVENT_CONDITION_EVENT_ID) == false)
        {
            return;
        }
        // 보상 이벤트 강제 스킵이라면 실행하지 않는다.
        if(mIsRewardEventSkip == true)
        {
            return;
        }
        // Scans in array order and takes the first entry that has an event, is not yet finished
        // and meets its picture-book count.
        for (int i = 0; i < mRewardEventDatas.Length; i++)
        {
            // 이벤트가 설정되어 있지 않다면
            if (mRewardEventDatas[i].EventId == -1)
            {
                continue;
            }
            // 이미 실행된 이벤트라면
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mRewardEventDatas[i].EventId) == true)
            {
                continue;
            }
            // 조건에 일치하지 않으면
            if (IsSatisfyRewardEventCondition(mRewardEventDatas[i].ItemType, mRewardEventDatas[i].AchievementCount) == false)
            {
                continue;
            }
            // 보상 이벤트 실행 가능
            mActiveRewardEvent = new EventModel(mRewardEventDatas[i].EventId);
            return;
        }
    }

    /// <summary>활성화된 업적 클리어를 가져온다</summary>
    public void UpdateActiveAchievementEvent()
    {
        // Exits while a reward event is pending, so a reward always takes the farm slot ahead of
        // an achievement.
        AchievementModel[] achievementItemModels = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementItemModels();
        if (achievementItemModels == null ||
            mActiveRewardEvent != null || // 업적보다 보상 이벤트 우선
            mIsAchievementEventSkip == true) // 업적 스킵이라면
        {
            return;
        }

        for (int i = 0; i < achievementItemModels.Length; i++)
        {
            // A value of -1 means this achievement has no event attached.
            int eventId = Define.Achievement.GetAchievementEventId(achievementItemModels[i].Id);
            if (eventId == -1)
            {
                continue;
            }
            // 달성되지 않았다면
            if (achievementItemModels[i].IsClear == false)
            {
                continue;
            }
            // 이미 실행된 이벤트라면
            if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(eventId) == true)
            {
                continue;
            }
            // 업적 클리어 실행 가능
            mActiveAchievementEvent = new EventModel(eventId);
            return;
        }
    }

    #region NPC AI Change

    /// <summary>AI변경을 요청한다</summary>
    public void AddChangeAIRequest(int npc_id, int ai_index)
    {
        // Created on demand, because PopChangeAIRequests hands over the dictionary and sets this
        // back to null.
        if(mRequestChangeAIs == null)
        {
            mRequestChangeAIs = new Dictionary<int, int>();
        }
        // The key is the NPC id and the value is the AI id built from npc_id and ai_index. A later
        // request for the same NPC replaces the earlier one.
        int id = Define.Character.Npc.AI.GetAIId(npc_id, ai_index);
        if (mRequestChangeAIs.ContainsKey(npc_id) == true)
        {
            mRequestChangeAIs[npc_id] = id;
        }
        else
        {
            mRequestChangeAIs.Add(npc_id, id);
        }
    }

    /// <summary>AI변경 요청을 꺼내온다</summary>
    public Dictionary<int, int> PopChangeAIRequests()
    {
        if (mRequestChangeAIs == null || mRequestChangeAIs.Count == 0)
        {
            return null;
        }

        // Hands over the dictionary itself and drops the field, so the caller owns it and new
        // requests start a fresh dictionary.
        Dictionary<int, int> requests = mRequestChangeAIs;
        mRequestChangeAIs = null;
        return requests;
    }
    #endregion

    #region NPC Position

    /// <summary>NPC 포지션 배치를 요청한다</summary>
    public void AddNpcPositionRequest(int npc_id, Vector3 pos)
    {
        if (mRequestNpcPositions == null)
        {
            mRequestNpcPositions = new Dictionary<int, Vector3>();
        }
        // The last position requested for an NPC is the one kept.
        if (mRequestNpcPositions.ContainsKey(npc_id) == true)
        {
            mRequestNpcPositions[npc_id] = pos;
        }
        else
        {
            mRequestNpcPositions.Add(npc_id, pos);
        }
    }

    /// <summary>NPC 포지션 배치 요청을 꺼내온다</summary>
    public Dictionary<int, Vector3> PopNpcPositionRequests()
    {
        if (mRequestNpcPositions == null || mRequestNpcPositions.Count == 0)
        {
            return null;
        }

        // Same hand-over as PopChangeAIRequests; returns null when nothing is pending.
        Dictionary<int, Vector3> requests = mRequestNpcPositions;
        mRequestNpcPositions = null;
        return requests;
    }

    /// <summary>NPC 회전 배치를 요청한다</summary>
    public void AddNpcLookAtRequest(int npc_id, Vector3 rot)
    {
        if (mRequestNpcLookAts == null)
        {
            mRequestNpcLookAts = new Dictionary<int, Vector3>();
        }
        // The last facing requested for an NPC replaces any earlier one.
        if (mRequestNpcLookAts.ContainsKey(npc_id) == true)
        {
            mRequestNpcLookAts[npc_id] = rot;
        }
        else
        {
            mRequestNpcLookAts.Add(npc_id, rot);
        }
    }

    /// <summary>NPC 회전 배치 요청을 꺼내온다</summary>
    public Dictionary<int, Vector3> PopNpcLookAtRequests()
    {
        if (mRequestNpcLookAts == null || mRequestNpcLookAts.Count == 0)
        {
            return null;
        }

        // The caller receives the pending facings, and the field is reset for new requests.
        Dictionary<int, Vector3> requests = mRequestNpcLookAts;
        mRequestNpcLookAts = null;
        return requests;
    }
    #endregion

    #region SkipDate
    /// <summary>스킵할 날짜를 설정</summary>
    public void SetSkipDateRequest(TimeModel time)
    {
        // Holds a new TimeModel built from time, not the caller's reference. Passing null clears
        // the pending request.
        mRequestSkipDate = (time == null) ? null : (new TimeModel(time));
    }

    /// <summary>설정된 스킵할 날짜를 가져온다. 가져오면 날라감</summary>
    public TimeModel PopSkipDateRequest()
    {
        if (mRequestSkipDate == null)
        {
            return null;
        }
        
        // Returns the request once and then clears it, so a second pop returns null.
        TimeModel time = mRequestSkipDate;
        mRequestSkipDate = null;
        return time;
    }
    #endregion

    #region SkipTime

    /// <summary>스킵할 시간을 설정</summary>
    public void SetSkipTimeRequest(TimeModel time)
    {
        // Same as SetSkipDateRequest: a new TimeModel is stored, or null clears the request.
        mRequestSkipTime = (time == null) ? null : (new TimeModel(time));
    }

    /// <summary>설정된 스킵할 시간을 가져온다. 가져오면 날라감</summary>
    public TimeModel PopSkipTimeRequest()
    {
        if (mRequestSkipTime == null)
        {
            return null;
        }

        // Returns the request once and then clears it; RequestSkipTime can read it without
        // clearing.
        TimeModel time = mRequestSkipTime;
        mRequestSkipTime = null;
        return time;
    }
    #endregion

    /// <summary>이벤트 발동조건 판별</summary>
    public bool IsSatisfyCondition(EventMasterModel model)
    {
        // Every condition whose flag or field is set must pass; the first one that fails returns
        // false.
        if (model == null)
        {
            return false;
        }
        // 선행이벤트 명시되었는지 검사
        if ((model.Condition & Define.Event.ConditionEnum.EventFinished) == Define.Event.ConditionEnum.EventFinished)
        {
            // FinishedEventCondition maps an event id to its required finished state. For example,
            // {10: true, 11: false} passes only when event 10 is finished and event 11 is not.
            int[] keys = SystemUtility.KeyToArray(model.FinishedEventCondition);
            if (keys != null)
            {
                // 인터벌 판별이 설정되어있는지 체크
                bool isCheckInterval = model.IntervalDayCount > -1;
                for (int i = 0; i < keys.Length; i++)
                {
                    // An IntervalDayCount of -1 turns the interval check off. When set, it applies
                    // only to required events that are already finished.
                    bool isFinished = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(keys[i]);
                    // 조건불일치
                    if (model.FinishedEventCondition[keys[i]] != isFinished)
                    {
                        return false;
                    }
                    // 완료된 이벤트이면서(isFinished), 인터벌 판별이 설정되어있으며, 인터벌값이 판별미달
                    if (isFinished == true &&
                        isCheckInterval == true &&
                        SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckInterval(keys[i], model.IntervalDayCount) == false)
                    {
                        return false;
                    }
                }
            }
        }
        // 날씨 조건 판별
        Define.Weather.TypeEnum currentWeather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
        // The Weather flag requires the current weather to equal model.Weather exactly.
        if ((model.Condition & Define.Event.ConditionEnum.Weather) == Define.Event.ConditionEnum.Weather &&
            model.Weather != currentWeather)
        {
            return false;
        }
        // 비/눈/폭풍 판별
        if (model.IsDontStartOnRainy == true)
        {
            // Applies whether or not the Weather flag is set: Rainy, Shower and Disaster all block
            // the event.
            if (currentWeather == Define.Weather.TypeEnum.Rainy ||
                currentWeather == Define.Weather.TypeEnum.Shower ||
                currentWeather == Define.Weather.TypeEnum.Disaster)
            {
                return false;
            }
        }
        // NPC 호감도 조건 판별
        if ((model.Condition & Define.Event.ConditionEnum.NpcLikability) == Define.Event.ConditionEnum.NpcLikability)
        {
            UserManager userManager = SingletonMonoBehaviour<UserManager>.Instance;
            int[] conditionNpc = SystemUtility.KeyToArray(model.NpcLikabilityCondition);
            for (int i = 0; i < conditionNpc.Length; i++)
            {
                // Every listed NPC's LikabilityDegreeRate must be at least its mapped value; a
                // single NPC below it fails the check.
                if(userManager.User.GetNpc(conditionNpc[i]).LikabilityDegreeRate < model.NpcLikabilityCondition[conditionNpc[i]])
                {
                    return false;
                }
            }
        }
        // NPC 총 호감도 조건 판별
        if ((model.Condition & Define.Event.ConditionEnum.NpcTotalLikability) == Define.Event.ConditionEnum.NpcTotalLikability)
        {
            UserModel userModel = SingletonMonoBehaviour<UserManager>.Instance.User;
            // Sums the listed NPCs' rates. For example, rates 30 and 40 give a total of 70, which
            // fails a required value of 80.
            int totalRate = 0;
            for (int i = 0; i < model.NpcTotalLikabilityConditionIds.Length; i++)
            {
                totalRate += userModel.GetNpc(model.NpcTotalLikabilityConditionIds[i]).LikabilityDegreeRate;
            }
            if (totalRate < model.NpcTotalLikabilityConditionValue)
            {
                return false;
            }
        }
        // 아이템 보유 여부 판별
        if (model.HaveItemId != -1 &&
            SingletonMonoBehaviour<UserManager>.Instance.User.GetItemCountFromInventory(model.HaveItemId) == 0)
        {
            // A HaveItemId of -1 means no item is required; otherwise an inventory count of zero
            // fails.
            return false;
        }
        // 동물 호감도 판별
        if ((model.Condition & Define.Event.ConditionEnum.PetLikability) == Define.Event.ConditionEnum.PetLikability)
        {
            int[] idList = SystemUtility.KeyToArray(model.PetLikabilityCondition);
            AnimalModel[] animalModels = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(idList);
            // If fewer animals come back than ids were requested, at least one required pet is
            // missing and the check fails.
            if (animalModels == null || idList.Length != animalModels.Length)
            {
                return false;
            }
            for (int i = 0; i < animalModels.Length; i++)
            {
                // Each animal's AffectionDegreeRate is compared with the threshold found under its
                // own AnimalId.
                if (animalModels[i].AffectionDegreeRate < model.PetLikabilityCondition[animalModels[i].AnimalId])
                {
                    return false;
                }
            }
        }

        return true;
    }
    /// <summary>보상 이벤트 트리거 요청 조건 판별</summary>
    private bool IsSatisfyRewardEventCondition(Define.UI.PictureBook.PictureBookTypeEnum item_type, int achievement_count)
    {
        // Compares the number of entries in the matching picture book with achievement_count. For
        // example, 12 fish entries against a count of 10 returns true.
        switch (item_type)
        {
            case Define.UI.PictureBook.PictureBookTypeEnum.Crop:
                return SingletonMonoBehaviour<UserManager>.Instance.User.CropPicturebookModel.PicturebookInfoDic.Count >= achievement_count;
            case Define.UI.PictureBook.PictureBookTypeEnum.Bug:
                return SingletonMonoBehaviour<UserManager>.Instance.User.BugPicturebookModel.PicturebookInfoDic.Count >= achievement_count;
            case Define.UI.PictureBook.PictureBookTypeEnum.Fish:
                return SingletonMonoBehaviour<UserManager>.Instance.User.FishPicturebookModel.PicturebookInfoDic.Count >= achievement_count;
            case Define.UI.PictureBook.PictureBookTypeEnum.Cooking:
                return SingletonMonoBehaviour<UserManager>.Instance.User.CookingPicturebookModel.PicturebookInfoDic.Count >= achievement_count;
        }

        // Types not handled above never trigger a reward.
        return false;
    }
    /// <summary>이벤트 큐잉 불가상태 판별</summary>
    private bool IsDisallowEnqueueEvent(bool is_began_carnival, EventMasterModel event_master)
    {
        // Blocks an event only while a carnival runs and the event's MapId appears in the
        // blocked-map list.
        return is_began_carnival == true &&
               System.Array.IndexOf(Define.Map.BEGAN_CARNIVAL_NOT_ACTIVATE_EVENT_MAP_IDS, event_master.MapId) != -1;
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Only singleton-type events are recorded. The hash set is not serialized, so RebuildHash must run
/// after loading or lookups will miss saved events.
/// </summary>
[Serializable]
public class FinishedEventModel : INullableModel {
	private const int FARM_CREATE_START_EVENT_ID = 81001003;
	
	[UnityEngine.SerializeField]
	private List<EventModel> mEventList             = new System.Collections.Generic.List<EventModel>();
	private HashSet<int> mEventIdHash = new HashSet<int>();
	
	public FinishedEventModel() {
	}
	
	/// <summary>
	/// 登録されているイベントIDのリスト
	/// </summary>
	public int[] EventList {
		// Order follows the hash set, not the order of registration.
		get {
			int[] event_id = new int[mEventIdHash.Count];
			mEventIdHash.CopyTo(event_id);
			return event_id;
		}
	}
	
	public bool IsNull() {
		return false;
	}
	
	public void CleanupNullModel() {
	}

	public void RebuildHash() {
		if (null == mEventIdHash) {
			mEventIdHash = new HashSet<int>();
		} else {
			mEventIdHash.Clear();
		}
		
		for (int i = 0; i < mEventList.Count; ++i) {
			mEventIdHash.Add(mEventList[i].Id);
		}
	}
	
	public void Register(int event_id) {
		Register(new EventModel(event_id));
	}
	
	/// <summary>
	/// 指定したイベントを完了済みリストにセットする
	/// </summary>
	/// <param name="event_model">Event model.</param>
	public void Register(EventModel event_model) {
		// 拾えてない場合はリストに追加しない
		if (null == event_model.Master) {
			return;
		}
		
		// シングルトン以外はリストに追加しない
		if (Define.Event.EventType.SINGLETON != event_model.Master.EventType) {
			return;
		}
		
		// The hash Add doubles as a duplicate check, so a second Register of the same id neither
		// re-stamps the finish time nor adds a list entry.
		if (mEventIdHash.Add(event_model.Id)) {
			event_model.Finish(SingletonMonoBehaviour<UserManager>.Instance.User.Time, SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather());
			mEventList.Add(event_model);
		}
	}
	
	/// <summary>
	/// The event is looked up in the list first, so an id that is only in the hash is left in
	/// place.
	/// </summary>
	public void Unregister(int event_id) {
		EventModel model = GetEvent(event_id);
		
		if (null == model) {
			return;
		}
		
		if (mEventIdHash.Remove(model.Id)) {
			mEventList.Remove(model);
		}
	}

	/// <summary>
	/// 指定したイベントが既読かどうか
	/// </summary>
	/// <returns><c>true</c> if this instance check event finished the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public bool CheckEventFinished(int id) {
		return mEventIdHash.Contains(id);
	}
	
	/// <summary>
	/// 指定したイベントモデルを取得する
	/// </summary>
	/// <returns>The event.</returns>
	/// <param name="id">Identifier.</param>
	public EventModel GetEvent(int id) {
		return mEventList.Find(x => x.Id == id);
	}
	
	/// <summary>
	/// 指定したイベントが起きたインターバルが満たされているかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance check interval the specified id day_count; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public bool CheckInterval(int id, int day_count) {
		// An event never finished counts as not past its interval.
		EventModel event_model = mEventList.Find(x => x.Id == id);
		
		if (null == event_model) {
			return false;
		}
		
		int diff_day_count  = event_model.GetFinishedDurationDayCount(SingletonMonoBehaviour<UserManager>.Instance.User.Time);
		
		return day_count <= diff_day_count;
	}

	/// <summary>
	/// An unknown event counts as replayed, so it never shows up as pending replay.
	/// </summary>
	public bool IsReplayed(int event_id) {
		EventModel event_model = GetEvent(event_id);
		
		if (null == event_model) {
			return true;
		}
		
		return event_model.IsReplayed;
	}
	
	public void SetReplayed(int event_id, bool is_replayed) {
		EventModel event_model = GetEvent(event_id);
		
		if (null == event_model) {
			return;
		}
		
		event_model.IsReplayed = is_replayed;
	}
	
	/// <summary>
	/// リプレイしてないイベントが含まれているかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance check contains not replayed event; otherwise, <c>false</c>.</returns>
	/// <param name="event_models">Events.</param>
	public bool CheckContainsNotReplayedEvent(EventMasterModel[] event_models) {
		for (int i = 0; i < event_models.Length; ++i) {
			int event_id = event_models[i].Id;
			
			if (CheckEventFinished(event_id) && !IsReplayed(event_id)) {
				return true;
			}
		}
	
		return false;
	}
	
	/// <summary>
	/// 農場作成前かどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is before created farm; otherwise, <c>false</c>.</returns>
	public bool IsTutorial() {
		// 農場作成のイベント前かどうか
		return !CheckEventFinished(FARM_CREATE_START_EVENT_ID);	
	}
}

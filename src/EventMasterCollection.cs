/*
 * Gathers the event master tables. Events, reward events and event groups are loaded together in
 * Setup, while spoken text is loaded for one event at a time through SetupText. During Setup,
 * events flagged for recollection are also grouped by GroupId into a sorted map. GetText reads
 * only the text of the event most recently passed to SetupText.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// イベント情報のコレクション
/// </summary>
public class EventMasterCollection : IMasterCollection {
	//========================================
	// フィールド
	//========================================
	/// <summary>イベントデータ</summary>
	private Dictionary<int, EventMasterModel> mEvents = new Dictionary<int , EventMasterModel>();

	/// <summary>キーにIDを持つイベント中セリフのデータ。</summary>
	private Dictionary<int, TextMasterModel> mEventTexts = new Dictionary<int, TextMasterModel>( );

	/// <summary>キーにIDを持つイベント報酬のデータ。</summary>
	private Dictionary<int, RewardEventMasterModel> mRewardEvents = new Dictionary<int, RewardEventMasterModel>();

	/// <summary>回想イベントグループID毎のリスト</summary>
	private SortedDictionary<int, EventMasterModel[]> mRecollectionEvents = new SortedDictionary<int, EventMasterModel[]>( );

	/// <summary>イベントグループ</summary>
	private Dictionary<int, EventGroupMasterModel> mEventGroup = new Dictionary<int , EventGroupMasterModel>();

	//========================================
	// コンストラクタ
	//========================================
	public EventMasterCollection( ) { }

	//========================================
	// パブリックメソッド
	//========================================
	public int[] EventGroupIds {
		get {
			return this.mEventGroup.KeyToArray( );
		}
	}

	public EventGroupMasterModel GetEventGroup( int id ) {
		return this.mEventGroup.GetValue( id );
	}
	

	/// <summary>
	/// IDに対応するイベントデータを返す。
	/// </summary>
	public EventMasterModel GetEvent(int id) {
		return this.mEvents.GetValue(id);
	}

	/// <summary>
	/// 全てのイベントデータを返す
	/// </summary>
	public EventMasterModel[] GetAllEvent() {
		return this.mEvents.ValueToArray();
	}

	/// <summary>
	/// 報酬イベントの全てのデータを返す。
	/// </summary>
	public RewardEventMasterModel[] GetAllRewardEvent() {
		return this.mRewardEvents.ValueToArray();
	}



	//========================================
	// Recollection Events
	//========================================

	/// <summary>
	/// 回想イベントグループIDの一覧。
	/// </summary>
	public int[] GetRecollectionGroupIds( ) {
		// SortedDictionary keeps the recollection group IDs in ascending order.
		return this.mRecollectionEvents.KeyToArray( );
	}

	/// <summary>
	/// 回想イベントの配列を取得。
	/// </summary>
	public EventMasterModel[] GetGroupedRecollectionEvents( int group_id ) {
		return this.mRecollectionEvents.GetValue( group_id );
	}



	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		// Recollection events are collected while the main table loads and grouped only after it
		// is complete.
		List<EventMasterModel> tRecollectionList = new List<EventMasterModel>( );
		this.mEvents.Clear();
		CEventData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/EventData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CEventData.SEventData[] tDatas = CEventData.mEventDataStructDic.ValueToArray( );
		for( int i = 0; i < tDatas.Length; i++ ) {
			EventMasterModel tData = new EventMasterModel( tDatas[ i ] );
			this.mEvents.Add( tData.Id , tData );
			if( tData.IsRecollection ) {
				tRecollectionList.Add( tData );
			}
		}
		// 回想領域に情報を登録。
		this.mRecollectionEvents.Clear( );
		if( tRecollectionList.Count > 0 ) {
			// Sorting brings equal GroupIds together so the loop below can cut the list into runs.
			// List.Sort is not stable, so the order inside a group need not follow load order.
			tRecollectionList.Sort( ( x , y ) => { return x.GroupId.CompareTo( y.GroupId ); } );
			int tGroupId;
			List<EventMasterModel> tDatas2 = new List<EventMasterModel>( );
			while( tRecollectionList.Count > 0 ) {
				// 配列の先頭にあるグループIDと一致するイベントを抜粋。
				tGroupId = tRecollectionList[ 0 ].GroupId;
				// Takes rows off the front while they share the first row's GroupId. Each pass
				// removes at least one row, so the outer loop always ends.
				do {
					tDatas2.Add( tRecollectionList[ 0 ] );
					tRecollectionList.RemoveAt( 0 );
				} while( tRecollectionList.Count > 0 && tGroupId == tRecollectionList[ 0 ].GroupId );
				// Groups with a negative ID are dropped. For example, GroupIds 2, -1, 1, 2 sort to
				// -1, 1, 2, 2, giving entry 1 with one event and entry 2 with two.
				if( tGroupId >= 0 ) {
					this.mRecollectionEvents.Add( tGroupId , tDatas2.ToArray( ) );
				}
				// The scratch list is reused, so its contents are copied with ToArray before it is
				// cleared.
				tDatas2.Clear( );
			}
		}

		this.mRewardEvents.Clear( );
		CRewardEventData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/RewardEventData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CRewardEventData.SRewardEventData[] tDatas3 = CRewardEventData.mRewardEventDataStructDic.ValueToArray();
		for( int i = 0 ; i < tDatas3.Length ; i++ ) {
			RewardEventMasterModel tData = new RewardEventMasterModel( tDatas3[ i ] );
			this.mRewardEvents.Add( tData.Id, tData );
		}
		this.mEventGroup.Clear();
		CEventGroupData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/EventGroupData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CEventGroupData.SEventGroupData[] tDatas4 = CEventGroupData.mEventGroupDataStructDic.ValueToArray( );
		for( int z = 0; z < tDatas4.Length; z++ ) {
			EventGroupMasterModel tData = new EventGroupMasterModel( tDatas4[ z ] );
			this.mEventGroup.Add( tData.Id, tData );
		}
	}

	public bool ShouldSetup() {
		// This returns true when either the event table or the reward table has not finished
		// setting up. The group table is not checked.
		return !CEventData.IsSetupEnd() || !CRewardEventData.IsSetupEnd();
	}

	public void SetupText(int event_id) {
		//テキストのみイベント毎にリソースがあるので
		//テキスト系だけ IsSetupEnd() でチェックしないでクリア
		//ロードは成功したらデータを読み込む
		this.mEventTexts.Clear();
		// The static text table is cleared only after a finished load, so each event starts from
		// an empty table.
		if( CEventText.IsSetupEnd() ) {
			CEventText.Clear();
		}
		// The path is the prefix plus the event ID, so event 12 gives Binary/Text/EventText_12.
		// Rows are copied only when Setup reports success; otherwise mEventTexts stays empty from
		// the Clear above.
		if( CEventText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/Text/EventText_" + event_id, Define.System.Extension.BYTES, Define.System.Language.JAPAN ) ) ) {
			CEventText.SEventText[] tDatas = CEventText.mEventTextStructDic.ValueToArray( );
			for( int i = 0; i < tDatas.Length; i++ ) {
				TextMasterModel tData = new TextMasterModel( tDatas[ i ] );
				this.mEventTexts.Add( tData.Id , tData );
			}
		}
	}

	public string GetText(int id) {
		var tText = this.mEventTexts.GetValue( id );
		// An unknown ID, or an event with no loaded text, yields an empty string rather than null.
		return tText == null ? string.Empty : tText.Text;
	}

}

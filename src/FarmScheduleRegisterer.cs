/*
 * Sets up a farm map's daily scheduler. The constructor registers fixed-time events (weather,
 * grazing, bug checks, animal wandering, shipping, assist events), then the current day's
 * season-dependent events, then end-of-use events for active gadgets, then a carnival check. It
 * then chains handlers onto the scheduler's day-finished callback, which fire in subscription
 * order at 0:00 and include a rebuild of the per-day events. Most game state is read live from the
 * UserManager singleton, so each registration reflects the time and season at the moment it runs.
 * The public methods let other code add gadget-expiry and beehive events later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 畑マップのスケジューラーにイベントを登録するクラス
/// </summary>
public class FarmScheduleRegisterer {
	#region プロパティ

	/// <summary>
	/// Collaborators handed in by the caller; they are captured into the event objects created
	/// below.
	/// </summary>
	private DailyScheduler mScheduler;
	private FarmPlayerController mFarmPlayerController;
	private GroundController mGroundController;
	private ObstacleGroupController mObstacleGroupController;
	private GatheringGroupController mGatheringGroupController;
	private NpcGroupController mNpcGroupController;
	private AnimalGroupController mAnimalGroupController;
	private BugGroupController mBugGroupController;
	private DigGroupController mDigGroupController;
	private WeatherController mWeatherController;
	private FarmTopUIController mFarmTopUIController;
	/// <summary>
	/// Owned per instance and used only to build gadget end-of-use events.
	/// </summary>
	private GadgetEventFactory mGadgetEventFactory = new GadgetEventFactory();

	#endregion
	#region コンストラクタ

	public FarmScheduleRegisterer( DailyScheduler scheduler, FarmPlayerController player,
		GroundController ground, ObstacleGroupController obstacle, GatheringGroupController gathering, NpcGroupController npc,
		AnimalGroupController animal, BugGroupController bug, DigGroupController dig, WeatherController weather) {
		mScheduler = scheduler;
		mFarmPlayerController = player;
		mGroundController = ground;
		mObstacleGroupController = obstacle;
		mGatheringGroupController = gathering;
		mNpcGroupController = npc;
		mAnimalGroupController = animal;
		mBugGroupController = bug;
		mDigGroupController = dig;
		mWeatherController = weather;

		// With no scheduler the constructor stops here, so the UI controller stays null and no
		// events or day-end handlers are registered.
		if ( mScheduler == null ) {
			return;
		}

        // The as-cast yields null if the UI controller is not a FarmTopUIController; the time
        // display hookup and gadget status events are then skipped.
        mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if ( mFarmTopUIController != null ) {
			mScheduler.ChangedTimeCallback += mFarmTopUIController.UpdateCurrentTime;
		}
		
		// These calls must follow the UI lookup because the events they create capture
		// mFarmTopUIController.
		RegisterPermanentEvent();
		RegisterDailyEvent();
		RegisterEndUsingGadgetEvents();
		RegisterCheckEvent();

		// 時間が0:00になるイベント
		mScheduler.FinishedDayCallback += () => {
            // Delegates run in the order they were added, so maps are reset for the season before
            // sprinkler watering, ground updates and the daily re-registration below.
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ResetMaps( SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season );
		};
		mScheduler.FinishedDayCallback += FurnitureAffectGround;
		mScheduler.FinishedDayCallback += mGroundController.UpdateGrounds;
		mScheduler.FinishedDayCallback += mObstacleGroupController.UpdateObstacles;
		mScheduler.FinishedDayCallback += mGatheringGroupController.SetupGatherings;
		mScheduler.FinishedDayCallback += mDigGroupController.DestroyDigEffect;
		mScheduler.FinishedDayCallback += ConstructionProgress;
		mScheduler.FinishedDayCallback += mNpcGroupController.ResetNpcs;
		mScheduler.FinishedDayCallback += mAnimalGroupController.ResetAnimals;
		mScheduler.FinishedDayCallback += mFarmPlayerController.CollisionDetector.Clear;
		mScheduler.FinishedDayCallback += RegisterDailyEvent;
		mScheduler.FinishedDayCallback += SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget;
		mScheduler.FinishedDayCallback += SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveRewardEvent;
		mScheduler.FinishedDayCallback += SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveAchievementEvent;
		mScheduler.FinishedDayCallback += SingletonMonoBehaviour<UserManager>.Instance.User.UpdateBulletinBoardNumber;
	}

	#endregion
	#region 公開メソッド

	/// <summary>
	/// Computes the gadget's expiry as its used time plus TimeLimit hours and schedules an end
	/// event there; gadgets without a time limit are ignored.
	/// </summary>
	public void RegisterEndUsingGadgetEvent( UsingGadgetModel using_gadget, bool is_tool = false ) {
		if ( using_gadget.HasTimeLimit == false ) {
			return;
		}
		
		TimeModel end_time = new TimeModel(using_gadget.UsedTime);
		end_time.AdvanceHours(using_gadget.TimeLimit);
		
		// If the advanced time reads earlier in the day than the start time (for example used at
		// 22:30 with a 4-hour limit giving 2:30), the expiry is moved to the end-of-day time
		// instead.
		if ( TimeUtility.ConvertTimeToElapsedMinutes(end_time.Hour, end_time.Minute) 
		 	< TimeUtility.ConvertTimeToElapsedMinutes(using_gadget.UsedTime.Hour, using_gadget.UsedTime.Minute) ) {
			 // 決められた終了時間前にアイテムを買い替えていた場合は、1日の終わりに時間を変更する
			end_time = new TimeModel( Define.Time.END_DAY_HOUR, Define.Time.END_DAY_MINUTES );
		}

		mScheduler.RegisterEvent( end_time.Hour, end_time.Minute, mGadgetEventFactory.CreateEndUsingGadgetEvent(using_gadget.ItemId));
		// The end event is always registered for timed gadgets; tools and a missing UI stop before
		// the on-screen status is added.
		if ( is_tool || mFarmTopUIController == null ) {
			return;
		}

		IScheduledEvent status_event;
		// AddStatus returns a handler subscribed to every time change and also hands back a status
		// event, which is registered at the same expiry time.
		mScheduler.ChangedTimeCallback += mFarmTopUIController.AddStatus( end_time.Hour, end_time.Minute, using_gadget.ItemId, mScheduler, out status_event );
		mScheduler.RegisterEvent( end_time.Hour, end_time.Minute, status_event );
	}

	/// <summary>
	/// 養蜂場に向かうイベントを登録する
	/// </summary>
	/// <param name="beehive_controller"></param>
	public void RegisterBeehiveEvent( BeehiveController beehive_controller ) {
		if ( beehive_controller == null ) {
			return;
		}
		if ( beehive_controller.IsBeeSet() == false ) {
			return;
		}
		if ( beehive_controller.CanCollectHoney() ) {
			return;
		}

		BeehiveModel model = beehive_controller.BeehiveModel;
		mScheduler.RegisterEvent(
			model.StartBeekeepingTime.Hour,
			model.StartBeekeepingTime.Minute,
			new BeehiveEvent( mFarmPlayerController, mFarmTopUIController, beehive_controller )
		);
	}

	#endregion
	#region 非公開メソッド
	
	/// <summary>
	/// Registers events whose times do not depend on season or day; it runs once, from the
	/// constructor.
	/// </summary>
	private void RegisterPermanentEvent() {
		for ( int i = 0; i < Define.Weather.WEATHER_COUNT; i++ ) {
			// Weather changes start at MORNING and repeat every WEATHER_INTERVAL hours; the third
			// one (i = 2) lands at MORNING + 2 * WEATHER_INTERVAL.
			int hour = Define.Time.MORNING + Define.Weather.WEATHER_INTERVAL * i;
			mScheduler.RegisterEvent( hour, 0, new ChangeWeatherEvent( mWeatherController, mFarmTopUIController) );
		}

		for( int i = 0; i < Define.Time.MAX_HOURS; i++ ) {
			// 動物が草を食べるか判定するイベント
			for( int j = 0; j < Define.Time.MAX_MINUTES; j+=10 ) {
				// Grazing checks run every 10 minutes (0, 10, 20 …) below MAX_MINUTES, in every
				// hour of the day.
				mScheduler.RegisterEvent( i, j, new AnimalGrazingEvent(i, j) );
			}

			// 虫が飛んでるかチェックするイベント
			mScheduler.RegisterEvent( i, 0, new CheckBugEvent( mBugGroupController, i) );
		}

		// 牧場の動物がマップを歩くイベント
		for( int i = Define.Time.MORNING; i < Define.Time.MAX_HOURS; i+=3 ) {
			// Wandering is registered every 3 hours from MORNING. The loop breaks after the first
			// hour at or past LATE_NIGHT, so that hour is included and later ones are not.
			mScheduler.RegisterEvent( i, 0, new AnimalWanderMapEvent( mAnimalGroupController, i ) );
			if ( i >= Define.Time.LATE_NIGHT ) {
				break;
			}
		}

		// 日付変更後に必ず呼び出されるイベント
		mScheduler.RegisterEvent( Define.Time.MORNING - 1, Define.Time.MAX_MINUTES - 1, new EndOfDayEvent( mScheduler) );
		mScheduler.RegisterEvent( Define.Time.MORNING, 0, new KorobokkurBeginAssistEvent( SingletonMonoBehaviour<UserManager>.Instance.User, mNpcGroupController) );
		mScheduler.RegisterEvent( Define.Time.NOON, 0, new KorobokkurEndAssistEvent( SingletonMonoBehaviour<UserManager>.Instance.User, mAnimalGroupController, mGroundController, mGatheringGroupController ) );
		// Shipping is fixed at 18:00 rather than taken from a Define constant.
		mScheduler.RegisterEvent( 18, 0, new ShippingEvent() );
		mScheduler.RegisterEvent( Define.Time.MORNING, 0, new SetupGoodsAnchorsEvent() );
	}

	// 毎日登録するイベント
	private void RegisterDailyEvent() {
		// 時間帯を変更するイベント
		List<int> begin_hour_list = new List<int>();
		List<int> begin_minutes_list = new List<int>();
		begin_hour_list.AddRange( Define.Time.Zone.Sunrise.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.Morning.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.Noon.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.Evening.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.Sunset.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.Night.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_hour_list.AddRange( Define.Time.Zone.LateNight.GetBeginHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Sunrise.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Morning.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Noon.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Evening.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Sunset.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.Night.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		begin_minutes_list.AddRange( Define.Time.Zone.LateNight.GetBeginMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		for ( int i = 0; i < begin_hour_list.Count; i++ ) {
			mScheduler.RegisterEvent( begin_hour_list[i], begin_minutes_list[i], new ChangeTimeZoneEvent( mWeatherController, mFarmTopUIController) );
		}

		List<int> end_hour_list = new List<int>();
		List<int> end_minutes_list = new List<int>();
		end_hour_list.AddRange( Define.Time.Zone.Sunrise.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.Morning.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.Noon.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.Evening.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.Sunset.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.Night.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_hour_list.AddRange( Define.Time.Zone.LateNight.GetEndHours(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Sunrise.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Morning.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Noon.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Evening.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Sunset.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.Night.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		end_minutes_list.AddRange( Define.Time.Zone.LateNight.GetEndMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season) );
		// Registers a second zone change one minute after each zone's end time, so a zone ending
		// at 10:29 is signalled at 10:30.
		for ( int i = 0; i < end_hour_list.Count; i++ ) {	
			TimeModel ended_time_zone = new TimeModel( end_hour_list[i], end_minutes_list[i] );
			// ギリギリでも切り替わらないと困ることがあるため、1分遅らせて呼び出し
			ended_time_zone.AdvanceMinute();
			mScheduler.RegisterEvent( ended_time_zone.Hour, ended_time_zone.Minute, new ChangeTimeZoneEvent( mWeatherController, mFarmTopUIController) );
		}

		// For each hour, the NPC AI and animal patrol events capture that hour's weather and the
		// day of week it will fall on.
		for ( int i = 0; i < Define.Time.MAX_HOURS; i++ ) {
			Define.Weather.TypeEnum current_weather = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.GetWeather(i, false);
			Define.Time.DayOfWeek day_of_week = SingletonMonoBehaviour<UserManager>.Instance.User.Time.DayOfWeek;

			// 0時に起きたイベントか
			if ( i < Define.Time.MORNING 
			  && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour >= Define.Time.MORNING ) {
				// 曜日も変える
				day_of_week++;
				if ( (int)day_of_week >= 7 ) {
					day_of_week = Define.Time.DayOfWeek.Sunday;
				}
			}

			// NpcのAIを変えるイベント
			mScheduler.RegisterEvent(
				i, 0,
				new NpcAIChangeEvent( mNpcGroupController, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, day_of_week, i, current_weather)
			);
			// 動物の徘徊するエリアを変更するイベント
			mScheduler.RegisterEvent(
				i, 0,
				new PatrolAnimalEvent( mAnimalGroupController, i, current_weather )
			);
		}

		// 合併イベント
		if ( SingletonMonoBehaviour<UserManager>.Instance.User.Time.OriginalSeason == Define.Time.Season.Spring
		  && SingletonMonoBehaviour<UserManager>.Instance.User.Time.Day == 1 ) {
			// Registered only on day 1 when OriginalSeason is Spring.
			mScheduler.RegisterEvent( Define.Time.MORNING, 0, new RegisterMergeEvent() );
		}
	}

	/// <summary>
	/// Schedules expiry for every gadget in use at start-up, all treated as non-tools, then calls
	/// RemoveUsingToolGadget on the user.
	/// </summary>
	private void RegisterEndUsingGadgetEvents() {
		UsingGadgetModel[] using_gadgets = SingletonMonoBehaviour<UserManager>.Instance.User.UsingGadgets;
		foreach ( UsingGadgetModel using_gadget in using_gadgets ) {
			RegisterEndUsingGadgetEvent( using_gadget );
		}

		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget();
	}
	
	// 施設の工事が終わっているかのチェック
	// 工事完了としてマークされていなければマークし、
	// 表示制御を一回かける
	private void ConstructionProgress() {
		// Runs at day end. It returns when NPC 114 is absent or not IsWorked. Otherwise it
		// advances farm construction with the current time and records the resulting end event,
		// where -1 means none.
		NpcModel daiku = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc( 114 );
		if ( daiku == null ) {
			return;
		}
		
		if ( !daiku.IsWorked ) {
			return;
		}
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ConstructionProgress( SingletonMonoBehaviour<UserManager>.Instance.User.Time );
		
		// 大工さんの仕事が終わっているならイベントを登録する
		int event_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetConstructionEndEventId();
		if ( event_id == -1 ) {
			return;
		}

		SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.Register( event_id );
	}

	// 毎日のレコードチェック用
	private void RegisterCheckEvent() {
		// The carnival check is scheduled for MORNING and also executed immediately through
		// ExecuteWhenSkipped.
		CheckCarnivalEvent carnival_event = new CheckCarnivalEvent(mScheduler, mNpcGroupController);
		mScheduler.RegisterEvent( Define.Time.MORNING, 0, carnival_event);
		carnival_event.ExecuteWhenSkipped();
	}

	/// <summary>
	/// 家具がマスに与える影響を適応させる
	/// </summary>
	private void FurnitureAffectGround () {
		// Per map, it collects the unique floor ids around every furniture of Master.Type 7 and
		// wets eligible crops on those ids. Maps lacking floor chips or ground areas are skipped.
		for ( int i = 0; i < SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Maps.Length; i++ ) {
			MapModel mapmodel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Maps[i];
			if ( mapmodel == null ) {
				continue;
			}
			
			FloorChipModel[] floorchips = mapmodel.FloorChips;
			if ( floorchips == null ) {
				continue;
			}
			else if ( floorchips.Length == 0 ) {
				continue;
			}
			
			GroundAreaModel[] groundareas = mapmodel.GroundAreas;
			if ( groundareas == null ) {
				continue;
			}
			else if ( groundareas.Length == 0 ) {
				continue;
			}
			
			List<int> new_groundchip_ids = new List<int>();

			// 新規にスプリンクラーの影響範囲を収集していく
			// 以前に影響を受けていたかどうかはここでは考えない
			for ( int j = 0; j < floorchips.Length; j++ ) {
				FloorChipModel floorchip = floorchips[j];
				if ( !floorchip.HasFurniture ) {
					continue;
				}
				
				// 家具の種類が「スプリンクラー」かどうか
				if ( floorchip.Furniture.Master.Type != 7 ) {
					continue;
				}
				
				// スプリンクラーがあるフロアチップを（スプリンクラーの影響を受ける）左上隅に調整する
				Vector3 zero_vec = FurnitureUtility.ToFloorVec(floorchip.Id);
				// Covers a square of side 2 * SPRINKLER_RANGE + 1 centred on the chip; a range of
				// 1 gives 9 ids. Ids already collected from overlapping squares are skipped by the
				// Contains check.
				for ( int add_x = -Define.Floor.SPRINKLER_RANGE; add_x<=Define.Floor.SPRINKLER_RANGE; add_x++ ) {
					for ( int add_z = -Define.Floor.SPRINKLER_RANGE; add_z<=Define.Floor.SPRINKLER_RANGE; add_z++ ) {
						// Offsets near a map edge can produce ids with no ground; the dictionary
						// lookup below filters those out.
						int add_index = FurnitureUtility.ToFloorId( zero_vec + Vector3.right*add_x + Vector3.forward*add_z);
						if ( new_groundchip_ids.Contains(add_index) ) {
							continue;
						}
						
						new_groundchip_ids.Add( add_index );
					}
				}
			}

			if ( new_groundchip_ids.Count == 0 ) {
				continue;
			}

			// HACK: 本来であれば『マップにグラウンドモデルを配置してマップモデルに持たせておいて、
			// それを取得すればいいだけなのに』という余計な手間をかけている。
			// ただ、今のテーブルデータで矛盾が生じているため、無理やり対応している
			// 基本的なプログラムの形は、同じはず
			var ground_dic = CreateFurnitureGroundDic(mapmodel);
			// Null means the ground object isn't loaded or its areas don't line up with the model,
			// so this map gets no watering.
			if ( ground_dic == null ) {
				continue;
			}
			
			// 新規に追加された影響範囲の中で、畑が耕されているなら水まきしていく
			// ここで影響範囲を広げていくのはNG
			// 今持っているスプリンクラーからだけ影響を受けるはずだから
			for ( int j = 0; j < new_groundchip_ids.Count; j++ ) {
				// Only ids that map to a ground model and hold a crop that is neither harvestable
				// nor withered are wetted.
				if ( !ground_dic.ContainsKey(new_groundchip_ids[j]) ) {
					continue;
				}
				
				GroundModel groundmodel = ground_dic[new_groundchip_ids[j]];
				if ( groundmodel == null ) {
					continue;
				}
				// 耕されてなかったらNG
				if ( !groundmodel.HasCrop ) {
					continue;
				}
				// 収穫可能かででもNG
				if ( groundmodel.Crop.CanHarvest ) {
					continue;
				}
				// 枯れてたら水やりしても自然にかわかないからNG
				if ( groundmodel.Crop.IsWithered ) {
					continue;
				}
				
				// 水やり
				groundmodel.Wet();
			}
		}
	}

	/// <summary>
	/// マップにあるグラウンドモデルを、座標をキーにして保持するDictionaryを作成して返す
	/// </summary>
	private Dictionary<int, GroundModel> CreateFurnitureGroundDic (MapModel map_model) {
		// Pairs ground area models with GroundAreaCreator components by index, then maps each
		// child FloorChipObject's id to Grounds[n] of the same index. Null is returned when the
		// areas are empty, the ground object isn't loaded or the two counts differ.
		GroundAreaModel[] ground_area_models = map_model.GroundAreas;
		if ( ground_area_models == null || ground_area_models.Length == 0 ) {
			return null;
		}

		GameObject ground_object = SingletonMonoBehaviour<GroundFactory>.Instance.GetLoadedGround(map_model.Id);
		if ( ground_object == null ) {
			return null;
		}
		
		GroundAreaCreator[] ground_creators = ground_object.GetComponentsInChildren<GroundAreaCreator>();
		if ( ground_creators.Length != ground_area_models.Length ) {
			return null;
		}

		// 整合性のとれた、グラウンドエリアモデルとグラウンドエリア制御クラスが取れているはず
		Dictionary<int, GroundModel> ret_dic = new Dictionary<int, GroundModel>();
		for ( int k = 0; k < ground_creators.Length; k++ ) { // エリア数
			Transform creator_transform = ground_creators[k].transform;
			if ( ground_area_models[k].Grounds == null ) {
				continue;
			}
			// Areas with fewer ground models than child objects are skipped, which keeps
			// Grounds[n] in range.
			if ( ground_area_models[k].Grounds.Length < creator_transform.childCount ) {
				continue;
			}
			for( int n = 0; n < creator_transform.childCount; n++ ) { // 各エリアにあるグラウンドの数
				// Children without a FloorChipObject are skipped but still consume index n, so the
				// pairing stays positional.
				FloorChipObject floor_chip = creator_transform.GetChild(n).gameObject.GetComponent<FloorChipObject>();
				if ( floor_chip ) {
					// Dictionary.Add throws ArgumentException if two chips report the same
					// FloorChipId.
					ret_dic.Add( floor_chip.FloorChipId, ground_area_models[k].Grounds[n] );
				}
			}
		}

		return ret_dic;
	}

	#endregion
}

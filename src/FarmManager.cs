/*
 * Singleton that holds per-map farm state built from scene objects: warp points, feed troughs,
 * hatcheries, door controllers, a DokodemoDoor anchor, and two HookHolder pools, one general and
 * one for animals. The Setup methods take a map's root object and fill these arrays. Query methods
 * then read the arrays together with user data from UserManager and master data from
 * MasterManager. Examples are GetCollideWarpPoint, IsAllowedMapId, GetIsEmptyAnimal and
 * GetCollideDoorObjectController. Warp collision remembers the last point it reported in
 * mBeforeWarpPoint, so a player standing on that point is not reported again until they step off
 * every warp point.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 農場管理
/// </summary>
public class FarmManager : SingletonMonoBehaviour<FarmManager>
{
	//----------public変数----------
	//----------private, protected変数----------

	//ワープポイント群
	WarpPointModel[] mWarpPoints;

	//ワープした先のワープポイント（ここに乗ったらまた戻らないように）
	WarpPointModel mBeforeWarpPoint;

	//--どこでもドア
	int[] mAllowedDestinationMapIds;

	//--唯一持つ汎用的なフック管理
	HookHolder mHookHolder = new HookHolder();

	//--動物用フック管理
	HookHolder mAnimalHookHolder = new HookHolder();

	//餌場
	FeedTroughController[] mFeedTroughControllers;

	//孵化
	HatcheryController[] mHatcheryControllers;

	/// <summary>
	/// Filled by SetupDoorObjectControllers and scanned in array order by
	/// GetCollideDoorObjectController.
	/// </summary>
	AbstractDoorObjectController[] mDoorObjectControllers;
	//--------------------------------------------------------------//
	//----------プロパティ
	//--------------------------------------------------------------//
	public HookHolder HookHolder
	{
		get
		{
			return mHookHolder;
		}
	}
	public HookHolder AnimalHookHolder
	{
		get
		{
			return mAnimalHookHolder;
		}
	}
	public HatcheryController[] HatcheryControllers
	{
		get
		{
			return mHatcheryControllers;
		}
	}
	public Transform DokodemoDoorAnchor
	{
		get
		{
			return mDokodemoDoorAnchor;
		}
	}
	/// <summary>
	/// Stays null when the current map has no matching anchor child or the user cannot use the
	/// DokodemoDoor there.
	/// </summary>
	Transform mDokodemoDoorAnchor;
	//--------------------------------------------------------------//
	//----------public関数
	//--------------------------------------------------------------//
	/// <summary>
	/// フック設置
	/// </summary>
	/// <param name="node"></param>
	public void SetupHookHolder(Transform node, Transform animal_node)
	{
		// Each holder registers its map queues with Dictionary.Add, so calling this twice with
		// nodes that contain the same map_ children throws on the duplicate key.
		mHookHolder.SetupHooks(node);
		mAnimalHookHolder.SetupHooks(animal_node);
	}

	/// <summary>
	/// ワープポイントの設置
	/// </summary>
	/// <param name="root_obj"></param>
	public void SetupWarpPoints(GameObject root_obj)
	{
		//初期化
		mWarpPoints = null;

		//設置ポイントがない
		if (root_obj == null)
		{
			return;
		}

		// Each WarpPointCreator becomes one model, in child order; that order decides which point
		// wins when several overlap.
		WarpPointCreator[] creators = root_obj.GetComponentsInChildren<WarpPointCreator>();
		mWarpPoints = new WarpPointModel[creators.Length];
		for (int i = 0; i < creators.Length; ++i)
		{
			mWarpPoints[i] = creators[i].Create();
		}

		//初期化
		mBeforeWarpPoint = null;
		return;
	}

	/// <summary>
	/// 各マップへの制限ポイントの設置（持たせるだけ）
	/// </summary>
	/// <param name="map_ids"></param>
	public void SetAllowedDestinationMapIds(int[] map_ids)
	{
		// Null means no DokodemoDoor restriction; the array is stored by reference, not copied.
		mAllowedDestinationMapIds = map_ids;
	}
	public void ClearAllowedDestinationMapIds()
	{
		// Clearing also forgets the last warp point, so a point the player is still standing on
		// can be reported again.
		mAllowedDestinationMapIds = null;
		mBeforeWarpPoint = null;
	}

	/// <summary>
	/// 入れるマップかどうか
	/// </summary>
	/// <param name="map_id"></param>
	/// <param name="restriction_map"></param>
	/// <returns></returns>
	public bool IsAllowedMapId(int map_id, out RestrictionMapMasterModel restriction_map)
	{
		// The result comes in three steps. If an allow-list is set and lacks map_id, the method
		// returns false and the out value stays null. If the master has no restriction entries for
		// the map, it returns true. Otherwise the first entry active at the current time that
		// allows entry gives true. Entries not active at that time are skipped. Each active entry
		// that refuses entry overwrites the out value. Example: entries [inactive, refuses B,
		// refuses D] give false with D; [refuses B, allows C] gives true with null.
		restriction_map = null;

		//どこでもドア
		if (mAllowedDestinationMapIds != null)
		{
			if (Array.IndexOf(mAllowedDestinationMapIds, map_id) == -1)
			{
				return false;
			}
		}

		//行けるマップ
		RestrictionMapMasterModel[] restriction_maps = MasterManager.Instance.MapMaster.GetRestrictionMapDatas(map_id);
		if (restriction_maps == null)
		{
			return true;
		}

		TimeModel time = UserManager.Instance.User.Time;
		// When this is true it is handed to IsAllowEnter as its open-all argument for every entry.
		bool is_open_all = UserManager.Instance.User.FinishedEvent.IsTutorial();
		//入れるか
		for (int i = 0; i < restriction_maps.Length; ++i)
		{
			if (!restriction_maps[i].IsSetDateTime(time))
			{
				continue;
			}

			if (restriction_maps[i].IsAllowEnter(time, is_open_all))
			{
				restriction_map = null;
				return true;
			}
			else
			{
				restriction_map = restriction_maps[i];
			}
		}
		// Reached when no active entry allowed entry; restriction_map is null if every entry was
		// inactive.
		return false;
	}

	/// <summary>
	/// 衝突しているワープポイント
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="warp_point"></param>
	/// <returns></returns>	
	public bool GetCollideWarpPoint(int map_id, UnityEngine.Vector3 pos, out WarpPointModel warp_point)
	{
		RestrictionMapMasterModel restriction_map;
		// Same test, with the blocking restriction discarded.
		return GetCollideWarpPoint(map_id, pos, out warp_point, out restriction_map);
	}
	public bool GetCollideWarpPoint(int map_id, UnityEngine.Vector3 pos, out WarpPointModel warp_point, out RestrictionMapMasterModel restriction_map)
	{
		warp_point = null;
		restriction_map = null;

		//ポイントがない
		if (mWarpPoints == null)
		{
			return false;
		}

		bool is_find_before = false;
		// The ray starts half a unit above pos and is cast one unit down, so it only hits
		// colliders within about half a unit above or below pos; Collider.Raycast tests just that
		// one collider.
		pos.y += 0.5f;
		Ray ray = new Ray(pos, Vector3.down);
		RaycastHit hit;
		for (int i = 0; i < mWarpPoints.Length; ++i)
		{
			if (mWarpPoints[i].Collider == null)
			{
				continue;
			}
			if (mWarpPoints[i].Collider.Raycast(ray, out hit, 1f))
			{
				//前と同じポイント
				if (mBeforeWarpPoint != null && mBeforeWarpPoint == mWarpPoints[i])
				{
					is_find_before = true;
				}
				//どんなポイントか
				else
				{
					//行ける場所かどうか
					if (IsAllowedMapId(mWarpPoints[i].DestinationMapId, out restriction_map))
					{
						warp_point = mWarpPoints[i];
					}
					mBeforeWarpPoint = mWarpPoints[i];
					return true;
				}
			}
		}

		// Standing only on the remembered point still returns true, but with warp_point null, so
		// no warp happens.
		if (is_find_before)
		{
			return true;
		}

		//何も衝突してないので初期化
		mBeforeWarpPoint = null;
		// The player is on no point, so the memory is cleared and the remembered point can trigger
		// again next time.
		return false;
	}

	/// <summary>
	/// どこでもドアエリアの設置
	/// </summary>
	/// <param name="map_id"></param>
	/// <param name="root_obj"></param>
	public void SetupDokodemoDoor(int map_id, GameObject root_obj, Action<int> map_move_callback)
	{
		//初期化
		mDokodemoDoorAnchor = null;

		//設置ポイントがない
		if (root_obj == null)
		{
			return;
		}

		// With no DokodemoDoor data, the data is created only if the important item is held;
		// without the item, no door is placed.
		if (UserManager.Instance.User.DokodemoDoor == null ||
			UserManager.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray == null ||
			UserManager.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray.Length == 0)
		{
			//どこでもドアを持っている場合はユーザーに反映
			if (UserManager.Instance.User.ImportantItemSlots.Contains(Define.Item.ID_DOKODEMO_DOOR))
			{
				UserManager.Instance.User.InitDokodemoDoorData();
			}
			else
			{
				return;
			}
		}

		//対応のアイテム持ってるか
		int[] dokodemo_door_map_ids = UserManager.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray;

		MapModel map_model = UserManager.Instance.User.Farm.GetMap(map_id);
		// The door is only placed on maps whose master area id is one of the user's DokodemoDoor
		// areas.
		if (!dokodemo_door_map_ids.Contains(map_model.Master.AreaId))
		{
			return;
		}

		for (int i = 0; i < root_obj.transform.childCount; ++i)
		{
			Transform child_t = root_obj.transform.GetChild(i);

			// Only the first child whose name starts with the prefix is used; the loop returns
			// after it.
			if (child_t.name.StartsWith(Define.Building.DOKODEMO_DOOR_ANCHOR_NAME_PREFIX))
			{
				//アンカー保持
				mDokodemoDoorAnchor = child_t;

				// The anchor stays stored even if building creation fails below.
				GameObject go = BuildingFactory.Instance.CreateBuilding(Define.Building.DOKODEMO_DOOR_BUILD_ID, child_t);
				if (go == null)
				{
					return;
				}

				DokodemoDoorObjectController c = go.GetComponentInChildren<DokodemoDoorObjectController>();

                if (c != null)
				{
					// Submitting on the door calls back with a map id through this callback;
					// without a controller component the door is placed but nothing is wired.
					c.SubmitCallback = map_move_callback;
				}

				return;
			}
		}
	}

	/// <summary>
	/// 気象箱の設置
	/// </summary>
	public void SetupWeatherBox()
    {
        //持ってれば表示
        if (UserManager.Instance.User.ImportantItemSlots.GetItems(Define.Item.ID_WEATHER_BOX).Length > 0)
        {
            // When the item is not held nothing is changed here.
            UserManager.Instance.User.Farm.SetGoodsAnchor(Define.Goods.ID_WEATHER_BOX, true);
        }
    }

    /// <summary>
    /// 餌場の設置
    /// </summary>
    /// <param name="root_obj"></param>
    public void SetupFeedTroughs(GameObject root_obj)
	{
		//取得
		mFeedTroughControllers = root_obj.GetComponentsInChildren<FeedTroughController>();
		UpdateFeedTroughs();
	}
	public void UpdateFeedTroughs()
	{
		if (mFeedTroughControllers != null)
		{
			for (int i = 0; i < mFeedTroughControllers.Length; ++i)
			{
				// Only the first 20 troughs are initialized, with indices 0 to 19; any further
				// troughs are left as they are.
				if (i >= 20) {
					break;
				}
				mFeedTroughControllers[i].Initialize(i);
			}
		}
	}

	/// <summary>
	/// 孵化の設置
	/// </summary>
	/// <param name="root_obj"></param>
	public void SetupHatchery(GameObject root_obj)
	{
		mHatcheryControllers = root_obj.GetComponentsInChildren<HatcheryController>();
		if (mHatcheryControllers != null)
		{
			for (int i = 0; i < mHatcheryControllers.Length; ++i)
			{
				// Each hatchery receives its array index, which is the index later used for the
				// farm's egg slots; 114 is also one of the egg ids in GetIsEmptyAnimal.
				mHatcheryControllers[i].Initialize(i, 114);
				if (mHatcheryControllers[i].IsStayOnEgg)
				{
					// The return value is ignored; the call is made for its effect of resetting or
					// unsetting a non-pregnant egg.
					CheckValidHatchery(mHatcheryControllers[i].Index);
				}
			}
		}
	}

	/// <summary>
	/// 孵化可能状態か
	/// </summary>
	/// <param name="index"></param>
	/// <param name="animal"></param>
	public bool CheckValidHatchery(int index, AnimalModel animal = null)
	{
		// Without an animal, the one waiting on egg slot index is looked up; a -1 id or no user
		// animal with that id gives false with no changes.
		if (animal == null)
		{
			int id = UserManager.Instance.User.Farm.GetStayOnEggAnimalId(index);
			if (id == -1)
			{
				return false;
			}
			animal = Array.Find(UserManager.Instance.User.Animals, x => x.Id == id);
			if (animal == null)
			{
				return false;
			}
		}

		//妊娠状態じゃない場合はオブジェクトを変更
		if (animal.IsPregnant == false)
		{
			//セット状態(UNSET)
			if (UserManager.Instance.User.Farm.GetIsSetHatchEgg(index))
			{
				if (UserManager.Instance.User.Farm.UnSetHatchEgg(index))
				{
					UserManager.Instance.User.Farm.SetHatchEgg(index);
				}
			}
			//UNSET待機卵
			else
            {
				UserManager.Instance.User.Farm.UnSetStayOnEgg(index);
			}
            return false;
		}

		return true;
	}

	/// <summary>
	/// 待機している方がいるかどうか
	/// </summary>
	public bool GetIsEmptyAnimal(int animal_id, bool is_check_hatchery = false)
	{
		int map_id = Define.Animal.GetBarnMapId(animal_id);
		HookModel hook;
		// A free hook is taken and returned at once, so result just means the barn map has a free
		// hook that is not Fix, and the pool ends unchanged.
		bool result = mAnimalHookHolder.TryGetHook(map_id, Define.Hook.Attribute.None, out hook, Define.Hook.Attribute.Fix);
		if (result)
		{
			mAnimalHookHolder.ReturnHook(hook.Id);
		}

		//卵なら設置されてる卵が表示されてるか
		if (is_check_hatchery)
        {
			// For these two ids only, the free hook alone is not enough. Animals of both ids are
			// counted, plus set eggs in slots 0 up to the number of Fix hooks. If that count
			// reaches the number of non-Fix hooks, the method returns false. Example: 3 animals, 1
			// set egg and 4 hooks give 4 >= 4, so false.
			int[] egg_animal_ids = new int[] { 115, 114 };
			int index = Array.IndexOf(egg_animal_ids, animal_id);
			if (index != -1)
			{
				AnimalModel[] animals = UserManager.Instance.User.GetAnimals(egg_animal_ids);
				int far_num = animals.Length;
				int max = AnimalHookHolder.GetMaxHook(map_id, Define.Hook.Attribute.Fix, Define.Hook.Attribute.None);
				for (int i = 0; i < max; ++i)
				{
					if (UserManager.Instance.User.Farm.GetIsSetHatchEgg(i))
					{
						far_num++;
					}
				}
				int total_num = AnimalHookHolder.GetMaxHook(map_id, Define.Hook.Attribute.None, Define.Hook.Attribute.Fix);
				if (far_num >= total_num)
				{
					return false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 捕獲ベッドを使用中かどうか
	/// </summary>
	/// <param name="animal_id"></param>
	/// <returns></returns>
	public bool GetIsEmptyConfinementBed(int animal_id)
	{
		int map_id = Define.Animal.GetBarnMapId(animal_id);
		HookModel hook;
		// Same take-and-return probe as above, but for Fix hooks only.
		bool result = mAnimalHookHolder.TryGetHook(map_id, Define.Hook.Attribute.Fix, out hook);
		if (result)
		{
			mAnimalHookHolder.ReturnHook(hook.Id);
		}

		return result;
	}

	/// <summary>
	/// 虫バグの表示
	/// </summary>
	public void SetupBugPoints(GameObject root_obj, BugGroupController bug_group)
	{
		//削除
		bug_group.DestroyAllBugs();

		BugPointController[] bug_points = root_obj.GetComponentsInChildren<BugPointController>();
		if (bug_points != null)
		{
			//時間
			var time = UserManager.Instance.User.Time;
			// Time and weather are read once and shared by every bug point in this pass.
			var weather = UserManager.Instance.User.GetCurrentWeather();
			for (int i = 0; i < bug_points.Length; ++i)
			{
				bug_points[i].PopBug(bug_group, time, weather);
			}
		}
	}

	public void SetupDoorObjectControllers(GameObject root_obj)
	{
		if (root_obj == null)
		{
			return;
		}

		// A null root leaves the previous array in place.
		mDoorObjectControllers = root_obj.GetComponentsInChildren<AbstractDoorObjectController>();
	}

	public AbstractDoorObjectController GetCollideDoorObjectController(Vector3 pos, float range)
	{
		if (mDoorObjectControllers == null)
		{
			return null;
		}

		for (int i = 0; i < mDoorObjectControllers.Length; i++)
		{
			// range is compared with the squared distance, so pass the square of the reach: for a
			// reach of 3 units pass 9. The first controller in array order within reach is
			// returned.
			if ((pos - mDoorObjectControllers[i].transform.position).sqrMagnitude < range)
			{
				return mDoorObjectControllers[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 近くのマップIDを取得
	/// </summary>
	/// <returns></returns>
	public int[] GetNearbyMapIds()
	{
		if (mWarpPoints == null)
		{
			return null;
		}

		// One entry per warp point, in warp point order; two points to the same map give a
		// repeated id.
		int[] map_ids = new int[mWarpPoints.Length];
		for (int i = 0; i < mWarpPoints.Length; i++)
		{
			map_ids[i] = mWarpPoints[i].DestinationMapId;
		}

		return map_ids;
	}

	FarmCameraObserver mFarmCameraObserver;
	public FarmCameraObserver FarmCameraObserver{
		get{
			return mFarmCameraObserver;
		}
	}
	/// <summary>
	/// Until this is called the FarmCameraObserver property returns null.
	/// </summary>
	public void SetFarmCameraObserver(FarmCameraObserver observer){
		mFarmCameraObserver = observer;
	}

    AchievementChecker mAchievementChecker = new AchievementChecker();
	public AchievementChecker AchievementChecker{
		get{
			return this.mAchievementChecker;
		}
	}
}

/*
 * Persistent farm-side save data: the map list, livestock feed stock and troughs, egg hatching
 * slots, fishing and bug-catching progress, buildings, cooking tools and recipes, shop stock,
 * scene anchors, carnival state and event switch objects. Most methods keep small invariants on
 * their own fields, with -1 commonly used as the "empty" marker for ids and egg slots. Several
 * flows span methods: ConstructionProgress sets an end-event id that GetConstructionEndEventId
 * reads and ClearConstructionEndEventId resets; SetHoldCarnival, AddThankGivingPresentNpc and
 * IsBeginCarnivalEvent share the thanksgiving lists and readiness flag. CleanupNullModel replaces
 * child null-models with real nulls, and master data is read through the MasterManager and
 * UserManager singletons.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FarmModel : INullableModel
{
	/// <summary>
	/// Sentinel meaning "no camera size recorded"; ResetCameraOrthographicSize writes it back and
	/// CheckNewSaveCameraOrthograpchicSize compares against it.
	/// </summary>
	[System.NonSerialized] private const float DEFAULT_CAMERA_ORTHOGRAPHIC_SIZE = -1.0f;

	//===========================================
	// シリアライズ変数.
	//===========================================
	[SerializeField] private string				mName				= default(string);
		/// <summary>
		/// Holds the formatted name built by SetName, not the raw string passed in.
		/// </summary>
		public string Name								{ get{ return mName; } }

	[SerializeField] private MapModel[]			mMaps				= default(MapModel[]);		// マップ情報のリスト.
		/// <summary>
		/// Filled by CreateMaps in the order of the master's map ids; CleanupNullModel may later
		/// leave null entries, which ResetMaps skips.
		/// </summary>
		public MapModel[] Maps							{ get{ return mMaps; } }

	/// <summary>
	/// Lazily built lookup from map id to map, created on the first GetMap call and reused
	/// afterwards; it has no SerializeField, so Unity serialization leaves it out and it is rebuilt
	/// after loading.
	/// </summary>
	private Dictionary<int, MapModel>			mMapTable;

	/// <summary>
	/// Starts at floor 1 on a new farm.
	/// </summary>
	[SerializeField] private int				mArrivalMineFloor	= 1;						// 坑道の到達階層.
		public int ArrivalMineFloor						{ get{ return mArrivalMineFloor; } }

	[SerializeField] private WeatherModel		mWeather			= new WeatherModel();		// 天気情報.
		public WeatherModel Weather						{ get{ return mWeather; } }

	/// <summary>
	/// Counts ResetMaps calls since weeds last grew; ResetMaps wraps it to 0 on reaching
	/// Define.Ground.GROW_WEED_CYCLE.
	/// </summary>
	[SerializeField] private int				mGrowWeedCount		= 0;						// 雑草成長用.

	/// <summary>
	/// Stored feed per trough id; PutInFeed and TakeOutFeed change it, while the per-trough cap
	/// lives only in CanPutInFeed.
	/// </summary>
	[SerializeField] private int[]				mFeedCount			= new int[2];				// エサの個数 0:小屋 1:牧場.
	/// <summary>
	/// One trough per feed_trough_id, built with ids 0 and 1 so they line up with mFeedCount
	/// indices.
	/// </summary>
	[SerializeField] private FeedTroughModel[]	mFeedTroughs		= new FeedTroughModel[]{ new FeedTroughModel( 0 ), new FeedTroughModel( 1 ) };	// エサ用.

	/// <summary>
	/// Per slot, -1 means no egg; otherwise the number of days the egg has been warmed, raised by
	/// ProgressHatchEggs.
	/// </summary>
	[SerializeField] private int[]				mHatchEggDayCounts	= new int[2];				// 孵化中のタマゴ.
	/// <summary>
	/// Per slot, -1 means nothing sits on the egg; otherwise the id of the animal warming it, which
	/// ProgressHatchEggs requires before counting a day.
	/// </summary>
	[SerializeField] private int[]				mStayOnEggs			= new int[2];				// タマゴを温めている中の動物.

	/// <summary>
	/// Current first wait before a catch can appear; doubled by UpdateLatestFishingTime up to a cap
	/// and reset to 6 by GetFishingWaitTime after a long enough gap.
	/// </summary>
	[SerializeField] private float						mFishingWaitTime	= 6.0f;	// どんどん水面に浮かんでくる用
	[SerializeField] private TimeModel					mLatestFishingTime	= default(TimeModel);	// 前回何かしらのアクションを起こした時間
	/// <summary>
	/// Only baits above level 1 are kept here; UpdateFishingPointGroundBait drops one when it falls
	/// back to level 1.
	/// </summary>
	[SerializeField] private List<GroundBaitModel>		mGroundBaits		= new List<GroundBaitModel>();	// 無くなってしまった釣り場で使ったエサ
	[SerializeField] private List<FishingDataModel>		mFishingDatas		= new List<FishingDataModel>();	// 現在の釣りの状態

	[SerializeField] private List<BugDataModel>			mBugDatas			= new List<BugDataModel>();		// 釣れた虫の数
	[SerializeField] private List<BugPointModel>		mBugPoints			= new List<BugPointModel>();	// 釣れた虫の場所とそこから消えてしまった時間

	/// <summary>
	/// Looked up by ParentId; at most one entry per parent id is added through AddBuildingModel and
	/// ConstructionStart.
	/// </summary>
	[SerializeField] private List<BuildingModel>		mBuildings			= new List<BuildingModel>();	// 建築物.

	[SerializeField] private List<CookingToolModel>		mCookingTools		= new List<CookingToolModel>();	// 調理器具.
		/// <summary>
		/// ToArray returns a new array each call, so callers cannot add or remove tools through it.
		/// </summary>
		public CookingToolModel[] CookingTools			{ get{ return mCookingTools.ToArray(); } }

	[SerializeField] private List<int>					mCookingRecipeIds	= new List<int>();	// 調理レシピ.
		public int[] CookingRecipeIds					{ get{ return mCookingRecipeIds.ToArray(); } }

	/// <summary>
	/// Id of the event to play when a building finishes, or -1 when there is none pending.
	/// </summary>
	[SerializeField] private int						mConstructionEndEventId	= -1;
	[SerializeField] private RestaurantShopDataModel	mRestaurantShopData	= new RestaurantShopDataModel();
	[SerializeField] private HospitalShopDataModel		mHospitalShopData	= new HospitalShopDataModel();
	[SerializeField] private List<BuildAnchorModel>		mBuildAnchors		= new List<BuildAnchorModel>();
	[SerializeField] private List<GoodsAnchorModel>		mGoodsAnchors		= new List<GoodsAnchorModel>();

	/// <summary>
	/// Has no SerializeField, so after loading it is null until SetHoldCarnival runs again, and
	/// IsHeldCarnival reads false until then.
	/// </summary>
	private CarnivalMasterModel mHoldCarnivalData		= default(CarnivalMasterModel);
		public CarnivalMasterModel HoldCarnivalData		{ get{ return mHoldCarnivalData; } }
	/// <summary>
	/// Stored as an int so it serializes; CarnivalState casts it back to the enum.
	/// </summary>
	[SerializeField] private int mCarnivalState;
		/// <summary>
		/// Requires both a held carnival and the Held state; either alone gives false.
		/// </summary>
		public bool IsHeldCarnival						{ get{ return ( mHoldCarnivalData != null ) && ( mCarnivalState == (int) Define.Carnival.StateEnum.Held ); } }
		public Define.Carnival.StateEnum CarnivalState	{ get{ return (Define.Carnival.StateEnum) mCarnivalState; } }

	/// <summary>
	/// Paired by index with mThanksGivingPressentTimes, though the times list can be shorter when
	/// no UserManager existed at the time of the gift.
	/// </summary>
	[SerializeField] private List<int>					mThanksGivingPresentNpcIds		= new List<int>();	// 感謝祭でプレゼントを上げたNPCIDs.
		public int[] ThanksGivingPresentNpcIds			{ get{ return mThanksGivingPresentNpcIds.ToArray(); } }
	[SerializeField] private List<TimeModel>			mThanksGivingPressentTimes		= new List<TimeModel>();	// 感謝祭でプレゼントを上げた時間.
	/// <summary>
	/// Computed by SetHoldCarnival from the gift lists; IsBeginCarnivalEvent uses it to allow the
	/// opening event even when the state is not Held.
	/// </summary>
	private bool mIsReadyThanksgivingPresent = false;
		public bool IsReadyThanksgivingPresent			{ get{ return mIsReadyThanksgivingPresent; } }

	/// <summary>
	/// Exhibit fields start at -1 or null and are reset to those values when SetHoldCarnival
	/// receives null.
	/// </summary>
	private int mCarnivalExhibitId					= -1;
	private int mCarnivalExhibitValue				= -1;
		public int CarnivalExhibitId				{ get{ return mCarnivalExhibitId; } }
		public int CarnivalExhibitValue				{ get{ return mCarnivalExhibitValue; } }
	private string mCarnivalExhibitName				= null;
		public string CarnivalExhibitName			{ get{ return mCarnivalExhibitName; } }
	private AnimalModel mCarnivalExhibitAnimal		= null;
		public AnimalModel CarnivalExhibitAnimal	{ get{ return mCarnivalExhibitAnimal; } }

	/// <summary>
	/// Capacity 2 is only an initial size; the limit of two ingredients is enforced in
	/// AddHarvestFestivalIngredientsItem.
	/// </summary>
	[SerializeField] private List<ItemModel> mHarvestFestivalIngredientsItems	= new List<ItemModel>( 2 );
		public ItemModel[] HarvestFestivalIngredientsItems						{ get{ return mHarvestFestivalIngredientsItems.ToArray(); } }
		public int HarvestFestivalIngredientsCount								{ get{ return mHarvestFestivalIngredientsItems.Count; } }

	//====================================================
	// NonSerializeTest→ここから.
	//====================================================
	private int mSavedSwitchObjectsMapId						= -1;
	/// <summary>
	/// The activate and deactivate lists are kept exclusive by AddActivateSwitchObject and
	/// AddDeactivateSwitchObject, each removing the name from the other list.
	/// </summary>
	[SerializeField] private List<string> mActivateSwitchObjectNameList		= new List<string>();
	[SerializeField] private List<string> mDeactivateSwitchObjectNameList	= new List<string>();

	/// <summary>
	/// Neither the camera size nor its save flag has SerializeField, so both start from their
	/// defaults on each load.
	/// </summary>
	private float mCameraOrthoGraphicSize						= DEFAULT_CAMERA_ORTHOGRAPHIC_SIZE;
	private bool mIsSaveCameraOrthographicSize;
	[SerializeField] private List<FurnitureNavMeshModel> mFurnitureNavMeshObstacleList	= new List<FurnitureNavMeshModel>();
		public List<FurnitureNavMeshModel> FurnitureNavMeshObstacleList	{ get { return mFurnitureNavMeshObstacleList; } }
	//====================================================
	// NonSerializeTest→ここまで.
	//====================================================

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public FarmModel()
	{
		// 各種データのクリア.
		for( int i = 0; i < 2; i++ )
		{
			// Serialized int arrays start at 0, which would read as "egg present"; -1 marks both
			// slot kinds empty on a new farm.
			this.mHatchEggDayCounts[i] = -1;
			this.mStayOnEggs[i] = -1;
		}

		// Replaces the field initializer's empty list, seeding one level-0 building for each
		// parent id from 120 to 129.
		this.mBuildings = new List<BuildingModel>()
		{
			new BuildingModel( 120, 0 ),
			new BuildingModel( 121, 0 ),
			new BuildingModel( 122, 0 ),
			new BuildingModel( 123, 0 ),
			new BuildingModel( 124, 0 ),
			new BuildingModel( 125, 0 ),
			new BuildingModel( 126, 0 ),
			new BuildingModel( 127, 0 ),
			new BuildingModel( 128, 0 ),
			new BuildingModel( 129, 0 )
		};
	}

	/// <summary>
	/// 名前をセットする.
	/// </summary>
	/// <param name="name">名前.</param>
	public void SetName( string name )
	{
		// The master text supplies the format string and the given name is its only argument, so
		// the stored name is the decorated text.
		this.mName = string.Format( 
									SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0045 )
									, name
								  ); 
	}

	/// <summary>
	/// マップを作成する.
	/// </summary>
	public void CreateMaps()
	{
		// Rebuilds the array from the master's id list, so any earlier maps in mMaps are
		// discarded.
		var map_ids = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.MapIds;
		this.mMaps = new MapModel[ map_ids.Length ];
		for( int i = 0; i < map_ids.Length; i++ )
		{
			this.mMaps[i] = new MapModel( map_ids[i] );
		}
	}

	/// <summary>
	/// マップの取得.
	/// </summary>.
	/// <param name="map_id">Map identifier.</param>
	public MapModel GetMap( int map_id )
	{
		// Built on first use so the table reflects maps that were loaded or created before this
		// call.
		if( this.mMapTable == null )
		{
			this.mMapTable = CreateMapTable();
		}
		// Null is the fallback when the id has no map, so callers must check the result.
		return SystemUtility.GetValue( this.mMapTable, map_id, null );
	}

	/// <summary>
	/// マップのリセット
	/// </summary>
	/// <param name="season">Season.</param>
	public void ResetMaps( Define.Time.SeasonEnum season )
	{
		// The counter rises on every reset; with a cycle of 3, the first two calls leave
		// is_grow_weed false and the third sets it true and wraps the counter to 0.
		this.mGrowWeedCount++;

		// 雑草が生える時.
		bool is_grow_weed = false;
		if( this.mGrowWeedCount >= Define.Ground.GROW_WEED_CYCLE )
		{
			is_grow_weed = true;
			this.mGrowWeedCount = 0;
		}

		for( int i = 0; i < this.mMaps.Length; i++ )
		{
			// 鉱山系.
			if( this.mMaps[i] == null )
			{
				continue;
			}
			// Mines are reset instead of dried, so weather and weeds never touch them.
			if( this.mMaps[i].IsMine )
			{
				this.mMaps[i].ResetMine();
			}
			else if( this.mMaps[i].Id == Define.Map.ID_WEST_TOWN )
			{
				// This map dries with rain, disaster and weed growth all forced off, whatever the
				// weather says.
				this.mMaps[i].DryGrounds( season, false, false, false );
			}
			else 
			{
				this.mMaps[i].DryGrounds( season, this.Weather.IsRainedYesterday, this.Weather.IsOccurredDisaster, is_grow_weed );
			}

			// Obstacles, gatherings and dig state are refreshed on every non-null map, mines
			// included.
			this.mMaps[i].RespawnObstacles();
			this.mMaps[i].RespawnGatherings( season );
			this.mMaps[i].ResetDig();
		}

		// 穴が開いていて、ロープが垂れてる状態か.
		// 全部のマップを初期化した後でないとダメ.
		for( int i = 0; i < this.mMaps.Length; i++ )
		{
			// 鉱山系.
			if( this.mMaps[i] == null )
			{
				continue;
			}
			// The second pass links each mine floor to the floor above, so it reads HoleIndex only
			// after every map finished the first pass.
			if( !this.mMaps[i].IsMine )
			{
				continue;
			}

			// JSONにね以下の値が多分ある.
			if( this.mMaps[i].Master.UpperMapId == -1 )
			{
				continue;
			}

			// 上の階のマップデータを探す.
			var upper_floor_model = this.GetMap( this.mMaps[i].Master.UpperMapId );
			if( upper_floor_model == null )
			{
				continue;
			}
			if( !upper_floor_model.IsMine )
			{
				continue;
			}

			// The rope on this floor follows the hole position of the mine floor directly above.
			this.mMaps[i].HangDownRope( upper_floor_model.HoleIndex );
		}
	}

	/// <summary>
	/// エサをまく.
	/// </summary>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="index">Index.</param>
	public void SlopFeed( int feed_trough_id, int index )
	{
		// 配列外の値は何もしない.
		if( ( index < 0 ) || ( index >= 20 ) )
		{
			return;
		}

		// 配列外の値は何もしない.
		if( feed_trough_id >= this.mFeedTroughs.Length )
		{
			return;
		}

		this.mFeedTroughs[ feed_trough_id ].SlopFeed( index );

		return;
	}

	/// <summary>
	/// エサを消費する.
	/// </summary>
	/// <param name="animal_id">Feed trough identifier.</param>
	public bool ConsumeFeed( int animal_id )
	{
		// The trough is chosen from the animal id, so callers pass an animal, not a trough.
		int feed_trough_id = Define.Animal.GetFeedTroughId( animal_id );

		// 配列外の値は何もしない.
		if( feed_trough_id >= this.mFeedTroughs.Length )
		{
			return false;
		}

		// The trough decides whether feed was available; false also covers an unknown trough id.
		return this.mFeedTroughs[ feed_trough_id ].ConsumeFeed();
	}

	/// <summary>
	/// エサが満たされているかの取得
	/// </summary>
	/// <returns><c>true</c>, if feed trough filled was gotten, <c>false</c> otherwise.</returns>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="index">Index.</param>
	public bool GetIsFeedTroughFilled( int feed_trough_id, int index )
	{
		// 配列外の値はfalse.
		if( feed_trough_id >= this.mFeedTroughs.Length )
		{
			return false;
		}

		return this.mFeedTroughs[ feed_trough_id ].GetIsFeedTroughFilled( index );
	}

	/// <summary>
	/// エサ箱の中が満たされるまでフードストックから取り出し.
	/// </summary>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="max_count">Count.</param>
	public void FillFeedTroughs( int feed_trough_id, int max_count )
	{
		// 配列外の値はなにもしない.
		if( feed_trough_id >= this.mFeedTroughs.Length )
		{
			return;
		}

		// フードストックに入っているの以上は取り出せないので上限を超えない様にする.
		var feed_stock_count = this.GetFeedStockCount( feed_trough_id );
		// Clamps the request to the stock: with 3 in stock and max_count 5, three are taken and
		// three are placed in the trough.
		if( max_count > feed_stock_count )
		{
			max_count = feed_stock_count;
		}

		// エサの取り出しに成功したら、エサ箱が満たされる.
		if( this.TakeOutFeed( feed_trough_id, max_count ) == true )
		{
			this.mFeedTroughs[ feed_trough_id ].FillFeedTroughs( max_count );
		}

		return;
	}

	/// <summary>
	/// エサをフードストックに入れれるか.
	/// </summary>
	/// <returns><c>true</c> if this instance can put in feed the specified feed_trough_id; otherwise, <c>false</c>.</returns>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="num">Number.</param>
	public bool CanPutInFeed( int feed_trough_id, int num )
	{
		// 入りきるかどうか.
		var max_count = Define.Animal.GetMaxFeedStorageStock( feed_trough_id );
		// With 8 stored, a request of 3 and a cap of 10, 11 exceeds 10 and the answer is false;
		// the cap is checked only here, not in PutInFeed.
		return ( this.mFeedCount[ feed_trough_id ] + num ) <= max_count;
	}

	/// <summary>
	/// エサをフードストックに入れる.
	/// </summary>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="num">Number.</param>
	public bool PutInFeed( int feed_trough_id, int num )
	{
		// 配列外の値はなにもしない.
		if( feed_trough_id >= this.mFeedCount.Length )
		{
			return false;
		}

		// Adds without a cap check, so callers use CanPutInFeed first to stay within storage.
		this.mFeedCount[ feed_trough_id ] += num;

		return true;
	}

	/// <summary>
	/// エサを取り出す.
	/// </summary>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	/// <param name="num">Number.</param>
	public bool TakeOutFeed( int feed_trough_id, int num )
	{
		// 配列外の値は持ちようが無い.
		if( feed_trough_id >= this.mFeedCount.Length )
		{
			return false;
		}

		// この数は持っていない.
		if( this.mFeedCount[ feed_trough_id ] < num )
		{
			return false;
		}

		// 取り出す
		this.mFeedCount[ feed_trough_id ] -= num;

		return true;
	}

	/// <summary>
	/// エサのストック数の取得.
	/// </summary>
	/// <returns>The feed stock count.</returns>
	/// <param name="feed_trough_id">Feed trough identifier.</param>
	public int GetFeedStockCount( int feed_trough_id )
	{
		// 配列外の値は持ちようが無い.
		if( feed_trough_id >= this.mFeedCount.Length )
		{
			return 0;
		}

		// An id past the array returns 0, the same value as an empty stock.
		return this.mFeedCount[ feed_trough_id ];
	}

	/// <summary>
	/// タマゴをセットしているか.
	/// </summary>
	/// <returns><c>true</c> if this instance get is set hatch egg the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public bool GetIsSetHatchEgg( int index )
	{
		if( ( index < 0 ) || ( index >= this.mHatchEggDayCounts.Length ) )
		{
			return false;
		}

		// Any value from 0 up means an egg is set, including one just placed.
		return ( this.mHatchEggDayCounts[ index ] > -1 );
	}

	/// <summary>
	/// タマゴをあぶってるか.
	/// </summary>
	/// <returns><c>true</c> if this instance get is stay on egg the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public bool GetIsStayOnEgg( int index )
	{
		if( ( index < 0 ) || ( index >= this.mStayOnEggs.Length ) )
		{
			return false;
		}

		// An animal id of 0 or more means the slot is occupied.
		return ( this.mStayOnEggs[ index ] > -1 );
	}

	/// <summary>
	/// タマゴをあぶってる動物を取得.
	/// </summary>
	/// <returns>The stay on egg animal identifier.</returns>
	/// <param name="index">Index.</param>
	public int GetStayOnEggAnimalId( int index )
	{
		if( ( index < 0 ) || ( index >= this.mStayOnEggs.Length ) )
		{
			return -1;
		}

		// Returns -1 both for an out-of-range index and for an empty slot.
		return this.mStayOnEggs[ index ];
	}

	/// <summary>
	/// 孵化可能なタマゴの配列番号リストの取得.
	/// </summary>
	/// <returns>The able to hatch eggs.</returns>
	public int[] GetAbleToHatchEggs()
	{
		List<int> indices = new List<int>();

		// ニワトリの妊娠期間.
		int day = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal( 114 ).PregnancyDays;

		for( int i = 0; i < this.mHatchEggDayCounts.Length; i++ )
		{
			// 経過日数が達していて、タマゴが温められているか.
			if( ( this.mHatchEggDayCounts[ i ] > -1 ) &&
				( this.mHatchEggDayCounts[ i ] >= day ) )
			{
				// With PregnancyDays 3, a slot at 3 or more days is listed and a slot at 2 is not.
				indices.Add( i );
			}
		}

		return indices.ToArray();
	}

	/// <summary>
	/// 卵のセット.
	/// </summary>
	/// <param name="index">Index.</param>
	public bool SetHatchEgg( int index )
	{
		// 配列外か.
		if( ( index < 0 ) || ( index >= this.mHatchEggDayCounts.Length ) )
		{
			return false;
		}

		// すでに卵があるかどうか.
		if( this.mHatchEggDayCounts[ index ] != -1 )
		{
			return false;
		}

		// 経過日数のリセット.
		this.mHatchEggDayCounts[ index ] = 0;
		return true;
	}

	/// <summary>
	/// 卵のアンセット.
	/// </summary>
	/// <param name="index">Index.</param>
	public bool UnSetHatchEgg( int index )
	{
		// 配列外か.
		if( ( index < 0 ) || ( index >= this.mHatchEggDayCounts.Length ) )
		{
			return false;
		}

		// 卵がなかったら。
		if( this.mHatchEggDayCounts[ index ] == -1 )
		{
			return false;
		}

		// タマゴを保管しなおすので、経過日数をリセット.
		this.mHatchEggDayCounts[ index ] = -1;

		// ついでに動物を外から出す.
		this.UnSetStayOnEgg( index );

		return true;
	}

	/// <summary>
	/// 卵をあぶる.
	/// </summary>
	/// <param name="index">Index.</param>
	public bool SetStayOnEgg( int index, int id )
	{
		// 配列外か.
		if( ( index < 0 ) || ( index >= this.mStayOnEggs.Length ) )
		{
			return false;
		}
		// Overwrites any animal already there; the id is stored without checking that the slot has
		// an egg.
		this.mStayOnEggs[ index ] = id;

		return true;
	}

	/// <summary>
	/// 卵をあぶるのをやめる.
	/// </summary>
	/// <param name="index">Index.</param>
	public bool UnSetStayOnEgg( int index )
	{
		// 配列外か.
		if( ( index < 0 ) || ( index >= this.mStayOnEggs.Length ) )
		{
			return false;
		}
		this.mStayOnEggs[ index ] = -1;

		return true;	
	}

	/// <summary>
	/// 指定したidの動物を外に出す.
	/// </summary>
	/// <param name="index">Index.</param>
	public bool UnSetStayOnEggFromId( int id )
	{
		// Only the first slot holding this id is cleared, and the result tells whether one was
		// found.
		for( int i = 0; i < this.mStayOnEggs.Length; i++ )
		{
			// idが指定したものと一致か.
			if( this.mStayOnEggs[ i ] == id )
			{
				this.mStayOnEggs[ i ] = -1;
				return true;
			}
		}
	
		return false;
	}

	/// <summary>
	/// 卵の孵化を進める.
	/// </summary>
	public void ProgressHatchEggs()
	{
		for( int i = 0; i < this.mHatchEggDayCounts.Length; i++ )
		{
			// A day counts only when both an egg and a warming animal are present; with
			// PregnancyDays 3, an egg set to 0 becomes hatchable after three such days.
			if( this.mHatchEggDayCounts[i] > -1 && this.mStayOnEggs[i] > -1)
			{
				this.mHatchEggDayCounts[i]++;
			}
		}

	}

	/// <summary>
	/// その時の釣りの待ち時間を取得
	/// 5分以上釣りをしていなかったらデフォルトの時間に戻す
	/// </summary>
	/// <returns>The fishing wait time.</returns>
	/// <param name="now_time">Now time.</param>
	public float GetFishingWaitTime( TimeModel now_time )
	{
		// 5分を超過していたらデフォルトの時間に
		if( ( this.mLatestFishingTime != null ) &&
			( this.mLatestFishingTime.GetDiffDateTimeMinutes( now_time ) >= Define.Fishing.RESET_FIRST_WAIT_TIME_DURATION ) )
		{
			// Goes back to the starting wait of 6 seconds, the same value as the field
			// initializer.
			this.mFishingWaitTime	= 6.0f;
		}

		return this.mFishingWaitTime;
	}

	/// <summary>
	/// 最後に釣りをした時間アップデート
	/// 待ち時間を延ばす
	/// </summary>
	/// <param name="now_time">Now time.</param>
	public void UpdateLatestFishingTime( TimeModel now_time )
	{
		// Records the time of this action so the next GetFishingWaitTime can measure the gap from
		// it.
		this.mLatestFishingTime	= new TimeModel( now_time );

		// 次の待ち時間プラス
		this.mFishingWaitTime	= Mathf.Min( this.mFishingWaitTime * 2, Define.Fishing.MAX_FIRST_WAIT_TIME_SECOND );
	}

	/// <summary>
	/// 釣り場のえさ1を数を減らして見えるようなる
	/// </summary>
	/// <param name="id">GroundBait id.</param>
	public GroundBaitModel GetFishingPointGroundBait( int id )
	{
		// First bait with the id, or null when none is stored.
		return this.mGroundBaits.Find( x => x.Id == id );
	}
	
	/// <summary>
	/// 釣り場のえさ1を数を更新する
	/// </summary>
	public void UpdateFishingPointGroundBait( GroundBaitModel ground_bait )
	{
		// Keeps the list limited to baits above level 1: a stored bait that falls to level 1 is
		// removed, and an unstored one is added only above level 1.
		if( this.mGroundBaits.Contains( ground_bait ) )
		{
			if( ground_bait.Level == 1 )
			{
				this.mGroundBaits.Remove( ground_bait );
			}
		}
		else
		{
			if( ground_bait.Level > 1 )
			{
				this.mGroundBaits.Add( ground_bait );
			}
		}
	}

	/// <summary>
	/// 最後に釣れた状態を取得
	/// </summary>
	/// <returns>The latest fishing.</returns>
	public FishingDataModel GetFishingData( int id )
	{
		return this.mFishingDatas.Find( x => x.Id == id );
	}

	/// <summary>
	/// 最後に釣れた状態を更新
	/// </summary>
	/// <param name="model">Model.</param>
	public void UpdateFishingData( FishingDataModel fishing_data )
	{
		// Adds the entry once; later updates act on the same object already in the list, so
		// nothing more is needed.
		if( !this.mFishingDatas.Contains( fishing_data ) )
		{
			this.mFishingDatas.Add( fishing_data );
		}
	}

	/// <summary>
	/// 虫データ取得
	/// </summary>
	/// <returns>The bug data.</returns>
	public BugDataModel GetBugData( int id )
	{
		return this.mBugDatas.Find( x => x.Id == id );
	}

	/// <summary>
	/// 虫データを更新する
	/// </summary>
	/// <param name="bug_data">Bug data.</param>
	public void UpdateBugData( BugDataModel bug_data )
	{
		// 虫かごの定員がないなら定員がいっぱいにつく前の虫だけカウントする
		if( bug_data.IsCatchLimit == false )
		{
			return;
		}

		if( this.mBugDatas.Contains( bug_data ) == false )
		{
			this.mBugDatas.Add( bug_data );
		}
	}

	/// <summary>
	/// 虫のポイント取得
	/// </summary>
	/// <returns>The bug point.</returns>
	public BugPointModel GetBugPoint( int id )
	{
		return this.mBugPoints.Find( x => x.Id == id );
	}

	/// <summary>
	/// 虫のポイントを更新
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void UpdateBugPoint( int id , TimeModel now_time  )
	{
		BugPointModel bug_point = this.GetBugPoint( id );
		// Creates the point on first catch; afterwards only its catch time moves forward.
		if( bug_point == null )
		{
			this.mBugPoints.Add( new BugPointModel( id , now_time ) );
		}
		else
		{
			bug_point.CatchTime = now_time;
		}
	}

	/// <summary>
	/// 虫のポイントを削除する
	/// </summary>
	/// <param name="bug_point">Bug point.</param>
	public void RemoveBugPoint( BugPointModel bug_point )
	{
		// Removing an absent point does nothing.
		if( this.mBugPoints.Contains( bug_point ) == false )
		{
			return;
		}
		this.mBugPoints.Remove( bug_point );
	}

	/// <summary>
	/// 建築物Model取得.
	/// </summary>
	/// <returns>The building model.</returns>
	/// <param name="parent_id">Parent identifier.</param>
	public BuildingModel GetBuildingModel( int parent_id )
	{
		// Returns the first building with this parent id, or null.
		return this.mBuildings.Find( x => x.ParentId == parent_id );
	}

	/// <summary>
	/// BuildinModel追加.
	/// </summary>
	/// <returns><c>true</c>, if building model was added, <c>false</c> otherwise.</returns>
	/// <param name="parent_id">Parent identifier.</param>
	public bool AddBuildingModel( int parent_id )
	{
		// すでに追加されているか
		var building_model = this.GetBuildingModel( parent_id );
		// Refuses a second building for the same parent id, keeping parent ids unique in the list.
		if( building_model != null )
		{
			return false;
		}

		this.mBuildings.Add( new BuildingModel( parent_id, 0 ) );

		return true;
	}

	/// <summary>
	/// 建築物建築スタート.
	/// </summary>
	/// <param name="parent_id">Parent identifier.</param>
	/// <param name="now_time">Now time.</param>
	public void ConstructionStart( int parent_id, TimeModel now_time )
	{
		// 建築物のデータを取得.
		var building_model = this.GetBuildingModel( parent_id );
		// Starts construction even for a parent with no entry yet by creating a level-0 building
		// first.
		if( building_model == null )
		{
			building_model = new BuildingModel( parent_id, 0 );
			this.mBuildings.Add( building_model );
		}

		building_model.ConstructionStart( now_time );
	}

	/// <summary>
	/// 建築物建築進行.
	/// </summary>
	/// <param name="now_time">Now time.</param>
	public void ConstructionProgress( TimeModel now_time )
	{
		// 建築中の建物を探す.
		var building_model = this.GetUnderConstructionBuildingModel();
		if( building_model == null )
		{
			return;
		}

		building_model.ConstructionProgress( now_time );
		// The end check runs right after progress so a building that finishes on this step is
		// reported now.
		building_model.CheckConstructionEnd();

		// 建築中でないなら建築終了イベント.
		if( building_model.IsUnderConstruction == false )
		{
			// Stored until ClearConstructionEndEventId; a later completion before clearing
			// overwrites it.
			this.mConstructionEndEventId = Define.Building.GetConstructionEndEventId( building_model.ParentId, building_model.Level );

			// 鶏小屋だったら.
			if( ( building_model.Id == 12210 ) ||
				( building_model.Id == 12220 ) )
			{
				this.ChickCoopConstructionEnd( building_model );
			}
		}
	}

	/// <summary>
	/// 建築物イベント終了ID取得.
	/// </summary>
	public int GetConstructionEndEventId()
	{
		// -1 means no construction end event is pending.
		return this.mConstructionEndEventId;
	}

	/// <summary>
	/// 建築物イベント終了IDクリア.
	/// </summary>
	public void ClearConstructionEndEventId()
	{
		this.mConstructionEndEventId = -1;
	}

	/// <summary>
	/// 建築中の建物のモデルの取得.
	/// </summary>
	public BuildingModel GetUnderConstructionBuildingModel()
	{
		// Null when nothing is being built.
		return this.mBuildings.Find( x => x.IsUnderConstruction == true );
	}

	/// <summary>
	/// アンカーの初期化.
	/// </summary>
	public void InitializeAnchors()
	{
		// 建物初期隠し.
		var initial_hide_build_ids = Define.Building.GetInitialHideIds();
		// Build anchors listed as initially hidden are created or switched to inactive.
		for( int i = 0; i < initial_hide_build_ids.Length; i++ )
		{
			this.SetBuildAnchor( initial_hide_build_ids[ i ], false );
		}

		// 調理器具初期隠し.
		var master = SingletonMonoBehaviour<MasterManager>.Instance.CookingToolMaster.GetAllCookingToolDatas();
		// If the cooking tool master yields null, the method returns before the initially hidden
		// goods below are processed.
		if( master == null )
		{
			return;
		}

		for( int i = 0; i < master.Length; i++ )
		{
			// Every cooking tool anchor starts hidden; AddCookingTool switches each one back on
			// when the tool is owned.
			this.SetGoodsAnchor( master[ i ].AnchorId, false );
		}

		// お土産初期隠し.
		initial_hide_build_ids = Define.Goods.GetInitialHideIds();
		for( int i = 0; i < initial_hide_build_ids.Length; i++ )
		{
			this.SetGoodsAnchor( initial_hide_build_ids[ i ], false );
		}
	}

	/// <summary>
	/// 雑貨屋営業アンカーをセットアップ.
	/// </summary>
	/// <param name="season">Season.</param>
	public void SetupVarietyShopGoodsAnchors( Define.Time.SeasonEnum season )
	{
		// 雑貨屋営業終了状態か.
		var building_model = this.GetBuildingModel( 123 );
		// Building 123 counts as built once its level is above 0.
		bool is_building = ( building_model != null ) && ( building_model.Level > 0 );

		// Once built, all four seed bags are shown; before that only the current season's bag is,
		// so in Summer only the summer bag is active.
		this.SetGoodsAnchor( Define.Goods.ID_SPRING_SEED_BAG, ( false == is_building && season == Define.Time.SeasonEnum.Spring ) || ( is_building ) );
		this.SetGoodsAnchor( Define.Goods.ID_SUMMER_SEED_BAG, ( false == is_building && season == Define.Time.SeasonEnum.Summer ) || ( is_building ) );
		this.SetGoodsAnchor( Define.Goods.ID_AUTUMN_SEED_BAG, ( false == is_building && season == Define.Time.SeasonEnum.Autumn ) || ( is_building ) );
		this.SetGoodsAnchor( Define.Goods.ID_WINTER_SEED_BAG, ( false == is_building && season == Define.Time.SeasonEnum.Winter ) || ( is_building ) );
	}

	/// <summary>
	/// 調理器具追加.
	/// </summary>
	/// <param name="id"></param>
	public void AddCookingTool( int id )
	{
		// idが存在しているならリターン.
		if( this.mCookingTools.Find( x => x.Id == id ) != null )
		{
			return;
		}

		// 調理器具追加.
		var model = new CookingToolModel( id );
		this.mCookingTools.Add( model );
		// idでソート.
		this.mCookingTools.Sort( ( CookingToolModel x, CookingToolModel y ) =>
			{
				return x.Id.CompareTo( y.Id );
			} );

		// Shows the tool's anchor that InitializeAnchors hid.
		this.SetGoodsAnchor( model.Master.AnchorId, true );
	}

	/// <summary>
	/// 調理器具取得.
	/// </summary>
	/// <returns>The cooking tool.</returns>
	/// <param name="id">Identifier.</param>
	public CookingToolModel GetCookingTool( int id )
	{
		return this.mCookingTools.Find( x => x.Id == id );
	}

	/// <summary>
	/// 調理レシピ追加.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void AddCookingRecipe( int id )
	{
		// idが存在しているならリターン.
		if( this.mCookingRecipeIds.Contains ( id ) == true )
		{
			return;
		}

		// 調理レシピ追加.
		this.mCookingRecipeIds.Add( id );
		// idでソート.
		this.mCookingRecipeIds.Sort();
	}

	/// <summary>
	/// レストランの商店データ更新.
	/// </summary>
	/// <param name="time">Time.</param>
	public void UpdateRestaurantShopData( TimeModel time )
	{
		// Restaurant stock refresh is handled entirely by the shop data for the given time.
		this.mRestaurantShopData.UpdateShopDatas( time );
	}

	/// <summary>
	/// 商店データ取得.
	/// </summary>
	public ShopItemDataModel[] GetRestaurantShopCookingRecipeItems()
	{
		return this.mRestaurantShopData.CookingRecipeShopItems;
	}

	/// <summary>
	/// 商店データ取得.
	/// </summary>
	public ShopItemDataModel[] GetRestaurantShopDishItems()
	{
		return this.mRestaurantShopData.DishShopItems;
	}

	/// <summary>
	/// 商店データ取得.
	/// </summary>
	public ShopItemDataModel[] GetRestaurantShopCropItems()
	{
		return this.mRestaurantShopData.CropShopItems;
	}

	/// <summary>
	/// 調理レシピ商品を削除.
	/// </summary>
	public void RemoveCookingRecipeShopItem( int id )
	{
		// Removes a recipe from the restaurant stock by id.
		this.mRestaurantShopData.RemoveCookingRecipeShopItem( id );
	}

	/// <summary>
	/// 病院商店データ更新.
	/// </summary>
	/// <param name="time">Time.</param>
	public void UpdateHospitalShopData( TimeModel time )
	{
		// Hospital stock refresh is handled entirely by the shop data for the given time.
		this.mHospitalShopData.UpdateShopDatas( time );
	}

	/// <summary>
	/// 商店データ取得.
	/// </summary>
	public HospitalShopMasterModel[] GetDailySaleHospitalShopItems()
	{
		return this.mHospitalShopData.DailySaleItems;
	}

	/// <summary>
	/// 商品購入.
	/// </summary>
	public void BoughtHospitalShopItem( int id )
	{
		// Marks a daily sale item as bought in the hospital shop data.
		this.mHospitalShopData.BoughtDailySaleItem( id );
	}

	/// <summary>
	/// 建築物アンカーを取得.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public BuildAnchorModel GetBuildAnchor( int id )
	{
		return this.mBuildAnchors.Find( x => x.Id == id );
	}

	/// <summary>
	/// 建築物アンカーをセット.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="is_activate">If set to <c>true</c> is activate.</param>
	public void SetBuildAnchor( int id, bool is_activate )
	{
		// Creates the anchor on first use and otherwise updates its flag, so each id appears once.
		var anchor = this.GetBuildAnchor( id );
		if( anchor == null )
		{
			this.mBuildAnchors.Add( new BuildAnchorModel( id, is_activate ) );
		}
		else
		{
			anchor.IsActivate = is_activate;
		}
	}

	/// <summary>
	/// グッズアンカーを取得.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public GoodsAnchorModel GetGoodsAnchor( int id )
	{
		return this.mGoodsAnchors.Find( x => x.Id == id );
	}

	/// <summary>
	/// グッズアンカーをセット.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="is_activate">If set to <c>true</c> is activate.</param>
	public void SetGoodsAnchor( int id, bool is_activate )
	{
		// Same create-or-update rule as SetBuildAnchor, applied to goods anchors.
		var anchor = this.GetGoodsAnchor( id );
		if( anchor == null )
		{
			this.mGoodsAnchors.Add( new GoodsAnchorModel( id, is_activate ) );
		}
		else
		{
			anchor.IsActivate = is_activate;
		}
	}

	/// <summary>
	/// 開催中のカーニバルをセットする
	/// </summary>
	/// <param name="data">カーニバルのデータ</param>
	public void SetHoldCarnival( CarnivalMasterModel data )
	{
		// カーニバル終了時は情報を初期化する.
		if( data == null )
		{
			this.mHoldCarnivalData = null;
			this.mIsReadyThanksgivingPresent = false;

			// 出品物関連は全て初期化する.
			this.mCarnivalExhibitId = -1;
			this.mCarnivalExhibitValue = -1;
			this.mCarnivalExhibitName = null;
			this.mHarvestFestivalIngredientsItems.Clear();

			// イベントが起こっていない時の状態にしておく.
			this.SetCarnivalState( Define.Carnival.StateEnum.Begin );
		}
		else
		{
			TimeModel cur_time = default( TimeModel );
			// Without a UserManager instance cur_time stays null, which later makes the
			// thanksgiving check skip its time comparison.
			if( SingletonMonoBehaviour<UserManager>.Instance != null )
			{
				cur_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
			}

			this.mHoldCarnivalData = data;
			// 感謝祭だった場合.
			if( data.Type == Define.Carnival.TypeEnum.ThanksGiving )
			{
				// Readiness needs at least one recorded gift; with none the player joins the event
				// without a present step.
				bool is_ready_thanksgiving_present = ( this.mThanksGivingPresentNpcIds.Count > 0 );
				// プレゼントくれる人がいるなら.
				if( true == is_ready_thanksgiving_present )
				{
					// 現在時刻(昨日)が無いならプレゼントするのか確認せずに、コマンドを表示.
					if( null == cur_time )
					{
						// プレゼントの贈り主をチェックする必要が無くなったのでコマンドを表示.
						this.mIsReadyThanksgivingPresent = true;
					}
					else
					{
						// まだ表示したイベントがないなら贈り主をチェックする.
						// 贈った季節、年が違うならプレゼントを渡してみる.
						this.mIsReadyThanksgivingPresent = false;
						// The bound is the shorter of the two lists because a gift time is
						// recorded only when a UserManager exists.
						for( int i = 0; i < Mathf.Min( this.mThanksGivingPresentNpcIds.Count, this.mThanksGivingPressentTimes.Count ); ++i )
						{
							if( null == mThanksGivingPressentTimes[ i ] )
							{
								continue;
							}
							// 年または季節が違うか.
							if( ( cur_time.Season != mThanksGivingPressentTimes[ i ].Season ) ||
								( cur_time.Year != mThanksGivingPressentTimes[ i ].Year ) )
							{
								// プレゼントの贈り主をチェックする必要が無くなったのでコマンドを表示.
								this.mIsReadyThanksgivingPresent = true;
							}
						}
					}
				}
				else
				{
					// プレゼントくれる人がいなければイベントは途中参加.
					this.mIsReadyThanksgivingPresent = false;
				}
			}
			else
			{
				// Carnivals of other types never use the thanksgiving present flag.
				this.mIsReadyThanksgivingPresent = false;
			}
		}
	}

	/// <summary>
	/// カーニバルのステートをセットする.
	/// </summary>
	/// <param name="state">State.</param>
	public void SetCarnivalState( Define.Carnival.StateEnum state )
	{
		// Stored as an int so the value serializes with the model.
		this.mCarnivalState = ( int )state;
	}

	/// <summary>
	/// カーニバルのステートを元の状態に戻す.
	/// </summary>
	public void RestoreCarnivalState( TimeModel time )
	{
		// 開催していないならスルー.
		if( this.CarnivalState == Define.Carnival.StateEnum.Begin )
		{
			return;
		}
		// The carnival is looked up by the time's OriginalSeason and day in the master data.
		var data = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetCarnivalData( time.OriginalSeason, time.Day );
		// 今日の開催イベントが存在しないなら初期に戻す.
		if( data == null )
		{
			this.SetCarnivalState( Define.Carnival.StateEnum.Begin );
			return;
		}

		// カーニバル開始時間外の場合は初期の状態に.
		if( data.StartTime != null && time.GetDiffTimeMinutes( data.StartTime ) > 0 )
		{
			this.SetCarnivalState( Define.Carnival.StateEnum.Begin );
			return;
		}
		// カーニバル終了時間外の場合は初期の状態に.
		if( data.EndTime != null && time.GetDiffTimeMinutes( data.EndTime ) <= 0 )
		{
			this.SetCarnivalState( Define.Carnival.StateEnum.Begin );
			return;
		}

		// 朝より前の場合は初期の状態に.
		if( time.Hour < Define.Time.MORNING )
		{
			this.SetCarnivalState( Define.Carnival.StateEnum.Begin );
			return;
		}
	}

	/// <summary>
	///  カーニバルイベント開始の会話を再生するかのチェック
	/// </summary>
	public bool IsBeginCarnivalEvent()
	{
		// 開催していないならスルー.
		if( null == this.mHoldCarnivalData )
		{
			// No held carnival data means no opening conversation.
			return false;;
		}

		// ミニゲーム系のカーニバルはイベントシーンにしない.
		if( true == Define.Carnival.IsMiniGame( this.mHoldCarnivalData.Type ) )
		{
			return false;
		}

		// 自分がいるマップとカーニバルが置かれているマップが異なる場合もイベントシーンにしない.
		if( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != this.mHoldCarnivalData.MapId )
		{
			return false;
		}

		// 感謝祭で誰もプレゼントしていないならカーニバルイベントは起こさない.
		if( ( false == this.mIsReadyThanksgivingPresent ) &&
			( ( this.CarnivalState != Define.Carnival.StateEnum.Held ) || ( this.mHoldCarnivalData.BeginEventId == -1 ) ) )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 感謝祭でプレゼントを上げたNPCを登録する.
	/// </summary>
	/// <param name="npc_id">Npc identifier.</param>
	public void AddThankGivingPresentNpc( int npc_id )
	{
		// 現在の季節、年のものではなくても記録しておく.
		if( !this.mThanksGivingPresentNpcIds.Contains( npc_id ) )
		{
			this.mThanksGivingPresentNpcIds.Add( npc_id );

			// 感謝祭でプレゼントした時のゲーム内時刻を記録する.
			if( SingletonMonoBehaviour<UserManager>.Instance != null )
			{
				this.mThanksGivingPressentTimes.Add( new TimeModel( SingletonMonoBehaviour<UserManager>.Instance.User.Time ) );
			}
		}
	}

	/// <summary>
	/// 感謝祭でプレゼントを上げたNPC情報をクリアする.
	/// </summary>
	public void ClearThankGivingPresentNpcs()
	{
		// Both paired lists are cleared together so their indices stay aligned, and the readiness
		// flag is reset with them.
		this.mThanksGivingPresentNpcIds.Clear();
		this.mThanksGivingPressentTimes.Clear();
		this.mIsReadyThanksgivingPresent = false;
	}

	/// <summary>
	/// カーニバルの出品に登録する.
	/// </summary>
	/// <param name="id">ID.</param>
	/// <param name="value">出品物に紐付くベースの価値.</param>
	/// <param name="name">出品物の名前.</param>
	public void RegisterCarnivalExhibit( int id, int value, string name = null )
	{
		// Overwrites any previous exhibit; name defaults to null when not given.
		this.mCarnivalExhibitId			= id;
		this.mCarnivalExhibitValue		= value;
		this.mCarnivalExhibitName		= name;
	}

	/// <summary>
	/// カーニバルの出品の動物を登録する.
	/// </summary>
	/// <param name="animal">Animal.</param>
	public void RegisterCarnivalExhibitAnimal( AnimalModel animal )
	{
		// The animal is kept alongside the generic exhibit fields, using its id, affection rate
		// and nickname as the exhibit id, value and name.
		this.mCarnivalExhibitAnimal = animal;
		this.RegisterCarnivalExhibit( animal.Id, animal.AffectionDegreeRate, animal.NickName );
	}

	/// <summary>
	/// 収穫祭の食材を追加する.
	/// </summary>
	/// <param name="item">調理に必要なアイテムのインスタンス.</param>
	public bool AddHarvestFestivalIngredientsItem( ItemModel item )
	{
		// Only ingredient items are accepted, and at most two: a third call returns false without
		// adding.
		if( !item.Master.IsIngredients || this.mHarvestFestivalIngredientsItems.Count == 2 )
		{
			return false;
		}
		this.mHarvestFestivalIngredientsItems.Add( item );
		return true;
	}



	//====================================================
	// NonSerializeTest→ここから(EventCommandオブジェクトON/OFFを共有データにする)
	//====================================================
	/// <summary>
	/// Activate状態にしたオブジェクトの名前を追加.
	/// </summary>
	/// <param name="name">Object name.</param>
	public void AddActivateSwitchObject( string name )
	{
		// Add does not check for an existing entry and Remove drops only the first match, so
		// repeated calls with one name can leave copies.
		this.mActivateSwitchObjectNameList.Add( name );
		this.mDeactivateSwitchObjectNameList.Remove( name );
	}

	/// <summary>
	/// Deactivate状態にしたオブジェクトの名前を追加.
	/// </summary>
	/// <param name="name">Object name.</param>
	public void AddDeactivateSwitchObject( string name )
	{
		// Mirrors AddActivateSwitchObject, moving the name into the deactivate list.
		this.mActivateSwitchObjectNameList.Remove( name );
		this.mDeactivateSwitchObjectNameList.Add( name );
	}

	/// <summary>
	/// Activate状態にしたオブジェクトか.
	/// </summary>
	/// <returns><c>true</c> if this is set activate switch object the specified name; otherwise, <c>false</c>.</returns>
	/// <param name="name">Object name.</param>
	public bool IsActivateSwitchObject( string name )
	{
		// True only while the name is in the activate list.
		return this.mActivateSwitchObjectNameList.Contains( name );
	}

	/// <summary>
	/// Deactivate状態にしたオブジェクトか.
	/// </summary>
	/// <returns><c>true</c> if this is set deactivate switch object the specified name; otherwise, <c>false</c>.</returns>
	/// <param name="name">Object name.</param>
	public bool IsDeactivateSwitchObject( string name )
	{
		// True only while the name is in the deactivate list.
		return this.mDeactivateSwitchObjectNameList.Contains( name );
	}

	/// <summary>
	/// Activate状態とDeactivate状態のオブジェクトの名前をクリア.
	/// </summary>
	/// <param name="map_id">Map identifier.</param>
	/// <param name="is_force">If set to <c>true</c> is force.</param>
	public void ClearActivateAndDeactivateSwitchObjects( int map_id, bool is_force = false )
	{
		// マップが異なるならクリアする. 強制時はクリアする.
		if( ( this.mSavedSwitchObjectsMapId == -1 ) ||
			( ( false == is_force ) && ( this.mSavedSwitchObjectsMapId == map_id ) ) )
		{
			// Same map without force also keeps the lists; for example saved 5 and map_id 5 keeps
			// them, while map_id 7 or is_force clears them.
			this.mSavedSwitchObjectsMapId = map_id;
			return;
		}

		// マップ情報を更新する.
		this.mSavedSwitchObjectsMapId = map_id;

		// クリアー.
		this.mActivateSwitchObjectNameList.Clear();
		// Both lists are cleared together after the map id is updated.
		this.mDeactivateSwitchObjectNameList.Clear();
	}

	/// <summary>
	/// カメラのサイズ記録フラグをセットする.
	/// </summary>
	/// <param name="is_save">If set to <c>true</c> is save.</param>
	public void SetIsSaveCameraOrthographicSize( bool is_save )
	{
		// Controls whether SaveCameraSize records sizes.
		this.mIsSaveCameraOrthographicSize = is_save;
	}

	/// <summary>
	/// カメラの新しいサイズを使用する状態か.
	/// </summary>
	/// <returns><c>true</c>, if new save camera orthograpchic size was checked, <c>false</c> otherwise.</returns>
	public bool CheckNewSaveCameraOrthograpchicSize()
	{
		// True when recording is off or nothing has been recorded yet, that is while the size is
		// still the -1 sentinel.
		return ( this.mIsSaveCameraOrthographicSize == false ) || ( this.mCameraOrthoGraphicSize == DEFAULT_CAMERA_ORTHOGRAPHIC_SIZE );
	}

	/// <summary>
	/// カメラをリセット.
	/// </summary>
	public void ResetCameraOrthographicSize()
	{
		// Puts back the sentinel so CheckNewSaveCameraOrthograpchicSize reports true again.
		this.mCameraOrthoGraphicSize = DEFAULT_CAMERA_ORTHOGRAPHIC_SIZE;
	}

	/// <summary>
	/// カメラサイズを取得.
	/// </summary>
	/// <returns>The camera orthographic size.</returns>
	public float GetCameraOrthographicSize()
	{
		// Returns -1 when no size has been recorded.
		return this.mCameraOrthoGraphicSize;
	}

	/// <summary>
	/// カメラのサイズを記録.
	/// </summary>
	/// <param name="size">Size.</param>
	public void SaveCameraSize( float size )
	{
		// 記録しないなら終了.
		if( !this.mIsSaveCameraOrthographicSize )
		{
			// With recording off the stored size stays unchanged.
			return;
		}

		// Stored as given, with no range check.
		this.mCameraOrthoGraphicSize = size;
	}
	//====================================================
	// NonSerializeTest→ここまで
	//====================================================


	//===========================================
	// Non Serializable.
	//===========================================
	/// <summary>
	/// マップのハッシュテーブルを作成.
	/// </summary>
	private Dictionary<int, MapModel> CreateMapTable()
	{
		// Sized to the map count; Dictionary.Add throws ArgumentException if two maps share an id.
		var table = new Dictionary<int, MapModel>( this.mMaps.Length );
		for( int i = 0; i < this.mMaps.Length; i++ )
		{
			table.Add( this.mMaps[i].Id, this.mMaps[i] );
		}
		return table;
	}

	/// <summary>
	/// 作物の総数を取得.
	/// </summary>
	/// <returns>The crop count.</returns>
	public int GetCropCount()
	{
		// 作物は畑にまいた種が増えるだけなので畑だけでOK.
		var farm_map	= this.GetMap( Define.Map.ID_FARM );
		// Counts crop grounds on the farm map only, since crops only grow from seeds planted
		// there.
		return farm_map.GetCropGrounds();
	}

	/// <summary>
	/// NULLモデルか?
	/// </summary>
	/// <returns>Returns true if the object is NULL.</returns>
	public bool IsNull()
	{
		// This model is never the null model, so callers can always treat it as real data.
		return false;
	}

	/// <summary>
	/// ヌルモデルのクリーンアップ.
	/// クリーンアップを開始します.
	/// </summary>
	public void CleanupNullModel()
	{
		// マップ情報.
		for( int i = 0; i < this.mMaps.Length; i++ )
		{
			// Each map cleans its own children first and is replaced by null if it turns out to be
			// a null model.
			this.mMaps[ i ].CleanupNullModel();
			if( this.mMaps[ i ].IsNull() == true )
			{
				this.mMaps[ i ] = null;
			}
		}

		// 最後に釣りをした時間情報.
		if( null != this.mLatestFishingTime )
		{
			this.mLatestFishingTime.CleanupNullModel();
		}
		// The time model is cleaned first and then dropped if it reports itself as null.
		if( null != this.mLatestFishingTime && this.mLatestFishingTime.IsNull() == true )
		{
			this.mLatestFishingTime = null;
		}

		// 無くなってしまった釣り場で使ったエサ.
		for( int i = 0; i < this.mGroundBaits.Count; i++ )
		{
			this.mGroundBaits[ i ].CleanupNullModel();
			if( this.mGroundBaits[ i ].IsNull() == true )
			{
				// Entries are set to null rather than removed, so list indices and counts stay the
				// same.
				this.mGroundBaits[ i ] = null;
			}
		}
		// 虫のポイント情報.
		for( int i = 0; i < this.mBugPoints.Count; i++ )
		{
			this.mBugPoints[ i ].CleanupNullModel();
			if( this.mBugPoints[ i ].IsNull() == true )
			{
				this.mBugPoints[ i ] = null;
			}
		}	

		// 建築物情報.
		for( int i = 0; i < this.mBuildings.Count; i++ )
		{
			this.mBuildings[ i ].CleanupNullModel();
			if( this.mBuildings[ i ].IsNull() == true )
			{
				// Buildings follow the same rule: null models become null entries in place.
				this.mBuildings[ i ] = null;
			}
		}

		// 商品商店情報.
		this.mRestaurantShopData.CleanupNullModel();
		// Shop data is cleaned internally but never replaced by null.
		this.mHospitalShopData.CleanupNullModel();
	}

	/// <summary>
	/// 小屋の内容物をセットアップ.
	/// </summary>
	/// <param name="building">Building.</param>
	private void ChickCoopConstructionEnd( BuildingModel building )
	{
		// Gathers the user's animals with id 114 to move them into the finished coop.
		AnimalModel[] animals = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals( new int[]{ 114 } );
		HookModel new_hook = null;
		HookModel pregnantHook = null;
		for( int i = 0; i < animals.Length; ++i )
		{
			// Each animal moves to the building's map at the current game hour and minute, even
			// when no hook is found for it.
			animals[ i ].SetCurrentMapId( building.Id, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute );
			int map = building.Id;
			// Animals that get a hook are placed on it and have IsEnableUpdate turned off.
			if( SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( map, Define.Hook.Attribute.Unset, out new_hook, Define.Hook.Attribute.Fix ) )
			{
				animals[ i ].SetBarnHookId( new_hook.Id );
				animals[ i ].Position = new_hook.Position;

				animals[ i ].IsEnableUpdate = false;
				if( animals[ i ].IsPregnant )
				{
					// Pregnant animals also need a second hook, asked for with the two attributes
					// swapped; if none is free the loop moves on to the next animal.
					if( SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( map, Define.Hook.Attribute.Fix, out pregnantHook, Define.Hook.Attribute.Unset ) == false )
					{
						continue;
					}
					animals[ i ].SetPregnantHookId( pregnantHook.Id );
					// The position stays on the first hook while the pregnant hook id is recorded.
					animals[ i ].Position = new_hook.Position;
				}
			}
		}
	}
}

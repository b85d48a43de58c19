/*
 * Builds the current map's floor tile grid and manages furniture and road placement on it.
 * SetupFloors creates one FloorChipController per tile, either from a layout prefab or from the
 * children of a ground object. It stores them in mDicChip, writes the chip models to the current
 * map and then spawns the saved furniture. Each tile's place command calls CanPlace, which fills
 * mArrayFloorId with the footprint tiles. UpdateRangeMark colours those tiles and builds a ghost
 * of the held furniture, and PlaceFurniture turns that ghost into real furniture with commands
 * attached. mIsBusy blocks ghost changes while the asynchronous furniture creation is pending, and
 * mCanRetry with mNextFurnitureGhostId queues a held-item change so the creation callback can
 * apply it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Awake must run before SetupFloors, because SetupFloors clears mDicChip and
/// mFurnitureConnectChecker, which only Awake creates.
/// </summary>
public class FloorController : MonoBehaviour
{
	//=========================================================================
	// 公開プロパティ
	//=========================================================================
	public System.Action<BeehiveController> RegistBeehiveEventCallback
	{
		// The callback is invoked with every BeehiveController this component creates, and again
		// after beekeeping starts or honey is collected, so the receiver sees each state change.
		set
		{
			// Leaving this null is allowed; every call site checks for null before invoking.
			mRegistBeehiveEventCallback = value;
		}
	}


	//=========================================================================
	// 公開メソッド
	//=========================================================================
	/// <summary>
	/// 床を構築.
	/// </summary>
	/// <remarks>
	/// コントローラはそれぞれの床タイルが持つ.
	/// 床の情報はマップのモデルが持つ.
	/// 家具情報のモデルは個人上のマップのモデルが持つ.
	/// </remarks>
	public void SetupFloors(GameObject map_root, GameObject ground_root, System.Action collision_clear_func)
	{
		// Kept so that RemoveFurniture can run it after each successful removal.
		mCollisionClearFunc = collision_clear_func;

		// すでに作成済みならいったん削除.
		Destroy( mFloorRoot );
		// Clearing is required before rebuilding, because the setup methods use Dictionary.Add,
		// which throws if an id from a previous setup were still present.
		mDicChip.Clear();
		mFurnitureConnectChecker.Clear();

		// 床の色を初期化.
		ClearFloorColor();

		// レイアウトの床を持つなら.
		if ( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsLayoutFloor )
		{
			// The layout branch ignores ground_root. The ground branch aborts before loading
			// furniture when ground_root is null or has no FloorChipObject children.
			SetupLayoutFloor( map_root );
		}
		// 地面の床を持つなら.
		else
		{
			if ( ! SetupGroundFloor( ground_root ) ) return;
		}

		// 配置されている家具ロード.
		LoadPlacedFurniture();
	}


	/// <summary>
	/// 対象とレンジマークを更新.
	/// </summary>
	public void UpdateRangeMark( ICommandHolderObject[] collided_objs = null, bool forced_update = false )
	{
		// 作成中なら.
		if ( mIsBusy )
		{
			// While a ghost is being created, the method only records a change of held furniture.
			// For example, if the ghost for id 5 is pending and the player switches to id 7, then
			// mCanRetry becomes true and mNextFurnitureGhostId becomes 7. The creation callback in
			// UpdateFurnitureGhost then rebuilds for 7.
			ItemModel item_model = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
			if ( item_model == null || item_model.Master.FurnitureId < 0 )
			{
				return;
			}
			if ( mBeforeFurnitureGhostId != item_model.Master.FurnitureId )
			{
				mCanRetry				= true;
				mNextFurnitureGhostId	= item_model.Master.FurnitureId;
			}
			return;
		}

		// A null array clears the ghost, the coloured panels and both footprint arrays, unless a
		// creation is pending.
		if ( collided_objs == null )
		{
			ClearRangeMark();
			return;
		}

		// 床なら.
		ICommandHolderObject floor__obj = null;
		// Only the first Floor-type object in the array is used; the other collided objects are
		// ignored.
		for ( int i = 0; i < collided_objs.Length; i ++ )
		{
			if ( collided_objs[ i ].Type == Define.Object.TypeEnum.Floor )
			{
				floor__obj = collided_objs[ i ];
				break;
			}
		}
		// 対象が床ではない.
		if ( floor__obj == null )
		{
			ClearRangeMark();
			return;
		}

		// 床のデータが管理されているか.
		if ( mDicChip == null || ! mDicChip.ContainsKey( floor__obj.Id ) )
		{
			ClearRangeMark();
			return;
		}

		// 前回の対象をクリア.
		if ( mArrayFloorIdPrev != null )
		{
			// Hides the panels from the previous footprint before the new colour is applied.
			ClearFloorColor();
		}

		// 占有マスデータなし.
		if ( mArrayFloorId == null )
		{
			// mArrayFloorId is written by CanPlace through a tile's place command, so it stays
			// null until CanPlace has run, and ClearRangeMark resets it.
			ClearRangeMark();
			return;
		}

		// 持っているアイテムの取得.
		ItemModel item_model_2 = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		if ( item_model_2 == null || item_model_2.Master.FurnitureId < 0 )
		{
			ClearRangeMark();
			return;
		}

		// マップの状態(屋内・屋外)とアイテムの状態(固有)が合っているか.
		MapMasterModel map_master_model = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId );
		// The map's outdoor flag must equal the furniture's outdoor flag, so outdoor items preview
		// only on outdoor maps and indoor items only on indoor maps.
		if ( map_master_model.IsOutdoorFurniture != FurnitureUtility.IsOutdoorFurniture( item_model_2.Master.FurnitureId ) )
		{
			ClearRangeMark();
			return;
		}

		// 家具マスターデータにはあるか.
		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( item_model_2.Master.FurnitureId );
		// The footprint can be shorter than SizeX*SizeZ because SearchOccupyFloor drops ids that
		// are not in mDicChip. For example, a 2x3 item at the grid edge with only 4 of 6 tiles
		// present is rejected here.
		if ( mArrayFloorId.Length < furniture_master.SizeX * furniture_master.SizeZ )
		{
			ClearRangeMark();
			return;
		}

		// 占有床がすべて空いているかどうか.
		if ( IsVacantAll( FurnitureUtility.IsRoad( furniture_master ) ) )
		{
			// Cyan with a ghost marks a placeable footprint; red without a ghost marks a blocked
			// one. The road flag makes IsVacantAll also reject tiles that already hold a road.
			SetFloorColor( mArrayFloorId, Color.cyan );
			UpdateFurnitureGhost( item_model_2.Master.FurnitureId, forced_update );
		}
		else
		{
			SetFloorColor( mArrayFloorId, Color.red );
			DestroyFurnitureGhost();
		}

		// Remembered so that the next call knows panels were shown; PlaceFurniture also consults
		// it for its size check.
		mArrayFloorIdPrev = mArrayFloorId;
	}


	//=========================================================================
	// 内部メソッド
	//=========================================================================
	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Awake()
	{
		// The dictionary is keyed by floor id, and every footprint, colour and removal lookup goes
		// through it.
		mDicChip = new Dictionary<int, FloorChipController>();
		mListFloorPanel = new List<MeshRenderer>();
		mFurnitureConnectChecker = new FurnitureConnectChecker();

		// 床のマテリアルの初期化.
		for ( int i = 0; i < Define.Floor.PANEL_INIT_NUM; i ++ )
		{
			// Pre-creates PANEL_INIT_NUM highlight panels under this transform. SetFloorColor adds
			// more when a footprint needs more panels than the pool holds.
			GameObject floor_panel = SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFloorPanel( transform, Vector3.zero, Vector3.one );
			mListFloorPanel.Add( floor_panel.GetComponent<MeshRenderer>() );
		}

		// 床の色を初期化.
		ClearFloorColor();
		mIsBusy = false;

		// Zero is the initial "no ghost loaded" id. A held item with id 0 would therefore not
		// count as a change while busy.
		mBeforeFurnitureGhostId	= 0;
		mNextFurnitureGhostId	= 0;
		mCanRetry				= false;
	}


	/// <summary>
	/// 通常の床を設定.
	/// サーバーとの同期は考えていない.
	/// </summary>
	bool SetupGroundFloor( GameObject ground_root )
	{
		// 通常の床がなければ処理中断.
		if ( ground_root == null ) return false;

		// The x scale of the tile root is later multiplied into the panel size in SetFloorColor.
		mRootScale = ground_root.transform.localScale.x;

		// The order of this array matters, because the saved-data branch pairs models with objects
		// by index.
		FloorChipObject[] floor_chip_objs = ground_root.GetComponentsInChildren<FloorChipObject>();

		// 床タイルをもっていない.
		if ( floor_chip_objs.Length == 0 ) return false;

		// 床データがマスタになければ作成.
		FloorChipModel[] floor_chip_model = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.FloorChips;
		// When there is no saved data or the saved count differs from the scene, every tile is
		// rebuilt as Vacant using the FloorChipObject's own id, and the new models are stored on
		// the map.
		if ( floor_chip_model == null || floor_chip_model.Length != floor_chip_objs.Length )
		{
			floor_chip_model = new FloorChipModel[ floor_chip_objs.Length ];
			
			for ( int i = 0; i < floor_chip_objs.Length; i ++ )
			{
				GameObject floor_chip_obj = floor_chip_objs[ i ].gameObject;
				int floor_id = floor_chip_objs[ i ].FloorChipId;
				FloorChipController floor_chip_controller = floor_chip_obj.AddComponent<FloorChipController>();
				floor_chip_model[ i ] = new FloorChipModel( floor_id, Define.Floor.TypeEnum.Vacant );
				floor_chip_controller.Initialize
				(
					floor_chip_model[ i ],
					new ICommand[]
					{
						new FurniturePlaceCommand( floor_chip_model[ i ], PlaceFurniture, CanPlace ),
					}
				);
				// Add throws if two FloorChipObjects report the same FloorChipId.
				mDicChip.Add( floor_id, floor_chip_controller );
			}

			SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetupFloorChips( floor_chip_model );
		}
		// 床データがマスタにあるなら.
		else
		{
			for ( int i = 0; i < floor_chip_model.Length; i ++ )
			{
				// This pairs saved model i with scene object i, and the key comes from the model's
				// Id rather than the object's FloorChipId.
				GameObject floor_chip_obj = floor_chip_objs[ i ].gameObject;
				FloorChipController floor_chip_controller = floor_chip_obj.AddComponent<FloorChipController>();
				floor_chip_controller.Initialize
				(
					floor_chip_model[ i ],
					new ICommand[]
					{
						new FurniturePlaceCommand( floor_chip_model[ i ], PlaceFurniture, CanPlace ),
					}
				);
				mDicChip.Add( floor_chip_model[ i ].Id, floor_chip_controller );
			}
		}

		return true;
	}


	/// <summary>
	/// 配置用の床を設定.
	/// サーバーとの同期を取る.
	/// </summary>
	void SetupLayoutFloor( GameObject map_root )
	{
		// The map id is used both to create the floor prefab and to format the floor and wall node
		// names.
		int map_id = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;

		// 床タイルの親の作成.
		mFloorRoot = SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFloorObject( map_id, transform );
		// Without a floor root the method returns before creating any tiles, so mDicChip stays
		// empty and LoadPlacedFurniture spawns nothing.
		if ( mFloorRoot == null ) return;
		mRootScale = mFloorRoot.transform.localScale.x;

		// 床データが無効な場合はマスターをもとに作成.
		FloorChipModel[] floor_chip_model = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.FloorChips;
		// A null or empty saved array means the tiles are built from the prefab's children, with
		// ids parsed from the child names by FurnitureUtility.ToFloorId.
		if ( floor_chip_model == null || floor_chip_model.Length == 0 )
		{
			floor_chip_model = new FloorChipModel[ mFloorRoot.transform.childCount ];
			for ( int i = 0; i < mFloorRoot.transform.childCount; i ++ )
			{
				GameObject floor_chip_obj = mFloorRoot.transform.GetChild( i ).gameObject;
				int floor_id = FurnitureUtility.ToFloorId( floor_chip_obj.name );

				FloorChipController floor_chip_controller = floor_chip_obj.AddComponent<FloorChipController>();
				floor_chip_model[ i ] = new FloorChipModel( floor_id, Define.Floor.TypeEnum.Vacant );
				floor_chip_controller.Initialize
				(
					floor_chip_model[ i ],
					new ICommand[]
					{
						new FurniturePlaceCommand( floor_chip_model[ i ], PlaceFurniture, CanPlace ),
					}
				);
				mDicChip.Add( floor_id, floor_chip_controller );
			}

			// 各倉庫のレベルが１以上の場合は倉庫の家具データを取得して床に反映する.
			BuildingModel building_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel( 120 );
			// When the building model's level is 1 or more, the fresh tiles take their chip data
			// from the map of the building id computed from ParentId and Level - 1. For example,
			// Level 3 uses GetBuildingId(ParentId, 2).
			if( building_model.Level >= 1 )
			{
				int use_buildingid = Define.Building.GetBuildingId( building_model.ParentId, building_model.Level - 1 );
				MapModel map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap( use_buildingid );
				FloorChipModel[] warehous_chip_model = map_model.FloorChips;
				if( warehous_chip_model != null )
				{
					// 基本家具で設定している床であれば倉庫の家具データを設定する.
					for( int i = 0; i < floor_chip_model.Length; i++ )
					{
						FloorChipModel sub_floor = floor_chip_model[ i ];

						for( int j = 0; j < warehous_chip_model.Length; j++ )
						{
							FloorChipModel warehous_floor = warehous_chip_model[ j ];

							// Chips are matched by Id with a nested scan. Tiles that have no match
							// in the source map stay Vacant, and if the source map holds duplicate
							// ids, the last match is the one that stays.
							if( sub_floor.Id == warehous_floor.Id )
							{
								sub_floor.SetData( warehous_floor );
							}
						}
					}
				}

				// The floor and wall texture ids are copied from the same source map, so the
				// source map's floor and wall textures are the ones applied later by
				// SetMaterialFurniture.
				SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetFloorFurnitureId( map_model.FloorFurnitureId );
				SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetWallFurnitureId( map_model.WallFurnitureId );
			}
			else
			{
				// 個人タウンデータなど => マスタにある場合のみ上書きしたい
				MapMasterModel map_master = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId );
				// Default furniture is written only for the home layout floor id; other maps keep
				// every tile Vacant.
				if( map_master.LayoutFloorId == Define.Floor.HOME_LAYOUT_FLOOR_ID )
				{					
					// 基本の家具を設定
					SetDefaultFurnitureData();					
				}
			}

			// This is stored after any warehouse or default data has been written into the tile
			// models, so the map receives the populated chips.
			SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetupFloorChips( floor_chip_model );
		}
		// 床データが有効な場合はサーバーを真値に作成.
		else
		{
			for ( int i = 0; i < floor_chip_model.Length; i ++ )
			{
				// Saved models are treated as authoritative. Each one is matched to a child by the
				// name produced by ToFloorName, and models with no matching child are skipped, so
				// they never enter mDicChip.
				string floor_chip_name = FurnitureUtility.ToFloorName( floor_chip_model[ i ].Id );
				Transform floor_chip_trfm = mFloorRoot.transform.Find( floor_chip_name );
				if ( floor_chip_trfm == null ) continue;
				
				GameObject floor_chip_obj = floor_chip_trfm.gameObject;
				FloorChipController floor_chip_controller = floor_chip_obj.AddComponent<FloorChipController>();
				floor_chip_controller.Initialize
				(
					floor_chip_model[ i ],
					new ICommand[]
					{
						new FurniturePlaceCommand( floor_chip_model[ i ], PlaceFurniture, CanPlace ),
					}
				);
				mDicChip.Add( floor_chip_model[ i ].Id, floor_chip_controller );
			}
		}

		// Without map_root the material fields are not set here, and SetMaterialFurniture skips a
		// null material.
		if ( map_root == null ) return;

		// 床のマテリアルを取得.
		Transform floor_trfm = map_root.transform.Find( string.Format( Define.Map.FLOOR_NODE_NAME, map_id ) );
		if ( floor_trfm )
		{
			MeshRenderer floor_mesh_renderer = floor_trfm.gameObject.GetComponentInChildren<MeshRenderer>();
			if ( floor_mesh_renderer )
			{
				// Renderer.material returns a per-renderer instance, so the texture swap in
				// SetMaterialFurniture changes only this renderer.
				mFloorMaterial = floor_mesh_renderer.material;
			}
		}

		// 壁のマテリアルを取得.
		Transform wall_trfm = map_root.transform.Find( string.Format( Define.Map.WALL_NODE_NAME, map_id ) );
		if ( wall_trfm )
		{
			MeshRenderer wall_mesh_renderer = wall_trfm.gameObject.GetComponentInChildren<MeshRenderer>();
			if ( wall_mesh_renderer )
			{
				mWallMaterial = wall_mesh_renderer.material;
			}
		}
	}


	/// <summary>
	/// 配置している家具をロード.
	/// 家具データを持っているかで個人タウンかどうか判定.
	/// </summary>
	void LoadPlacedFurniture()
	{
		// A tile may carry both a road and a furniture item, and each gets its own root object and
		// creation request.
		foreach ( int i in mDicChip.Keys )
		{
			FloorChipController chip_controller = mDicChip[ i ];
			if ( chip_controller == null ) continue;

			// 通路の生成.
			if ( chip_controller.ChipModel.HasRoad )
			{
				FurnitureModel furniture_model = chip_controller.ChipModel.Road;

				// The root starts under this transform at the tile's world position on the layer
				// INDEX_OBSTACLE. After creation it moves under the tile with its world pose kept
				// and its scale reset to one.
				GameObject root_obj = new GameObject( Define.Furniture.ROOT_NAME );
				root_obj.layer = Define.Layer.INDEX_OBSTACLE;
				root_obj.transform.SetParent( transform, false );
				root_obj.transform.localRotation = Quaternion.identity;
				root_obj.transform.localPosition = chip_controller.transform.position;
				// The factory reports the result through a callback, so the setup below happens
				// only when the furniture exists.
				SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFurniture( furniture_model.Id, chip_controller.GetColliderSize(), mBoxColliderRate, root_obj.transform,
					( FurnitureController furniture_controller ) =>
				{
					// If creation fails, the root object stays under this transform and the tile
					// gets no commands.
					if ( furniture_controller == null ) return;

					// The tile may have been destroyed before the callback runs; Unity's
					// overloaded null check catches that case.
					if ( chip_controller == null ) return;

					furniture_controller.FloorChipId = chip_controller.Id;
					furniture_controller.SetRotate( furniture_model.Rotate );
					furniture_controller.SetCollider();
					furniture_controller.SetupCondition( furniture_model );
					SetFurnitureCommands( furniture_controller, chip_controller.ChipModel.Road, null );
					// Passing true registers the road as a road connector, in the connect
					// checker's separate road registry.
					CheckRegistConnect( furniture_controller, true );

					root_obj.transform.SetParent( chip_controller.transform, true );
					root_obj.transform.localScale = Vector3.one;
				}
				);
			}

			// 家具の生成.
			if ( chip_controller.ChipModel.HasFurniture )
			{
				FurnitureModel furniture_model = chip_controller.ChipModel.Furniture;

				GameObject root_obj = new GameObject( Define.Furniture.ROOT_NAME );
				root_obj.layer = Define.Layer.INDEX_OBSTACLE;
				root_obj.transform.SetParent( transform, false );
				root_obj.transform.localRotation = Quaternion.identity;
				root_obj.transform.localPosition = chip_controller.transform.position;
				SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFurniture( furniture_model.Id, chip_controller.GetColliderSize(), mBoxColliderRate, root_obj.transform,
					( FurnitureController furniture_controller ) =>
				{
					if ( furniture_controller == null ) return;

					if ( chip_controller == null ) return;

					furniture_controller.FloorChipId = chip_controller.Id;
					furniture_controller.SetRotate( furniture_model.Rotate );
					furniture_controller.SetCollider();
					furniture_controller.SetupCondition( furniture_model );

					// 養蜂箱.
					BeehiveController beehive_controller = null;
					// Furniture whose master category is 19 gets a BeehiveController on its root,
					// loaded from the tile's beehive model. It is created before
					// SetFurnitureCommands so that the beehive commands can receive it.
					if ( furniture_model.Master.Category == 19 )
					{
						beehive_controller = root_obj.gameObject.AddComponent<BeehiveController>();
						beehive_controller.Initialize();
						beehive_controller.SetupCondition( chip_controller.ChipModel.Beehive );
						if ( mRegistBeehiveEventCallback != null )
						{
							mRegistBeehiveEventCallback( beehive_controller );
						}
					}

					SetFurnitureCommands( furniture_controller, chip_controller.ChipModel.Furniture, beehive_controller );
					CheckRegistConnect( furniture_controller, false );

					root_obj.transform.SetParent( chip_controller.transform, true );
					root_obj.transform.localScale = Vector3.one;
				}
				);
			}
		}
		
		// 床or壁の家具はマテリアル変更.
		SetMaterialFurniture( mFloorMaterial, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.FloorFurnitureId );
		// The floor and wall ids come from the current map, which SetupLayoutFloor may have just
		// filled from the warehouse map or from the defaults.
		SetMaterialFurniture( mWallMaterial,  SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.WallFurnitureId );
	}


	/// <summary>
	/// マテリアルを家具に.
	/// </summary>
	void SetMaterialFurniture( Material material, int furniture_id )
	{
		// An id of 0 or less means no texture is assigned. A texture that fails to load leaves the
		// material unchanged.
		if ( material == null || furniture_id <= 0 ) return;

		Texture texture = SingletonMonoBehaviour<FurnitureFactory>.Instance.LoadFurnitureTexture( furniture_id );
		if ( texture != null )
		{
			material.mainTexture = texture;
		}
	}


	/// <summary>
	/// レンジマークにおく家具を更新.
	/// </summary>
	void UpdateFurnitureGhost( int furniture_id, bool forced_update, System.Action<int> created_callback = null )
	{
		// Returning while busy keeps a pending creation callback from finding its ghost replaced.
		if ( mIsBusy ) return;	// 通信中上書きしない.


		//----------------------------------------------------
		// 優先度が高い（ID小さい）占有床から先に処理.
		//----------------------------------------------------
		int most_priority_floor_id = Define.Floor.MAX_FLOOR_ID;
		// The anchor is the smallest id in the footprint; for example, [43,44,53,54] gives 43.
		// This relies on mArrayFloorId being non-empty, and its ids come from SearchOccupyFloor,
		// which keeps only keys of mDicChip.
		for ( int i = 0; i < mArrayFloorId.Length; i++ )
		{			
			if(mArrayFloorId[i] < most_priority_floor_id )
			{
				most_priority_floor_id = mArrayFloorId[ i ];
			}
		}
		FloorChipController chip_controller = mDicChip[ most_priority_floor_id ];

		//----------------------------------------------------


		// レンジマークにおく家具の生成
		if ( mFurnitureGhost == null || forced_update || mBeforeFurnitureGhostId != furniture_id )
		{
			DestroyFurnitureGhost();

			mFurnitureGhost = new GameObject( Define.Furniture.ROOT_NAME );
			mFurnitureGhost.layer = Define.Layer.INDEX_OBSTACLE;
			mFurnitureGhost.transform.SetParent( transform, false );
			mFurnitureGhost.transform.localRotation = Quaternion.identity;
			mFurnitureGhost.transform.localPosition = chip_controller.transform.position;

			// The busy flag and the last id are set before the request, so that UpdateRangeMark
			// and CanPlace see the pending state until the callback clears it.
			mIsBusy = true;
			mBeforeFurnitureGhostId = furniture_id;

			SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFurniture( furniture_id, chip_controller.GetColliderSize(), mBoxColliderRate, mFurnitureGhost.transform,
			( FurnitureController furniture_controller ) =>
			{
				// The flag is cleared first, so a failed creation still releases the lock.
				mIsBusy = false;

				if ( furniture_controller == null ) return;

				furniture_controller.FloorChipId = chip_controller.Id;
				// The rotation is the one SearchOccupyFloor computed from the player's facing when
				// it built this footprint.
				furniture_controller.SetRotate( mRangeMarkRotNum );

				mFurnitureGhost.transform.SetParent( chip_controller.transform, true );
				mFurnitureGhost.transform.localScale = Vector3.one;


				// 養蜂箱.
				var furnitureMasterModel = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(furniture_id);
				// A ghost of category 19 gets its own BeehiveController. PlaceFurnitureSub later
				// reads it from the ghost to build the beehive commands.
				if (furnitureMasterModel.Category == 19 )
				{
					BeehiveController beehive_controller = mFurnitureGhost.gameObject.AddComponent<BeehiveController>();
					beehive_controller.Initialize();
					beehive_controller.SetupCondition( chip_controller.ChipModel.Beehive );
					if ( mRegistBeehiveEventCallback != null )
					{
						mRegistBeehiveEventCallback( beehive_controller );
					}
				}

				if( created_callback != null )
				{
					// When PlaceFurniture had no ghost, this callback is PlaceFurnitureSub, so the
					// placement finishes only after the ghost exists.
					created_callback( furniture_id );
				}

				// 持っているアイテムが変わったので処理を再度行う.
				if( mCanRetry )
				{
					// The retry tests and colours the tiles already in mArrayFloorId for the
					// queued id and forces a rebuild, passing the same created_callback along.
					mCanRetry = false;
					ClearFloorColor();

					if ( IsVacantAll( FurnitureUtility.IsRoad( mNextFurnitureGhostId ) ) )
					{
						SetFloorColor( mArrayFloorId, Color.cyan );
						UpdateFurnitureGhost( mNextFurnitureGhostId, true, created_callback );
					}
					else
					{
						SetFloorColor( mArrayFloorId, Color.red );
						DestroyFurnitureGhost();
					}

					mArrayFloorIdPrev = mArrayFloorId;
				}
			}
			);
		}
		// 位置や角度は常に追従させておく
		else
		{
			// The ghost is detached and re-zeroed before it is re-parented to the new anchor tile,
			// so that the world-position-keeping SetParent starts from a known local pose.
			mFurnitureGhost.transform.SetParent( transform, false );

			mFurnitureGhost.transform.localRotation = Quaternion.identity;
			mFurnitureGhost.transform.localPosition = chip_controller.transform.position;
			
			FurnitureController furniture_controller = mFurnitureGhost.GetComponent<FurnitureController>();
			if ( furniture_controller )
			{
				furniture_controller.FloorChipId = chip_controller.Id;
				furniture_controller.SetRotate( mRangeMarkRotNum );
			}

			mFurnitureGhost.transform.SetParent( chip_controller.transform, true );
			mFurnitureGhost.transform.localScale = Vector3.one;
		}
	}


	/// <summary>
	/// 家具を配置.
	/// </summary>
	bool PlaceFurniture( int furniture_id )
	{
		// 占有床を取得していない.
		if ( mArrayFloorId == null ) return false;

		// 占有床の数が規定値以下.
		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( furniture_id );
		// Placement is refused only when both the current footprint and the previous one are
		// smaller than SizeX*SizeZ; a 2x2 item, for example, needs 4 tiles in at least one of
		// them.
		if ( mArrayFloorId.Length < furniture_master.SizeX * furniture_master.SizeZ &&
			 mArrayFloorIdPrev.Length < furniture_master.SizeX * furniture_master.SizeZ ) return false;

		if ( mFurnitureGhost == null )
		{
			// With no ghost, one is created with a forced update and PlaceFurnitureSub as its
			// callback; with a ghost already present, placement completes at once.
			UpdateFurnitureGhost( furniture_id, true, PlaceFurnitureSub );
		}
		else
		{
			PlaceFurnitureSub( furniture_id );
		}

		if( FurnitureUtility.IsJukebox( furniture_master ) )
		{
			// The weather controller is flagged right away, even when the placement itself
			// finishes later in the creation callback.
			mWeatherController.IsJukeboxSet = true;
		}

		return true;
	}


	/// <summary>
	/// 家具を配置してからの処理をもう１段遅らせたいのでサブメソッドを作成.
	/// </summary>
	void PlaceFurnitureSub( int furniture_id )
	{
		// レンジマークにおいている家具が破棄された場合の処理.
		FurnitureController furniture_controller = mFurnitureGhost.GetComponent<FurnitureController>();
		// A ghost without a FurnitureController cannot become furniture, so it is destroyed and
		// nothing is written to the tiles.
		if ( furniture_controller == null )
		{
			DestroyFurnitureGhost();
			return;
		}

		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( furniture_id );

		//---------------------------------------------------
		// 家具がおかれている床を設置物で上書きする.
		//---------------------------------------------------
		FurnitureModel furniture_model 	= null;
		bool is_road					= false;
		// Only the tile matching the ghost's FloorChipId receives the furniture or road model and
		// the rotation. Every other footprint tile is marked Filled.
		for ( int i = 0; i < mArrayFloorId.Length; i ++ )
		{
			if ( mArrayFloorId[ i ] == furniture_controller.FloorChipId )
			{
				if ( FurnitureUtility.IsRoad( furniture_master ) )
				{
					mDicChip[ mArrayFloorId[ i ] ].ChipModel.SetRoad( furniture_id, mRangeMarkRotNum );
					furniture_model = mDicChip[ mArrayFloorId[ i ] ].ChipModel.Road;
					is_road			= true;
				}
				else
				{
					mDicChip[ mArrayFloorId[ i ] ].ChipModel.SetFurniture( furniture_id, mRangeMarkRotNum );
					furniture_model = mDicChip[ mArrayFloorId[ i ] ].ChipModel.Furniture;
				}
			}
			else
			{
				mDicChip[ mArrayFloorId[ i ] ].ChipModel.SetFilled();
			}

			// SetGroundFlat is a delegate on the chip model, and it is invoked only when it has
			// been assigned.
			if ( mDicChip[ mArrayFloorId[ i ] ].ChipModel.SetGroundFlat != null )
			{
				mDicChip[ mArrayFloorId[ i ] ].ChipModel.SetGroundFlat();

			}
		}
		furniture_controller.SetCollider();
		furniture_controller.PlayPutAnim();

		// 養蜂箱.
		BeehiveController beehive_controller = mFurnitureGhost.GetComponent<BeehiveController>();

		// コマンド付与
		SetFurnitureCommands( furniture_controller, furniture_model, beehive_controller );

		// コネクト登録
		CheckRegistConnect( furniture_controller, is_road );

		// Dropping the reference turns the ghost into the placed furniture, so
		// DestroyFurnitureGhost no longer touches it and the next preview builds a new ghost.
		mFurnitureGhost = null;

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( 8000500 );

		// エフェクト読み出し処理.
		int size = furniture_master.SizeX * furniture_master.SizeZ;
		int effect_id = 0;
		// The effect size comes from the footprint area: below MEDIUM_SIZE gives the small effect,
		// below LARGE_SIZE the medium one, and anything else the large one.
		if( size < Define.Furniture.MEDIUM_SIZE )
		{
			effect_id = (int)Define.Effect.Id.PlaceSmall;
		}
		else if( size < Define.Furniture.LARGE_SIZE )
		{
			effect_id = (int)Define.Effect.Id.PlaceMedium;
		}
		else
		{
			effect_id = (int)Define.Effect.Id.PlaceLarge;
		}

		// The effect is positioned at the furniture's world position once the factory has created
		// it.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create( effect_id, ( EffectController effect ) =>
		{
			effect.SetLocalPosition( furniture_controller.transform.position );
			effect.Play( true, 0.0f );
		}
		, false );
	}


	/// <summary>
	/// 家具へのコマンド付与.
	/// </summary>
	void SetFurnitureCommands( FurnitureController furniture_controller, FurnitureModel furniture_model, BeehiveController beehive_controller )
	{
		ICommand[] commands = null;
		// The furniture's FloorChipId must be a key of mDicChip, or this indexer throws.
		FloorChipController floor_controller = mDicChip[ furniture_controller.FloorChipId ];

		// 家具データがなければ通路のデータを用いる.
		FurnitureMasterModel master = furniture_model != null ? furniture_model.Master : null;
		// A null model or master falls back to the tile's road model, so road furniture gets the
		// default command set unless its master matches another branch.
		if( master == null )
		{
			furniture_model = floor_controller.ChipModel.Road;
			master = furniture_model.Master;
		}

		// 空腰掛.
		if ( master.Type == 2 )
		{
			// The branches are tested in order and the first match wins, so the type checks take
			// precedence over the jukebox check and the category 19 check. Every branch starts
			// with a remove command.
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureGimmickCommand( furniture_model, furniture_controller.FloorChipId, PlayGimmickFurniture ),
				new CustomActionSleepCommand(),
			};
		}
		// 宝箱.
		else if ( master.Type == 3 )
		{
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureGimmickCommand( furniture_model, furniture_controller.FloorChipId, PlayGimmickFurniture ),
				new ChestCommand(),
			};
		}
		// ゲート.
		else if ( master.Type == 9 )
		{
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureGimmickCommand( furniture_model, furniture_controller.FloorChipId, PlayGimmickFurniture ),
				new FurnitureGateCommand( furniture_model, ()=>
				{
					// Both values are checked when the gate command runs, because the furniture
					// may have been destroyed by then.
					if( furniture_controller != null && furniture_model != null )
					{
						furniture_controller.PlayGate( furniture_model );
					}
				}),
			};
		}
		// スピーカー.
		else if ( FurnitureUtility.IsJukebox( master ) )
		{
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureJukeboxCommand( furniture_controller, SetJukeboxBgmIdCallback),
			};

			// セット時に音楽再生がONなら再生
			int jukebox_chip_id = SingletonMonoBehaviour<UserManager>.Instance.User.GetJukeboxFloorChipId();
			// The jukebox plays on creation only when this tile is the recorded jukebox tile and
			// the stored BGM id is not -1.
			if( furniture_controller.FloorChipId == jukebox_chip_id && SingletonMonoBehaviour<UserManager>.Instance.User.GetJukeboxBgmId() != -1 )
			{
				furniture_controller.PlayJukebox();
			}
		}
		// 集音器.
		else if ( master.Type == 12 )
		{
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureGimmickCommand( furniture_model, furniture_controller.FloorChipId, PlayGimmickFurniture ),
			};
		}
		// 養蜂箱.
		else if ( master.Category == 19 )
		{
			// All three beehive commands share the controller passed in, which is null for a
			// category 19 item that got no BeehiveController.
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureBeehiveSetCommand( beehive_controller, furniture_controller.FloorChipId, StartBeekeeping ),
				new FurnitureBeehiveCollectCommand( beehive_controller, furniture_controller.FloorChipId, CollectHoney ),
				new FurnitureBeehiveCheckCommand( beehive_controller ),
			};
		}
		// デフォルト.
		else
		{
			commands = new ICommand[]
			{
				new FurnitureRemoveCommand( master.ItemId, furniture_controller.FloorChipId, RemoveFurniture, floor_controller.ChipModel ),
				new FurnitureGimmickCommand( furniture_model, furniture_controller.FloorChipId, PlayGimmickFurniture ),
			};
		}
		furniture_controller.SetCommand( commands );

		// 椅子には起点を用いる.
		if ( FurnitureUtility.IsChair( master ) )
		{
			// Chairs get an ActionTarget with sit-down, sit and stand-up actions. It is anchored
			// to the ANCHOR_NODE_NAME child of MeshRoot when one exists, and to MeshRoot itself
			// otherwise.
			ActionTarget action_target = furniture_controller.gameObject.AddComponent<ActionTarget>();
			action_target.StartActionId	= Define.Action.Id.SitDown;
			action_target.IdleActionId	= Define.Action.Id.Sit;
			action_target.EndActionId	= Define.Action.Id.StandUp;

			// 専用のノードがあるとする.
			Transform anchor_node = furniture_controller.MeshRoot.Find( Define.Furniture.ANCHOR_NODE_NAME );
			if ( anchor_node )
			{
				action_target.Anchor = anchor_node;
			}
			else
			{
				action_target.Anchor = furniture_controller.MeshRoot;
			}
		}
	}


	/// <summary>
	/// 配置できるかどうかを確認.
	/// </summary>
	bool CanPlace( FloorChipModel floor_chip_model, int furniture_id )
	{
		// 作成中なら更新しない.
		if ( mIsBusy && ! mCanRetry ) return false;

		// While busy without a pending retry, the method returns false and leaves mArrayFloorId
		// untouched. Otherwise mArrayFloorId is recomputed even when the method then returns
		// false, and UpdateRangeMark colours that footprint red.
		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( furniture_id );

		// 設置しているマス目を取得.
		mArrayFloorId = SearchOccupyFloor( floor_chip_model, furniture_id );

		// 家具サイズに満たない場合は false.
		if ( mArrayFloorId.Length < furniture_master.SizeX * furniture_master.SizeZ ) return false;

		// 設置マスがすべて空いているかどうか.
		if ( ! IsVacantAll( FurnitureUtility.IsRoad( furniture_master ) ) ) return false;

		// 通路のある床には集音器を置けない
		if ( floor_chip_model.HasRoad && furniture_master.Type == 12 ) return false;

		// The collector check looks only at the target tile's road, not at the other tiles of the
		// footprint.
		return true;
	}


	/// <summary>
	/// 家具を配置解除.
	/// </summary>
	bool RemoveFurniture( int floor_id )
	{
		if ( mDicChip == null ) return false;

		if ( ! mDicChip.ContainsKey( floor_id ) ) return false;
	
		// 家具がおかれている床を空床に戻す.
		FloorChipController floor_controller = mDicChip[ floor_id ];
		// GetComponentsInChildren finds controllers at any depth under the tile. When the tile
		// holds both a road and furniture, the first controller not tagged "Road" is chosen.
		FurnitureController[] furniture_controller_s = floor_controller.gameObject.GetComponentsInChildren<FurnitureController>();
		if ( furniture_controller_s.Length == 0 ) return false;
		FurnitureController furniture_controller = furniture_controller_s[ 0 ];
		if ( furniture_controller_s.Length >= 2 )
		{
			foreach ( FurnitureController i in furniture_controller_s )
			{
				if ( ! i.gameObject.CompareTag( "Road" ) )
				{
					furniture_controller = i;
					break;
				}
			}
		}

		// Furniture is removed before the road. The road model is used, with is_road set, only
		// when the tile has no furniture master.
		FurnitureModel furniture_model = floor_controller.ChipModel.Furniture;
		FurnitureMasterModel furniture_master = furniture_model != null ? furniture_model.Master : null;		
		bool is_road					= false;
		if( furniture_master == null )
		{
			furniture_model = floor_controller.ChipModel.Road;
			furniture_master = furniture_model != null ? furniture_model.Master : null;
			is_road = true;
		}

		if( furniture_model == null )
		{
			return false;
		}

		// 家具のサイズに応じて床の空床を変更する.
		int size_x;
		int size_z;
		// An odd rotation swaps the axes; for example, a 2x3 item with rotation 1 clears 3 tiles
		// in x and 2 tiles in z.
		if ( furniture_model.Rotate % 2 == 0 )
		{
			size_x = furniture_master.SizeX;
			size_z = furniture_master.SizeZ;
		}
		else
		{
			size_x = furniture_master.SizeZ;
			size_z = furniture_master.SizeX;
		}
		// Clearing runs from the tile in +x and +z, and ids outside mDicChip are skipped. For
		// example, tile vector (4,0,7) with a 3x2 size clears x 4..6 and z 7..8.
		for ( int x = 0; x < size_x; x ++ )
		{
			for ( int z = 0; z < size_z; z ++ )
			{
				Vector3 vec = FurnitureUtility.ToFloorVec( floor_id );
				vec.x += x;
				vec.z += z;
				int id = FurnitureUtility.ToFloorId( vec );
				if ( ! mDicChip.ContainsKey( id ) ) continue;
				mDicChip[ id ].ChipModel.SetVacant( is_road );
			}
		}

		// The connection is removed while the controller still holds its FloorChipId and Id.
		CheckRemoveConnect( furniture_controller, is_road );


		// 養蜂箱なら飾りを削除する.
		BeehiveController beehive_controller = floor_controller.gameObject.GetComponentInChildren<BeehiveController>();
		if ( beehive_controller != null )
		{
			beehive_controller.RemoveEffect();
			Destroy( beehive_controller.gameObject );
		}

		if ( mCollisionClearFunc != null )
		{
			mCollisionClearFunc();
		}

		// スピーカーを撤去したらBGMを更新
		if( FurnitureUtility.IsJukebox( furniture_controller.Id ) )
		{
			int jukebox_chip_id = SingletonMonoBehaviour<UserManager>.Instance.User.GetJukeboxFloorChipId();
			// 一番最後に設定したスピーカーをはがした
			if( jukebox_chip_id == floor_id )
			{
				// BGM再生状態をなくす
				SetJukeboxBgmIdCallback(-1, -1);
				// 常駐BGMに変更
				mWeatherController.UpdateBgm(false);
			}		
		}

		// スピーカーが設置されていなければフラグを下ろす
		if( ! IsJukeboxSetting() )
		{
			// The check reads the map's chip models, which were vacated above.
			mWeatherController.IsJukeboxSet = false;			
		}

		// Unity defers Destroy to the end of the frame, so the controller's data stays readable
		// within this call.
		Destroy( furniture_controller.gameObject );
		return true;
	}


	/// <summary>
	/// ギミック家具を再生.
	/// </summary>
	bool PlayGimmickFurniture( int floor_id )
	{
		if ( mDicChip == null ) return false;

		if ( ! mDicChip.ContainsKey( floor_id ) ) return false;
	
		FloorChipController floor_controller = mDicChip[ floor_id ];
		// The model comes from the tile's Furniture slot, so a tile holding only a road returns
		// false.
		FurnitureController furniture_controller = floor_controller.gameObject.GetComponentInChildren<FurnitureController>();
		FurnitureModel furniture_model = floor_controller.ChipModel.Furniture;
		if ( furniture_controller == null || furniture_model == null ) return false;

		furniture_controller.PlayGimmick( furniture_model );
		return true;
	}


	/// <summary>
	/// 養蜂開始.
	/// </summary>
	bool StartBeekeeping( int floor_id )
	{
		if ( mDicChip == null ) return false;

		if ( ! mDicChip.ContainsKey( floor_id ) ) return false;
	
		// データのセットと演出.
		FloorChipController floor_controller = mDicChip[ floor_id ];
		// Beekeeping needs both the scene controller and the tile's beehive model. The callback is
		// notified only after the start succeeds.
		BeehiveController beehive_controller = floor_controller.gameObject.GetComponentInChildren<BeehiveController>();
		BeehiveModel beehive_model = floor_controller.ChipModel.Beehive;
		if ( beehive_controller == null || beehive_model == null ) return false;

		beehive_controller.StartBeekeeping( beehive_model );

		if ( mRegistBeehiveEventCallback != null )
		{
			mRegistBeehiveEventCallback( beehive_controller );
		}
		return true;
	}


	/// <summary>
	/// 蜂蜜回収.
	/// </summary>
	bool CollectHoney( int floor_id )
	{
		if ( mDicChip == null ) return false;

		if ( ! mDicChip.ContainsKey( floor_id ) ) return false;
	
		// データのセットと演出.
		FloorChipController floor_controller = mDicChip[ floor_id ];
		// Collecting honey needs only the controller; the beehive model is not read here.
		BeehiveController beehive_controller = floor_controller.gameObject.GetComponentInChildren<BeehiveController>();
		if ( beehive_controller == null ) return false;

		beehive_controller.CollectHoney();

		if ( mRegistBeehiveEventCallback != null )
		{
			mRegistBeehiveEventCallback( beehive_controller );
		}
		return true;
	}


	/// <summary>
	/// 指定した床から、家具のサイズで占有する床を取得.
	/// </summary>
	int[] SearchOccupyFloor( FloorChipModel floor_chip_model, int furniture_id )
	{
		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( furniture_id );

		// 使用マスの配列.
		List<Vector3> array = new List<Vector3>();
		// Builds one (x,0,z) offset per footprint cell; a 2x3 item yields 6 offsets.
		for ( int x = 0; x < furniture_master.SizeX; x ++ )
		{
			for ( int z = 0; z < furniture_master.SizeZ; z ++ )
			{
				array.Add( new Vector3( x, 0, z ) );
			}
		}

		// 角度を使用マスにも適用.
		Vector3 player_forward = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation * Vector3.forward;
		// The player's forward is turned -90 degrees about up. That same vector rotates the
		// offsets and sets mRangeMarkRotNum, so the footprint and the ghost's rotation agree.
		player_forward = Quaternion.AngleAxis( -90, Vector3.up ) * player_forward;
		Vector3[] array_rotate = GroundUtility.RotateRange( array.ToArray(), player_forward );
		mRangeMarkRotNum = FurnitureRotateNum( player_forward );

		// センター位置からのオフセットを加算.
		Vector3 floor_id_vec = FurnitureUtility.ToFloorVec( floor_chip_model.Id );
		// Integer division gives a shift of 1 for SizeZ 3 or 4 and 0 for SizeZ 1. The rotation
		// number picks the axis and sign; for example, rotation 0 moves a base at z=10 to z=9.
		int offset = ( furniture_master.SizeZ - 1 ) / 2;
		switch ( mRangeMarkRotNum )
		{
			case 0:
				floor_id_vec.z -= offset;
			break;
			case 1:
				floor_id_vec.x -= offset;
			break;
			case 2:
				floor_id_vec.z += offset;
			break;
			case 3:
				floor_id_vec.x += offset;
			break;
		}

		// 使用マス.
		List<int> using_floor_id = new List<int>();
		for ( int i = 0; i < array_rotate.Length; i ++ )
		{
			// Ids not in mDicChip are dropped, so the result can be shorter than SizeX*SizeZ;
			// callers compare the length against that product.
			int tmp_id = FurnitureUtility.ToFloorId( array_rotate[ i ] + floor_id_vec );
			if ( ! mDicChip.ContainsKey( tmp_id ) ) continue;

			using_floor_id.Add( tmp_id );
		}

		return using_floor_id.ToArray();
	}


	/// <summary>
	/// 設置面がすべて空いているかどうかを確認.
	/// </summary>
	bool IsVacantAll( bool is_set_road )
	{
		if ( mDicChip == null ) return false;

		if ( mArrayFloorId == null ) return false;
		for ( int i = 0; i < mArrayFloorId.Length; i ++ )
		{
			// Every tile must be Vacant, and road placement additionally rejects tiles that
			// already have a road. A non-road item can therefore go on a Vacant tile that carries
			// a road.
			if ( mDicChip[ mArrayFloorId[ i ] ].ChipModel.Type != Define.Floor.TypeEnum.Vacant ) return false;
			if ( is_set_road && mDicChip[ mArrayFloorId[ i ] ].ChipModel.HasRoad ) return false;
		}
		return true;
	}


	/// <summary>
	/// 対象の色を変更.
	/// </summary>
	void SetFloorColor( int[] array_floor_id, Color color )
	{
		if ( array_floor_id == null ) return;
		if ( mListFloorPanel == null ) return;

		// 生成数が足りないなら生成.
		if ( mListFloorPanel.Count < array_floor_id.Length )
		{
			// The pool only grows, by the shortfall; it never shrinks.
			int num = array_floor_id.Length - mListFloorPanel.Count;
			for ( int i = 0; i < num; i ++ )
			{
				GameObject floor_panel = SingletonMonoBehaviour<FurnitureFactory>.Instance.CreateFloorPanel( transform, Vector3.zero, Vector3.one );
				mListFloorPanel.Add( floor_panel.GetComponent<MeshRenderer>() );
			}
		}

		// 色情報初期化.
		ClearFloorColor();

		// 色を変える.
		for ( int i = 0; i < array_floor_id.Length; i++ )
		{
			// Panel i is tied to footprint index i, so an id missing from mDicChip leaves its
			// panel hidden.
			if ( ! mDicChip.ContainsKey( array_floor_id[ i ] ) ) continue;

			mListFloorPanel[ i ].enabled = true;
			mListFloorPanel[ i ].material.color = color; 
			mListFloorPanel[ i ].transform.localPosition = mDicChip[ array_floor_id[ i ] ].transform.position + Define.Floor.PANEL_OFFSET;

			// The panel size is the tile's collider size times the root scale; for example, 1.0
			// with a root scale of 2 gives 2.
			float scale = mDicChip[ array_floor_id[ i ] ].GetColliderSize() * mRootScale;
			mListFloorPanel[ i ].transform.localScale = Vector3.one * scale;
		}
	}


	/// <summary>
	/// 床の色情報をクリア.
	/// </summary>
	void ClearFloorColor()
	{
		if ( mListFloorPanel == null ) return;

		for ( int i = 0; i < mListFloorPanel.Count; i ++ )
		{
			// Panels are only disabled, not moved or destroyed, and the pool is reused on the next
			// colouring.
			mListFloorPanel[ i ].enabled = false;
		}
	}


	/// <summary>
	/// コネクト登録.
	/// </summary>
	/// <param name="furniture_controller"></param>
	void CheckRegistConnect( FurnitureController furniture_controller, bool is_road )
	{
		if ( mFurnitureConnectChecker == null ) return;

		// Non-connector furniture is ignored. Roads and other furniture go into separate
		// registries, both keyed by the tile id.
		if ( furniture_controller.IsConnector() )
		{
			if( is_road )
			{
				mFurnitureConnectChecker.RegistRoadConnector( furniture_controller.FloorChipId, furniture_controller.Id, furniture_controller.gameObject );
			}
			else
			{
				mFurnitureConnectChecker.RegistConnector( furniture_controller.FloorChipId, furniture_controller.Id, furniture_controller.gameObject );
			}
		}
	}


	/// <summary>
	/// コネクト登録解除.
	/// </summary>
	/// <param name="furniture_controller"></param>
	void CheckRemoveConnect( FurnitureController furniture_controller, bool is_road )
	{
		if ( mFurnitureConnectChecker == null ) return;

		// The removal is keyed only by the tile id, so it mirrors CheckRegistConnect's choice of
		// road or non-road registry.
		if ( furniture_controller.IsConnector() )
		{
			if( is_road )
			{
				mFurnitureConnectChecker.RemoveRoadConnector( furniture_controller.FloorChipId );
			}
			else
			{
				mFurnitureConnectChecker.RemoveConnector( furniture_controller.FloorChipId );
			}
		}
	}


	/// <summary>
	/// 家具の回転番号を取得.
	/// </summary>
	int FurnitureRotateNum( Vector3 dir )
	{
		// Rotates the diagonal (1,0,1) by dir and classifies the result by quadrant: x>0 and z>0
		// gives 0, x>0 alone gives 1, z>0 alone gives 3, and anything else gives 2. A zero
		// component counts as not positive.
		Vector3 dir1 = Vector3.right + Vector3.forward;
		Vector3 dir2 = GroundUtility.RotateRange( new Vector3[] { dir1 }, dir )[ 0 ];
		if ( dir2.x > 0 && dir2.z > 0 )
		{
			return 0;
		}
		else if ( dir2.x > 0 )
		{
			return 1;
		}
		else if ( dir2.z > 0 )
		{
			return 3;
		}
		else
		{
			return 2;
		}
	}


	/// <summary>
	/// レンジマークに関わる情報を初期化.
	/// </summary>
	void ClearRangeMark()
	{
		// While busy, nothing is cleared, so the pending creation callback still finds the ghost
		// and mArrayFloorId it needs.
		if ( mIsBusy ) return;
		
		DestroyFurnitureGhost();
		ClearFloorColor();
		mArrayFloorId		= null;
		mArrayFloorIdPrev	= null;
	}


	/// <summary>
	/// 画面上で作成している家具の破棄.
	/// </summary>
	void DestroyFurnitureGhost()
	{
		// While busy, the pending callback still re-parents and configures this ghost, so it must
		// stay alive.
		if ( mIsBusy ) return;

		if ( mFurnitureGhost == null ) return;
		GameObject furniture_ghost = mFurnitureGhost;
		// The field is cleared before Destroy because Unity destroys at the end of the frame;
		// clearing it lets null checks in the same frame already treat the ghost as gone.
		mFurnitureGhost = null;	// あえてnullにしている.
		Destroy( furniture_ghost );

	}


	/// <summary>
	/// 初期家具の配置.
	/// </summary>
	void SetDefaultFurnitureData()
	{
		// 初期床の配置.
		SetDefaultFurnitureDataSub( Define.Furniture.DEFAULT_FLOOR_ID_01, Define.Furniture.DEFAULT_FURNITURE_ID_01, 1 );
		// Both default items use rotation 1. They are written into the tile models before
		// SetupLayoutFloor stores the chips on the map.
		SetDefaultFurnitureDataSub( Define.Furniture.DEFAULT_FLOOR_ID_02, Define.Furniture.DEFAULT_FURNITURE_ID_02, 1 );

		// 初期の壁と床.
		SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetWallFurnitureId( Define.Furniture.DEFAULT_WALL_FURNITURE_ID );
		SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.SetFloorFurnitureId( Define.Furniture.DEFAULT_FLOOR_FURNITURE_ID );
	}

	/// <summary>
	/// 初期家具の配置　サブ.
	/// </summary>
	void SetDefaultFurnitureDataSub( int floor_id, int furniture_id, int rot_num )
	{
		FurnitureMasterModel furniture_master = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture( furniture_id );

		int size_x;
		int size_z;
		// An odd rotation swaps the axes as in RemoveFurniture. The base tile gets the furniture
		// model, and every other cell is marked Filled. Every cell of the footprint must exist in
		// mDicChip, or the indexer throws.
		if ( rot_num % 2 == 0 )
		{
			size_x = furniture_master.SizeX;
			size_z = furniture_master.SizeZ;
		}
		else
		{
			size_x = furniture_master.SizeZ;
			size_z = furniture_master.SizeX;
		}

		for ( int x = 0; x < size_x; x ++ )
		{
			for ( int z = 0; z < size_z; z ++ )
			{
				if ( x == 0 && z == 0 )
				{
					mDicChip[ floor_id ].ChipModel.SetFurniture( furniture_id, rot_num );
				}
				else
				{
					Vector3 vec = FurnitureUtility.ToFloorVec( floor_id );
					vec.x += x;
					vec.z += z;
					mDicChip[ FurnitureUtility.ToFloorId( vec ) ].ChipModel.SetFilled();
				}
			}
		}
	}

	public bool IsJukeboxSetting()
	{
		// Reads the map's chip models rather than the scene, and checks only the Furniture slot,
		// so roads are never counted.
		FloorChipModel[] floor_chip_model = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.FloorChips;
		if ( floor_chip_model == null || floor_chip_model.Length == 0 ) return false;


		for( int i = 0; i < floor_chip_model.Length; i++ )
		{
			FurnitureModel furniture_model = floor_chip_model[ i ].Furniture;
			FurnitureMasterModel master = furniture_model != null ? furniture_model.Master : null;

			// スピーカ
			if ( FurnitureUtility.IsJukebox( master ) )
			{
				return true;
			}
		}

		return false;
	}

	public void SetJukeboxBgmIdCallback(int chip_id, int bgm_id)
	{
		// The choice is recorded on the user first, and then every speaker in the scene is
		// updated: bgm_id -1 stops all of them, and any other id plays only the speaker on
		// chip_id. For example, (12, 5) plays the speaker on tile 12 and stops the rest.
		int map_id = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
		SingletonMonoBehaviour<UserManager>.Instance.User.AddJukeboxBgmId( map_id, chip_id, bgm_id );

		bool isOff = (bgm_id == -1);

		// チップIDと音楽IDを登録する
		foreach ( KeyValuePair<int, FloorChipController> chips in mDicChip )
		{
			FloorChipController floor_controller = chips.Value;
			// The first speaker FurnitureController under each tile is checked, so a road under
			// a speaker is skipped.
			FurnitureController furniture_controller = floor_controller.gameObject.GetComponentsInChildren<FurnitureController>().FirstOrDefault( c => FurnitureUtility.IsJukebox( c.Id ) );
			if ( furniture_controller != null && FurnitureUtility.IsJukebox( furniture_controller.Id ))
			{
				if(isOff)
				{
					furniture_controller.StopJukebox();
				}
				else if( chips.Key == chip_id )
				{
					// 設定したスピーカーだけ音楽を再生					
					furniture_controller.PlayJukebox();
				}
				else
				{
					furniture_controller.StopJukebox();
				}
			}
		}
	}

	//=========================================================================
	// データ
	//=========================================================================
	// 外部設定の値.
	[SerializeField] float mBoxColliderRate;	// 家具のBoxCollider補正値.
	/// <summary>
	/// Receives the jukebox flag and the BGM switch when speakers are placed or removed.
	/// </summary>
	[SerializeField]
	WeatherController		mWeatherController;

	GameObject				mFloorRoot;					// 床タイルの親.
	/// <summary>
	/// Filled during setup, and cleared only at the start of SetupFloors.
	/// </summary>
	Dictionary< int, FloorChipController > mDicChip;	// 床のコントローラー.
	Material				mFloorMaterial;				// 床のマテリアル.
	Material				mWallMaterial;				// 壁のマテリアル.
	GameObject				mFurnitureGhost;			// レンジマークに置く家具.
	List< MeshRenderer >	mListFloorPanel;			// 床の色の管理.
	FurnitureConnectChecker	mFurnitureConnectChecker;	// 家具のコネクトチェック.
	/// <summary>
	/// Takes a value from 0 to 3 from FurnitureRotateNum, and is rewritten on each
	/// SearchOccupyFloor call.
	/// </summary>
	int						mRangeMarkRotNum;			// RangeMarkの向き(0は南を向いてる)
	/// <summary>
	/// Written by CanPlace, and reset to null by ClearRangeMark.
	/// </summary>
	int[]					mArrayFloorId;				// 占有床の情報.
	int[]					mArrayFloorIdPrev;			// 占有床の情報(ひとつ前)
	float					mRootScale;					// チップ親オブジェクトのスケール.

	/// <summary>
	/// True from the CreateFurniture request in UpdateFurnitureGhost until its callback runs.
	/// </summary>
	bool					mIsBusy;					// 家具生成が忙しい(trueなら生成中).
	bool					mIsUpdate;					// レンジマーク更新中(true更新中).
	int						mBeforeFurnitureGhostId;	// UpdateFurnitureGhostで前回読み込んだ家具のID.
	int						mNextFurnitureGhostId;		// UpdateFurnitureGhostで生成中に読み込んだ家具のID.
	bool					mCanRetry;					// 作成中に別の家具に変わった場合にtrueにして次に読み込む、.

	System.Action			mCollisionClearFunc;				// コリジョンを全て削除するためのコールバック.
	System.Action< BeehiveController > mRegistBeehiveEventCallback;	// 養蜂箱ローテコールバック.
}

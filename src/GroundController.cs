/*
 * Builds and drives the tile layer of the current map. SetupGrounds destroys the old ground
 * object, asks the factory for a new one, pairs each area model with a creator component by index,
 * attaches a chip controller to every child tile and stores the chips per area id in mChips. Each
 * chip receives UpdateGrounds, ExecuteCommandsInRange and the two public events as callbacks, so
 * later tile actions flow back through this controller. UpdateRangeMark reuses a pool of mark
 * objects, first filled in Awake and grown on demand, to show the targeted tile and, for charged
 * commands, the tiles within reach. Handlers should be subscribed to the events before
 * SetupGrounds runs.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;

//=========================================
// Ground系を総括して制御するクラス
//=========================================
public class GroundController : MonoBehaviour {
    // 地面のルート
    private GameObject mGroundRoot;

    // マップ配置情報
    private Dictionary<int, List<GroundChipController>> mChips = new Dictionary<int, List<GroundChipController>>();

    // 範囲マークのリスト
    private List<GameObject> mRangeMarks = new List<GameObject> ();

    // 採取生成ハンドラー
    public event Action SpawnedGatheringCallback;

    // マップ移動ハンドラー
    public event Action<WarpPointModel, bool, Action> MovingMapCallback;

    //-----------------
    // Public
    //-----------------
    // 地面のルート
    public GameObject GroundRoot
    {
        get { return mGroundRoot; }
    }

    //=========================================
    // 地面の情報を初期化する
    //=========================================
    public void SetupGrounds() {
        // 整理
        Destroy (mGroundRoot);
        // mChips must be cleared before rebuilding, because SetupGroundChips fills it with
        // Dictionary.Add, which throws on an area id that is already present.
        mChips.Clear ();

        // Maps without ground stop here with mChips empty, so UpdateGrounds and
        // GetAllFurnitureNavMeshObstacle then iterate over nothing.
        if (false == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Master.HasGround) {
            return;
        }

        // 地面のルート取得
        mGroundRoot = SingletonMonoBehaviour<GroundFactory>.Instance.CreateGround (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, transform);
        // A null root from the factory likewise leaves mChips empty and creates no chips.
        if (null == mGroundRoot) {
            return;
        }

        // ユーザーデータから対象マップのエリア情報を取得
        GroundAreaModel[] areas = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.GroundAreas;
        // Creators are returned in hierarchy order, and from here on areas[i] is paired with
        // creators[i]. The order of creator objects under the root therefore decides which area
        // each one builds.
        GroundAreaCreator[] creators = mGroundRoot.GetComponentsInChildren<GroundAreaCreator> ();        

        // エリアとエリア作成クラスの数が違う場合は、マイニング状況に応じて自動設定する
        if (null == areas || areas.Length != creators.Length) {
            // When the saved areas are missing, or their count differs from the creators (for
            // example 2 saved areas against 3 creators), a fresh set is derived from the current
            // map, the map above it and the creators.
            MapModel map = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap;
            MapModel upper_map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map.Master.UpperMapId);
            areas = GroundUtility.InitializeGroundAreas(map, upper_map, creators);
        }

        // 地面のマス生成
        SetupGroundChips(areas, creators);
    }

    //=========================================
    // 範囲マークの更新
    //=========================================
    public void UpdateRangeMark(ICommandHolderObject[] collided_objs = null, bool can_execute_in_range = false, int charge_num = 0) {
        // All marks are hidden first. Whichever return below is taken, only the marks activated
        // after this point stay visible.
        DiactivateRangeMarks ();

        // 検出した地面オブジェを取得
        ICommandHolderObject obj = GroundUtility.SelectGround (collided_objs);
        // If nothing is selected among the collided objects, every mark stays hidden.
        if (null == obj) {
            return;
        }

        // Holders that are not chips pass this check and still get the single mark. Chips can
        // refuse the mark through CanActivateRangeMark.
        GroundChipController chip = obj as GroundChipController;
        if (null != chip && !chip.CanActivateRangeMark()) {
            return;
        }

        // 自身の対象地マス位置へ
        mRangeMarks [0].transform.localPosition = obj.LocalPosition;
        // Mark 0 is reserved for the targeted object itself; range tiles use marks from index 1
        // upward.
        SystemUtility.Activate (mRangeMarks [0]);

        // 範囲内の地面対象でない場合は抜ける
        if (false == can_execute_in_range || 0 == charge_num) {
            return;
        }

        // 範囲マーク算出
        Vector3 diff = obj.LocalPosition - SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position;

        // The area is found through the farm map named by the chip's MapId and is indexed by its
        // AreaId, so AreaId must be a valid index into that map's GroundAreas.
        GroundAreaModel map_area = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(chip.GroundModel.MapId).GroundAreas[chip.GroundModel.AreaId];
        // The range offsets for the charge level are rotated using the offset from the player to
        // the tile. They are then resolved against the GroundSizeX by GroundSizeZ grid around the
        // chip's ground Id. ExecuteCommandsInRange performs the same computation, so the marks
        // match the tiles that are acted on.
        GroundModel[] grounds = GroundUtility.SelectGroundsInRange(map_area.Grounds, map_area.GroundSizeX, map_area.GroundSizeZ, chip.GroundModel.Id, GroundUtility.RotateRange(Define.Ground.GetRange(charge_num), diff));
        for (int i = 0; i < grounds.Length; i++) {
            // grounds[i] goes to mark i + 1 because mark 0 is the target. For example, with 5
            // pooled marks and 6 range tiles, tiles 0 to 3 reuse marks 1 to 4, and tiles 4 and 5
            // get new marks that stay in the pool for later calls.
            if (i + 1 < mRangeMarks.Count) {
                // 自身以外のマスの対象地マス位置へ
                SetRangeMarkPosition (mRangeMarks[i + 1], grounds[i].Position);
            } else {
                // 必要な範囲マークが足りない場合は生成
                CreateRangeMark (grounds[i].Position);
            }
        }
    }

    //=========================================
    // 作物などの地面状態を更新する
    //=========================================
    public void UpdateGrounds() {
        foreach (List<GroundChipController> chips in mChips.Values) {
            for (int i = 0; i < chips.Count; i++) {
                // Inactive or disabled chips are not refreshed. This method is also handed to
                // every chip as a callback, so a single chip can trigger a refresh of all of them.
                if (false == chips[i].isActiveAndEnabled) {
                    continue;
                }
                chips[i].UpdateGround ();
            }
        }
    }

    //=========================================
    // 初期化
    //=========================================
    private void Awake() {
        // 範囲マークを生成しておく
        Vector3[] range = Define.Ground.GetRange (3);
        // The pool is presized for charge level 3, with one mark per range offset plus one for the
        // target tile, and all marks start hidden. Larger ranges are covered later by
        // UpdateRangeMark creating more marks.
        for (int i = 0; i < range.Length + 1; i++) {
            CreateRangeMark (Vector3.zero);
        }
        DiactivateRangeMarks ();
    }

    //=========================================
    // 地面チップを生成する
    //=========================================
    private void SetupGroundChips(GroundAreaModel[] areas, GroundAreaCreator[] creators) {
        for (int i = 0; i < areas.Length; i++) {
            // Area i's tile count must equal the child count of creators[i], because
            // CreateGroundChips maps grounds[j] onto child j one for one.
            if (areas[i].Grounds.Length != creators [i].transform.childCount) {
                // エリア情報と作成時の数が違う場合は、エリア情報もマイニング状況に応じて再度自動設定する
                // マイニング状況の変更などでエリアを抜けたときに処理される
                MapModel map = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap;
                MapModel upper_map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map.Master.UpperMapId);
                areas = GroundUtility.InitializeGroundAreas(map, upper_map, creators);
                // The restart only happens after regeneration; areas added before the mismatch are
                // cleared so the recursive call can add them again.
                mChips.Clear ();
                // The restart begins again from area 0 with the regenerated areas. It returns only
                // once a pass finds every area matching its creator.
                SetupGroundChips(areas, creators);
                return;
            }
            // Keys are area ids, so an area id repeated in areas would make Add throw.
            mChips.Add (areas[i].Id, CreateGroundChips (areas[i].Grounds, creators[i].transform));
        }
    }

    //=========================================
    // 地面チップの情報を足して地面化する
    //=========================================
    private List<GroundChipController> CreateGroundChips(GroundModel[] grounds, Transform area_root)
    {
        List<GroundChipController> chips = new List<GroundChipController> ();
        for (int i = 0; i < grounds.Length; i++) {
            // Children are used by index, so model tile j becomes the chip on child j. The
            // returned list keeps that order, and ExecuteCommandsInRange relies on it when it
            // indexes chips by ground Id.
            GroundChipController chip = area_root.GetChild (i).gameObject.AddComponent<GroundChipController>();
            // The events are passed as their current delegate values. Handlers subscribed after
            // this call are therefore not seen by these chips.
            chip.Initialize(grounds[i], SpawnedGatheringCallback, UpdateGrounds, ExecuteCommandsInRange, MovingMapCallback);
            chips.Add (chip);
        }
        return chips;
    }

    //=========================================
    // 範囲内のマスのコマンドをまとめて実行する
    //=========================================
    private void ExecuteCommandsInRange(GroundModel ground, int charge_num, Type type) {
        // 範囲算出
        Vector3 diff = ground.Position - SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position;
        // This repeats UpdateRangeMark's range computation, keyed by the acting ground instead of
        // a selected chip.
        GroundAreaModel map_area = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(ground.MapId).GroundAreas[ground.AreaId];
        GroundModel[] grounds = GroundUtility.SelectGroundsInRange(map_area.Grounds, map_area.GroundSizeX, map_area.GroundSizeZ, ground.Id, GroundUtility.RotateRange(Define.Ground.GetRange(charge_num), diff));

        // 範囲内のコマンド一覧を取得
        List<ICommand> command_lists = new List<ICommand> ();
        for (int i = 0; i < grounds.Length; i++) {
            // コマンド取得
            ICommand[] commands = SystemUtility.GetValue (mChips, grounds [i].AreaId)[grounds [i].Id].Commands;

            // The chip is looked up by area id and then by ground Id used as a list index, which
            // assumes each ground's Id equals its position in the area's Grounds array. Chips that
            // have no commands are skipped.
            if (null == commands) {
                continue;
            }

            // 該当するものを一つに足す
            for (int j = 0; j < commands.Length; j++) {
                // Commands from all tiles are gathered first and run afterwards, so running one
                // does not change which commands were collected from the other tiles.
                command_lists.Add (commands [j]);
            }
        }

        // 一括実行
        for (int i = 0; i < command_lists.Count; i++) {
            // 実行型のみ実行
            if (type == command_lists [i].GetType ()) {
                // Only commands whose runtime type exactly equals type are run; for example, a
                // cultivate command passes typeof(GroundCultivateCommand), and a subclass would
                // not match. Each one runs with the same charge_num.
                command_lists [i].ExecuteAtOnce(charge_num);
            }
        }
    }

    //=========================================
    // 範囲マークを指定した位置に設定する
    //=========================================
    private void SetRangeMarkPosition(GameObject mark, Vector3 pos) {
        SystemUtility.Activate (mark);
        mark.transform.localPosition = pos;
    }

    //=========================================
    // 範囲マークの作成
    //=========================================
    private void CreateRangeMark(Vector3 pos) {
        GameObject mark = SingletonMonoBehaviour<GroundFactory>.Instance.CreateGroundRangeMark ();
        // When the factory returns no mark, the pool does not grow.
        if (null == mark) {
            return;
        }
        // Parenting with worldPositionStays false keeps the prefab's local values, so the scaling
        // below and every later localPosition are relative to this controller.
        mark.transform.SetParent (transform, false);
        // The scale is multiplied rather than set, so the prefab's own scale is kept and then
        // enlarged by the grid size.
        mark.transform.localScale *= Define.Ground.GRID_SIZE;
        SetRangeMarkPosition (mark, pos);
        mRangeMarks.Add (mark);
    }

    //=========================================
    // 範囲マークの非アクティブ化
    //=========================================
    private void DiactivateRangeMarks() {
        for (int i = 0; i < mRangeMarks.Count; i++) {
            SystemUtility.Deactivate (mRangeMarks [i]);
        }
    }

    //=========================================
    // 家具のNavMeshObstacleを取得
    //=========================================
    public NavMeshObstacle[] GetAllFurnitureNavMeshObstacle()
    {
        List<NavMeshObstacle> re = new List<NavMeshObstacle>();
        foreach (KeyValuePair<int, List<GroundChipController>> pair in mChips)
        {
            foreach (GroundChipController chipController in pair.Value)
            {
                // Only the first FurnitureController under each chip is used, and every
                // NavMeshObstacle beneath that furniture is collected.
                FurnitureController f = chipController.gameObject.GetComponentInChildren<FurnitureController>();
                if (f != null)
                {
                    NavMeshObstacle[] obs = f.gameObject.GetComponentsInChildren<NavMeshObstacle>();
                    foreach (var ob in obs)
                    {
                        re.Add(ob);
                    }
                }
            }
        }
        // Chips without furniture add nothing, and with no chips the result is an empty array.
        return re.ToArray();
    }
}

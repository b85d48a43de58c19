/*
 * Holds the saved state of one map: ground areas, floor chips, obstacles, gathering and dig
 * points, the visit flag and a limited season. For mines it also holds the reached floor, the hole
 * leading down and the rope index. Static data is fetched lazily from MasterManager through Master
 * and Mine and cached in unserialized fields, so every derived property needs the manager loaded.
 * Setup fills the point arrays on the first visit. SetupGroundAreas and ProgressMineFloor draw a
 * random hole and hang a rope under the previous hole. Daily calls wet, dry, respawn and reset the
 * stored models in place.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class MapModel : INullableModel {
    [SerializeField] private int mId;
    [SerializeField] private GroundAreaModel[] mGroundAreas;
    [SerializeField] private FloorChipModel[] mFloorChips;
    [SerializeField] private int mFloorFurnitureId;
    [SerializeField] private int mWallFurnitureId;
    [SerializeField] private ObstacleModel[] mObstacles;
    [SerializeField] private GatheringModel[] mGatherings;
    /// <summary>
    /// Daily gatherings live apart from mGatherings; Gatherings joins the two, and
    /// RespawnGatherings resets and clears this list on every call.
    /// </summary>
    [SerializeField] private List<GatheringModel> mDailyGatherings = new List<GatheringModel>();
    [SerializeField] private DigPointModel[] mDigs;
    [SerializeField] private bool mIsVisited;

    /// <summary>
    /// The floor number is 1-based: floor 1 maps to Mine.FirstFloorId in MineFloor.
    /// </summary>
    [SerializeField] private int mArrivalMineFloor = 1;   // 鉱山到達フロア.
    /// <summary>
    /// A value of -1 means no hole or no rope; otherwise both values index MineArea.Grounds.
    /// </summary>
    [SerializeField] private int mHoleIndex = -1;         // 次の階へ繋がる穴.
    [SerializeField] private int mRopeIndex = -1;         // 垂れ下がったロープ.

    [SerializeField] private Define.Time.SeasonEnum mLimitedSeason = Define.Time.SeasonEnum.None;

    /// <summary>
    /// These fields are not serialized, so after loading they start null and are refilled on first
    /// access; mName is rewritten on every read of Name.
    /// </summary>
    private MapMasterModel mMaster = null;  // マスター.
    private string mName = null;
    private MineMasterModel mMine = null;

    // コンストラクタ.
    public MapModel(int id) {
        mId = id;
    }

    // mIdのアクセサ.
    public int Id {
        get { return mId; }
    }

    // マップグラウンドのアクセサ.
    public GroundAreaModel[] GroundAreas {
        get { return mGroundAreas; }
    }

    // マイングラウンドのアクセサ.
    public GroundAreaModel MineArea {
        // The mine is the first ground area; the value is null when there are no areas.
        get { return mGroundAreas != null && mGroundAreas.Length > 0 ? mGroundAreas[0] : null; }
    }

    // mFloorChipsのアクセサ.
    public FloorChipModel[] FloorChips {
        get { return mFloorChips; }
    }

    // mFloorFurnitureIdのアクセサ
    public int FloorFurnitureId {
        get { return mFloorFurnitureId; }
    }

    // mWallFurnitureIdのアクセサ
    public int WallFurnitureId {
        get { return mWallFurnitureId; }
    }

    // mObstaclesのアクセサ.
    public ObstacleModel[] Obstacles {
        get { return mObstacles; }
    }

    // mGatheringsのアクセサ.
    public GatheringModel[] Gatherings {
        get {
            // Builds a new array on each call, with mGatherings first and then the daily ones, so
            // edits to the result do not reach the model; mGatherings must be non-null here,
            // because the List constructor throws on null.
            List<GatheringModel> gatherings = new List<GatheringModel>(this.mGatherings);
            gatherings.AddRange(this.mDailyGatherings);
            return gatherings.ToArray();
        }
    }

    // デイリーギャザリング.
    public List<GatheringModel> DailyGatherings {
        get { return mDailyGatherings; }
    }

    // mDigsのアクセサ.
    public DigPointModel[] Digs {
        get { return mDigs; }
    }

    // mIsVisitedのアクセサ.
    public bool IsVisited {
        get { return mIsVisited; }
    }

    // mArrivalMineFloorのアクセサ
    public int ArrivalMineFloor {
        get { return mArrivalMineFloor; }
    }

    // mHoleIndexのアクセサ.
    public int HoleIndex {
        get { return mHoleIndex; }
    }

    // mRopeIndexのアクセサ.
    public int RopeIndex {
        get { return mRopeIndex; }
    }

    // ロケーション季節(場所の固定季節).
    public Define.Time.SeasonEnum LimitedSeason {
        get { return mLimitedSeason; }
    }

    // マスターモデルのアクセサ.
    public MapMasterModel Master {
        get {
            // The result is cached after the first lookup; a lookup that returns null is tried
            // again on the next access.
            if( mMaster == null ) {
                mMaster = MasterManager.Instance.MapMaster.GetMap(Id);
            }
            return mMaster;
        }
    }

    // 名前のアクセサ.
    public string Name {
        get {
            mName = TextUtility.GetMapName(Master.MapNameId);
            return mName;
        }
    }

    // フロアのアクセサ.
    public int LayoutFloorId {
        get { return Master.LayoutFloorId; }
    }

    // フロア出来ます？.
    public bool IsLayoutFloor {
        // Only a positive LayoutFloorId counts as a layout floor; 0 and negative values do not.
        get { return Master.LayoutFloorId > 0; }
    }

    // 屋外かどうか.
    public bool IsOutdoor {
        get { return Master.IsOutdoor; }
    }

    // 鉱山マスターモデルのアクセサ.
    public MineMasterModel Mine {
        get {
            if( mMine == null ) {
                mMine = MasterManager.Instance.MineMaster.GetMine(Master.MineId);
            }
            return mMine;
        }
    }

    // 所属鉱山フロアマスターモデルのアクセサ.
    public MineFloorMasterModel MineFloor {
        get {
            // For example, FirstFloorId 300 with ArrivalMineFloor 3 asks for floor id 302; a
            // non-mine map gets null.
            return IsMine ? MasterManager.Instance.MineMaster.GetMineFloor(Mine.FirstFloorId + ArrivalMineFloor - 1) : null;
        }
    }

    // 鉱山か否か.
    public bool IsMine {
        // A MineId of -1 marks a map that is not a mine.
        get { return Master.MineId != -1; }
    }

    // 一番下のフロアか.
    public bool IsArrivedBottomFloor {
        // True once the reached floor equals Mine.FloorNum.
        get { return IsMine && ArrivalMineFloor == Mine.FloorNum; }
    }

    // NullModelか.
    public bool IsNull() {
        // Ids of 0 or below mark the null model.
        return Id <= 0;
    }

    // NullModelを掃除.
    public void CleanupNullModel() {
        // グラウンド. 
        if( this.mGroundAreas != null ) {
            // Each child cleans its own children first and is then replaced by null if it is
            // itself a null model. Arrays keep their length but may hold null slots, which the
            // later loops skip. mFloorChips and mDailyGatherings are not touched.
            for( int i = 0; i < this.mGroundAreas.Length; i++ ) {
                this.mGroundAreas[ i ].CleanupNullModel();
                if( this.mGroundAreas[ i ].IsNull() ) {
                    this.mGroundAreas[ i ] = null;
                }
            }
        }
        // 障害物. 
        if( this.mObstacles != null ) {
            for( int i = 0; i < this.mObstacles.Length; i++ ) {
                this.mObstacles[ i ].CleanupNullModel();
                if( this.mObstacles[ i ].IsNull() ) {
                    this.mObstacles[ i ] = null;
                }
            }
        }
        // 採集ポイント. 
        if( this.mGatherings != null ) {
            for( int i = 0; i < this.mGatherings.Length; i++ ) {
                this.mGatherings[ i ].CleanupNullModel();
                if( this.mGatherings[ i ].IsNull() ) {
                    this.mGatherings[ i ] = null;
                }
            }
        }
        // 探索ポイント. 
        if( this.mDigs != null ) {
            for( int i = 0; i < this.mDigs.Length; i++ ) {
                this.mDigs[ i ].CleanupNullModel();
                if( this.mDigs[ i ].IsNull() ) {
                    this.mDigs[ i ] = null;
                }
            }
        }
    }

    // リソースIDを取得.セーブは1季節しかしないため.
    public int GetResourceId(Define.Time.SeasonEnum season, bool should_overwrite_season = true) {
        // A seasonless map uses its own id as the resource id.
        if (Master.HasSeason == false) {
            return Id;
        }

        // リソースのIDのみ固定季節に書き換え.
        if (should_overwrite_season && LimitedSeason != Define.Time.SeasonEnum.None) {
            // For example, id 1000 with LimitedSeason cast to 2 returns 1002; passing
            // should_overwrite_season as false ignores the limited season and adds the given
            // season instead.
            return Id + (int)LimitedSeason;
        }

        return Id + (int)season;
    }

    // mObstacles, mGatherings, mDigsをセット.
    public void Setup(ObstacleModel[] obstacles, GatheringModel[] gatherings, DigPointModel[] digs) {
        // 既にセットされていたら.
        if( IsVisited ) {
            // Once the map is visited, later calls keep the existing points, so the first arrays
            // passed in stay in place.
            return;
        }
        mObstacles = obstacles;
        mGatherings = gatherings;
        mDigs = digs;
        mIsVisited = true;
    }

    // マップ.
    public void SetupGroundAreas(GroundAreaModel[] areas, int upstairs_hole_index) {
        mGroundAreas = areas;

        // For a mine, a hole is drawn that avoids upstairs_hole_index, and a rope is hung there;
        // an upstairs index of -1 skips the rope.
        if (IsMine == true) {
            DecideHoleIndexByRandom(upstairs_hole_index);
            HangDownRope(upstairs_hole_index);
        }
    }

    // マップ.
    public void SetupFloorChips(FloorChipModel[] chips) {
        mFloorChips = chips;
    }

    public void SetFloorFurnitureId(int furniture_id)
    {
        mFloorFurnitureId = furniture_id;
    }

    public void SetWallFurnitureId(int furniture_id)
    {
        mWallFurnitureId = furniture_id;
    }

    // 全グラウンドを濡らす.
    public void WetGrounds() {
        // Indoor maps are never wetted.
        if( GroundAreas == null || Master.IsOutdoor == false ) {
            return;
        }

        for( int i = 0; i < GroundAreas.Length; i++ ) {
            if( GroundAreas[ i ] != null ) {
                GroundAreas[ i ].WetGrounds();
            }
        }
    }

    // 全グラウンドを乾かす.
    public void DryGrounds(Define.Time.SeasonEnum season, bool is_rained, bool is_occurred_disaster, bool should_grow_weed) {
        // Mines are never dried; a limited season, when set, replaces the given season for every
        // area.
        if( GroundAreas == null || IsMine == true ) {
            return;
        }

        for( int i = 0; i < GroundAreas.Length; i++ ) {
            if (mLimitedSeason != Define.Time.SeasonEnum.None) {
                season = mLimitedSeason;
            }
            // Like WetGrounds, area elements that are null are skipped.
            if( GroundAreas[ i ] != null ) {
                GroundAreas[ i ].DryGrounds(season, is_rained, is_occurred_disaster, should_grow_weed, Master.IsOutdoor);
            }
        }
    }

    // 作物が生えるグラウンド.
    public int GetCropGrounds() {
        int value = 0;
        if( GroundAreas == null ) {
            return value;
        }

        for( int i = 0; i < GroundAreas.Length; i++ ) {
            if( GroundAreas[ i ] != null ) {
                // Sums GetCropCount over the non-null areas; the total is 0 when there are no
                // areas.
                value += GroundAreas[ i ].GetCropCount();
            }
        }

        return value;
    }

    // 障害物をリスポーン.
    public void RespawnObstacles() {
        if( mObstacles == null ) {
            return;
        }

        for( int i = 0; i < mObstacles.Length; i++ ) {
            if( mObstacles[ i ] != null ) {
                mObstacles[ i ].Respawn();
            }
        }
    }

    // 採集ポイントをリスポーン.
    public void RespawnGatherings(Define.Time.SeasonEnum season) {
        // Daily gatherings are reset and dropped before the fixed ones respawn for the season, so
        // each batch lasts only until the next call.
        for( int i = 0; i < mDailyGatherings.Count; i++ ) {
            mDailyGatherings[ i ].Reset();
        }
        this.mDailyGatherings.Clear();

        if( mGatherings == null ) {
            return;
        }

        for( int i = 0; i < mGatherings.Length; i++ ) {
            if( mGatherings[ i ] != null )
                mGatherings[ i ].Respawn(season);
        }
    }

    // デイリーギャザリングを追加する
    public void AddDailyGathering(int gathering_id, Vector3 pos, int quality = 1) {
        // Quality defaults to 1; entries with the same id or position are not merged, so
        // duplicates are kept.
        this.mDailyGatherings.Add(new GatheringModel(gathering_id, pos, quality));
    }

    // 鉱山のフロアを進める.
    public void ProgressMineFloor() {
        // Does nothing on a non-mine map, on a map without areas, or once the bottom floor is
        // reached.
        if( MineArea == null || IsMine == false || IsArrivedBottomFloor == true ) {
            return;
        }

        // The order matters. The floor advances first so RespawnDeposits reads the new floor's
        // item table. The old hole index is saved before a new one is drawn, so the rope goes
        // under the previous hole.
        mArrivalMineFloor++;

        RespawnDeposits();

        int upstairs_hole_index = HoleIndex;
        DecideHoleIndexByRandom(upstairs_hole_index);
        HangDownRope(upstairs_hole_index);
    }

    // 鉱山をリセットする.
    public void ResetMine() {
        if( MineArea == null || IsMine == false ) {
            return;
        }

        // Returns to floor 1 with no rope; the new hole is drawn over all grounds, because -1
        // excludes none of them.
        mArrivalMineFloor = 1;
        mRopeIndex = -1;

        RespawnDeposits();
        DecideHoleIndexByRandom(-1);
    }

    // ロープを垂らす.
    public void HangDownRope(int upstairs_hole_index) {
        if( MineArea == null || upstairs_hole_index < 0 ) {
            return;
        }

        // If the current hole matches the upstairs one, it is redrawn with that index given weight
        // 0.
        if( mHoleIndex == upstairs_hole_index ) {
            DecideHoleIndexByRandom(upstairs_hole_index);
        }

        // The rope index is clamped to the last ground; for example, upstairs 7 with 5 grounds
        // gives rope index 4.
        mRopeIndex = Mathf.Min(upstairs_hole_index, MineArea.Grounds.Length - 1);
        MineArea.Grounds[ mRopeIndex ].HangDownRope();
    }

    // 期間限定季節を変更する.
    public void ChangeLimitedSeason(Define.Time.SeasonEnum season) {
        // The season is stored before any area is touched, and DryGrounds later uses it in place
        // of the current season.
        mLimitedSeason = season;
        
        if (GroundAreas == null) {
            return;
        }

        for (int i = 0; i < GroundAreas.Length; i++) {
            if (GroundAreas[i] != null)
                GroundAreas[i].WitherCrops(season);
        }
    }

    // ディグをリセット.
    public void ResetDig() {
        if (mDigs == null) {
            return;
        }

        for (int i = 0; i < mDigs.Length; i++) {
            if (mDigs[i] != null)
                mDigs[i].SearchDig = false;
        }
    }

    // 配置できるか.
    public bool CanPlaceFurniture() {
        if (mFloorChips == null) {
            return false;
        }

        // A chip with both furniture and a road counts twice. For example, 3 furniture chips and 2
        // road chips give 5, which is allowed only while below Define.Furniture.MAX. With no
        // chips, the result is false.
        int assumption_count = 0;
        for (int i = 0; i < mFloorChips.Length; i++) {
            if (mFloorChips[i].HasFurniture) {
                ++assumption_count;
            }
            if (mFloorChips[i].HasRoad) {
                ++assumption_count;
            }
        }

        return (assumption_count < Define.Furniture.MAX);
    }

    /*
     *  非public system.
     */
    // ディポジットをリスポーンさせる.
    private void RespawnDeposits() {
        // This needs a mine map, because MineFloor is null otherwise and the next line would
        // throw; both callers check IsMine first.
        MineFloorMasterModel current_mine_floor = MineFloor;

        // 鉱アイテムの抽選.
        List<MineItemMasterModel> items = MasterManager.Instance.MineMaster.GetMineItems(current_mine_floor.ItemTableId);
        // Null item entries are left at weight 0.
        int[] weights = new int[items.Count];
        for( int i = 0; i < weights.Length; i++ ) {
            if( items[ i ] != null ) {
                weights[ i ] = items[ i ].Weight;
            }
        }

        // Each ground gets its own draw of deposit and item, so grounds on one floor can differ.
        for( int i = 0; i < MineArea.Grounds.Length; i++ ) {
            // とりあえず最初のアイテムのみ対応.
            MineArea.Grounds[ i ].SpawnDeposit(current_mine_floor.GetDepositRandomly(), items[ SystemUtility.GetLotteryIndex(weights) ].ItemId);
        }
    }

    // 確率に基づいてHoleIndexをランダムに決める.
    private void DecideHoleIndexByRandom(int upstairs_hole_index) {
        // On the bottom floor with no lower map, no hole is made, and the index is set to -1.
        if (IsArrivedBottomFloor == true && Master.LowerMapId == -1) {
            mHoleIndex = -1;
            return;
        }

        int[] weights = new int[MineArea.Grounds.Length];
        for( int i = 0; i < MineArea.Grounds.Length; i++ ) {
            // Every ground gets weight 1 except the upstairs hole, which gets 0; for example,
            // upstairs 2 over 4 grounds gives weights 1, 1, 0, 1.
            weights[ i ] = i == upstairs_hole_index ? 0 : 1;
        }

        mHoleIndex = SystemUtility.GetLotteryIndex(weights);
    }
}

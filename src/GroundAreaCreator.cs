/*
 * Holds the serialized layout of a rectangular ground area and builds its GroundModel grid.
 * CreateGroundAreaModel lays out mSizeX by mSizeZ flat tiles around mPosition at index x * mSizeZ
 * + z. It then scatters obstacles and weeds in each configured sub-area. On a mine floor it also
 * gives every tile a deposit and an item drawn by weight from the floor's item table. Initialize
 * overwrites the serialized values when the area is set up from code, but leaves mWeedNum
 * untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地面マスの生成を請け負うクラスです。
/// </summary>
public class GroundAreaCreator : MonoBehaviour
{
    /// <summary>
    /// Kind of obstacle, and how many of it, to place randomly within an ObstacleArea.
    /// </summary>
    [Serializable]
    public class GroundObstacle
    {
        public int Num;
        public Define.Obstacle.Id Id = Define.Obstacle.Id.Branch;
    }

    /// <summary>
    /// Sub-area of SizeX by SizeZ tiles, anchored at tile (BaseX, BaseZ), where obstacles and
    /// WeedNum weeds are scattered.
    /// </summary>
    [Serializable]
    public class ObstacleArea
    {
        public int BaseX;
        public int BaseZ;
        public int SizeX;
        public int SizeZ;
        public int WeedNum;
        public List<GroundObstacle> Obstacles = new List<GroundObstacle>();
    }

    [SerializeField]
    private int mId;

    [SerializeField]
    private int mMapId;

    [SerializeField]
    private Vector3 mPosition;

    [SerializeField]
    private int mSizeX;

    [SerializeField]
    private int mSizeZ;

    [SerializeField]
    private int mWeedNum;

    [SerializeField]
    private ObstacleArea[] mObstacleAreas;

    public int Id
    {
        get
        {
            return mId;
        }
    }

    public int MapId
    {
        get
        {
            return mMapId;
        }
    }

    public Vector3 Position
    {
        get
        {
            return mPosition;
        }
    }

    public int SizeX
    {
        get
        {
            return mSizeX;
        }
    }

    public int SizeZ
    {
        get
        {
            return mSizeZ;
        }
    }

    public int WeedNum
    {
        get
        {
            return mWeedNum;
        }
    }

    public ObstacleArea[] ObstacleAreas
    {
        get
        {
            return mObstacleAreas;
        }
    }

    public void Initialize(int id, int map_id, Vector3 position, int size_x, int size_z, ObstacleArea[] obstacle_areas)
    {
        this.mId = id;
        this.mMapId = map_id;
        this.mPosition = position;
        this.mSizeX = size_x;
        this.mSizeZ = size_z;
        this.mObstacleAreas = obstacle_areas;
    }

    /// <summary>
    /// 地面情報モデルを生成する。
    /// </summary>
    /// <param name="mine_floor">マスター更新される前の採掘場マスター。 採掘場以外では空。</param>
    public GroundAreaModel CreateGroundAreaModel(MineFloorMasterModel mine_floor)
    {
        GroundModel[] grounds = new GroundModel[mSizeX * mSizeZ];
        int halfSizeX = mSizeX >> 1;
        int halfSizeZ = mSizeZ >> 1;

        float half_gsize = Define.Ground.GRID_SIZE * 0.5f;

        // With grid size g, mSizeX 4 puts tile centers at -1.5g, -0.5g, 0.5g and 1.5g from
        // mPosition. An odd size of 3 gives -0.5g, 0.5g and 1.5g.
        Vector3 baseIndex = new Vector3(-halfSizeX * Define.Ground.GRID_SIZE + half_gsize, 0.0f, -halfSizeZ * Define.Ground.GRID_SIZE + half_gsize);
        baseIndex += mPosition;

        for (int x = 0; x < mSizeX; x++)
        {
            // Each column is pushed along z by CHIP_SHIFT times x mod 3, so the shift repeats
            // every three columns (0, 1, 2).
            float groundPositionZ_ShiftValue = (x % 3) * Define.Ground.CHIP_SHIFT;
            for (int z = 0; z < mSizeZ; z++)
            {
                Vector3 groundPositionOffset = new Vector3(x * Define.Ground.GRID_SIZE, 0.0f, z * Define.Ground.GRID_SIZE + groundPositionZ_ShiftValue);

                // This is the same layout SpawnObstacle uses to turn BaseX and BaseZ into an
                // index.
                int index = x * mSizeZ + z;
                grounds[index] = new GroundModel(index, mMapId, mId, Define.Ground.TypeEnum.Flat, baseIndex + groundPositionOffset);
            }
        }

        // 木や石を配置する
        if (mObstacleAreas != null)
        {
            for (int i = 0; i < mObstacleAreas.Length; i++)
            {
                this.SpawnObstacle(grounds, mObstacleAreas[i]);
            }
        }

        // マスターが更新される前に採掘エリアを生成する。
        if (mine_floor != null)
        {
            // マスターに従い採掘場配置を行う。
            // 埋れ地面
            List<MineItemMasterModel> items = SingletonMonoBehaviour<MasterManager>.Instance.MineMaster.GetMineItems(mine_floor.ItemTableId);
            // Null entries keep the default weight of 0.
            int[] weights = new int[items.Count];

            for (int i = 0; i < weights.Length; i++)
            {
                if(items[i] != null)
                {
                    weights[i] = items[i].Weight;
                }
            }

            for (int i = 0; i < grounds.Length; i++)
            {
                // Every tile gets a random deposit. The lottery index selects from items, so
                // weights must stay in the same order as items.
                grounds[i].SpawnDeposit(mine_floor.GetDepositRandomly(), items[SystemUtility.GetLotteryIndex(weights)].ItemId);
            }
        }
        return new GroundAreaModel(mId, grounds, mSizeX, mSizeZ);
    }

    private void SpawnObstacle(GroundModel[] grounds, ObstacleArea area)
    {
        // Anchor tile index in the same x * mSizeZ + z layout.
        int index = area.BaseX * mSizeZ + area.BaseZ;
        GroundModel[] groundsInRange = GroundUtility.SelectGroundsInRange(grounds, mSizeX, mSizeZ, index, GroundUtility.ToRange(area.SizeX, area.SizeZ));

        for (int i = 0; i < area.Obstacles.Count; i++)
        {
            // Obstacles are spawned kind by kind, then WeedNum weeds, all within the tiles
            // selected above.
            GroundUtility.SpawnObstacleOnGroundRandomly(groundsInRange, area.SizeX, area.SizeZ, area.Obstacles[i].Id, area.Obstacles[i].Num);
        }

        GroundUtility.SpawnWeedOnGroundRandomly(groundsInRange, area.WeedNum);
    }
}

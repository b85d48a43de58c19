/*
 * Tracks one placed obstacle's durability and regrowth, and swaps its master id when it breaks or
 * finishes respawning. TryBreak lowers HP and, on breaking, zeroes mRespawnCount; repeated Respawn
 * calls count back up to the master's RespawnDays and then restore HP. Master refetches whenever
 * mId changes, so values read after a swap come from the new id's master.
 */
using System;
using UnityEngine;

/// <summary>障害物</summary>
[Serializable]
public class ObstacleModel : INullableModel
{
    [SerializeField]
    int mId;

    [SerializeField]
    Vector3 mPosition;

    [SerializeField]
    int mHP;

    [SerializeField]
    int mRespawnCount;

    bool mIsPlayingBreakAnimation;

    ObstacleMasterModel mMaster;

    public ObstacleModel(int id, Vector3 pos)
    {
        mId = id;
        mPosition = pos;

        // A new obstacle starts with full HP and a completed respawn count.
        mHP = Master.HP;
        mRespawnCount = Master.RespawnDays;
    }

    public int Id { get { return mId; } }
    public Vector3 Position { get { return mPosition; } }
    public int HP { get { return mHP; } }
    public int RespawnCount { get { return mRespawnCount; } }

    /// <summary>
    /// Present while regrowth is complete, while durability remains, or when the master keeps
    /// broken obstacles visible.
    /// </summary>
    public bool Exists { get { return RespawnCount >= Master.RespawnDays || HP > 0 || Master.CanRemainWhenBroken; } }

    public bool IsPlayingBreakAnimation { get { return mIsPlayingBreakAnimation; } set { mIsPlayingBreakAnimation = value; } }

    public ObstacleMasterModel Master
    {
        get
        {
            if ((mMaster == null) || (mId != mMaster.Id))
            {
                mMaster = MasterManager.Instance.FarmMaster.GetObstacle(mId);
            }
            return mMaster;
        }
    }

    public string Name { get { return MasterManager.Instance.TextMaster.GetText(Master.NameId); } }

    /// <summary>Nullであるかを判定</summary>
    public bool IsNull()
    {
        // Ids of zero or below count as null.
        return Id <= 0;
    }

    /// <summary>モデル中のゴミを取り除く</summary>
    public void CleanupNullModel()
    {
    }

    /// <summary>破壊可能かを判定</summary>
    public bool CanBreak(Define.Time.SeasonEnum season)
    {
        if (Master.Season != -1 && Master.Season != (int)season)
        {
            return false;
        }

        if (IsPlayingBreakAnimation)
        {
            return false;
        }

        // リスポーンの猶予が余っている
        // または耐久値が余っている
        return RespawnCount >= Master.RespawnDays || HP > 0;
    }

    /// <summary>破壊を試みる</summary>
    public bool TryBreak(Define.Time.SeasonEnum season, int damage)
    {
        if (!CanBreak(season))
        {
            return false;
        }

        // 耐久値を減らす
        mHP -= damage;

        // 耐久値が余っている場合は失敗
        if (mHP > 0)
        {
            return false;
        }

        // 破壊後の障害物に変更する
        if (Master.BrokenObstacleId > 0)
        {
            mId = Master.BrokenObstacleId;
            // Master is refetched after mId changes, so HP is loaded from the broken obstacle's
            // master.
            mHP = Master.HP;
        }

        // リスポーンの猶予をゼロにする
        mRespawnCount = 0;

        return true;
    }

    /// <summary>障害物をリスポーンする</summary>
    public void Respawn()
    {
        // リスポーンは不要
        if (RespawnCount >= Master.RespawnDays)
        {
            return;
        }

        // For example, with RespawnDays 3, a break sets the count to 0, and the third call reaches
        // 3, swaps the id and restores HP from the new master.
        mRespawnCount++;

        // リスポーンずみ
        if (RespawnCount >= Master.RespawnDays)
        {
            // リスポーン後の障害物に変える
            if (Master.RespawnedObstacleId > 0)
            {
                mId = Master.RespawnedObstacleId;
            }

            // 増加しすぎないように補正
            mRespawnCount = Master.RespawnDays;

            // 耐久値は滅んでない状態まで戻す
            mHP = Master.HP;
        }
    }
}

/*
 * Keeps mini-game records that are serialized with the save. Two float best times treat lower as
 * better and 0 as no record. Three fixed-length score rankings each have a parallel array of the
 * in-game year each score was set. Until a game's CanSort method is called, its Try method works
 * on slot 0 only. After that call, it inserts the score into a descending ranking and pushes lower
 * entries down.
 */
using UnityEngine;
using System;

[ Serializable ]
public class MiniGameRecordModel: INullableModel {	// ミニゲームの記録
	/// <summary>
	/// The value 0 means no record yet; TryBugRaceNewRecord keeps only lower scores.
	/// </summary>
	[ SerializeField ]
	private float mBugRaceRecord;					// 虫相撲記録
	/// <summary>
	/// Once sorting is enabled, index 0 holds the highest score. The Years array at the same index
	/// holds that score's year, and both arrays have RANKING_LENGTH slots.
	/// </summary>
	[ SerializeField ]
	private int[] mShootingRecords					// 射的記録
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private int[] mShootingRecordYears				// 射的記録年
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private int[] mWatermelonRecords					// すいかゲーム記録
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private int[] mWatermelonRecordYears				// すいかゲーム記録年
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private int[] mTreasureRecords					// 宝玉ゲーム記録
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private int[] mTreasureRecordYears				// 宝玉ゲーム記録年
		= new int[ Define.MiniGameCommon.RANKING_LENGTH ];
	[ SerializeField ]
	private float mHorseRaceRecord;					// 競馬ゲーム記録
	/// <summary>
	/// Only the CanSort methods set these flags, and CleanupNullModel clears them; Initialize
	/// leaves them unchanged.
	/// </summary>
	[ SerializeField ]
	private bool mCanSortShootingScore;				// 射的ゲームはソートできるか
	[ SerializeField ]
	private bool mCanSortWatermelonScore;			// すいかゲームはソートできるか
	[ SerializeField ]
	private bool mCanSortTreasureScore;				// 宝玉ゲームはソートできるか

	public float BugRaceRecord {
		get{ return this.mBugRaceRecord; }
	}
	public int[] ShootingRecords {
		get{ return this.mShootingRecords; }
	}
	public int[] ShootingRecordYears {
		get{ return this.mShootingRecordYears; }
	}
	public int[] WatermelonRecords {
		get{ return this.mWatermelonRecords; }
	}
	public int[] WatermelonRecordYears {
		get{ return this.mWatermelonRecordYears; }
	}
	public int[] TreasureRecords {
		get{ return this.mTreasureRecords; }
	}
	public int[] TreasureRecordYears {
		get{ return this.mTreasureRecordYears; }
	}
	public float HorseRaceRecord {
		get{ return this.mHorseRaceRecord; }
	}

	/// <summary>
	/// Sets every record to 0 and all three sort flags to false, whereas Initialize puts -1 in the
	/// ranking slots.
	/// </summary>
	public void CleanupNullModel() {
		this.mBugRaceRecord = 0;

		this.mHorseRaceRecord = 0;

		for ( int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i ) {
			this.mShootingRecords[ i ] = 0;
			this.mShootingRecordYears[ i ] = 0;

			this.mWatermelonRecords[ i ] = 0;
			this.mWatermelonRecordYears[ i ] = 0;

			this.mTreasureRecords[ i ] = 0;
			this.mTreasureRecordYears[ i ] = 0;
		}
		this.mCanSortShootingScore = false;
		this.mCanSortTreasureScore = false;
		this.mCanSortWatermelonScore = false;
	}

	public bool IsNull() {
		return false;
	}

	// 初期化(セーブデータをロードしても変更したくないのでコンストラクタにはしない)
	public void Initialize()
	{
		// The value -1 marks an empty slot, so any score of 0 or more ranks above it in the sorted
		// insert.
		for ( int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i ) {
			this.mShootingRecords[ i ] = -1;
			this.mShootingRecordYears[i] = -1;
			this.mWatermelonRecords[ i ] = -1;
			this.mWatermelonRecordYears[i] = -1;
			this.mTreasureRecords[ i ] = -1;
			this.mTreasureRecordYears[i] = -1;
		}
	}

	// 虫相撲の記録を新記録なら更新し、新記録だったかを返す
	public bool TryBugRaceNewRecord( float score ) {
		// Because 0 reads as no record, the first score is taken whatever its value.
		if ( this.mBugRaceRecord == 0 ) {
			this.mBugRaceRecord = score;

			return true;
		}

		// An equal or higher score is not a new record. For example, with a record of 12.5, a
		// score of 12.5 returns false and a score of 11.0 replaces it.
		if ( this.mBugRaceRecord <= score ) {
			return false;
		}

		this.mBugRaceRecord = score;

		return true;
	}

	// 射的の記録を各ランキングに対して設定する
	// 重複可能
	// 上位になったときのランキングを返す -1 ならランクインしていない
	public int TryShootingRecord( int score ) {
		// Only slot 0 is compared here, and a strictly higher score overwrites it and returns 0.
		if ( ! this.mCanSortShootingScore ) {
			if ( this.mShootingRecords[ 0 ] < score ) {
				// 最低の記録より高い記録ならランクイン
				this.mShootingRecords[ 0 ] = score;
				this.mShootingRecordYears[ 0 ] = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;

				return 0;
			}

			return -1;
		}

		int score_ = 0;
		// The year is read once and travels with the score as it moves down the ranking.
		int year_ = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;
		int p_score = 0;
		int rankIn = -1;

		// 記録を入れ替えつつ適切な場所を探す
		for ( int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i ) {
			// This relies on descending order. The first slot at or below the score takes it, and
			// the displaced entry is carried on, so the last entry falls off. For example,
			// [10,5,3] with 7 becomes [10,7,5] and returns 1, and a tie goes ahead of the existing
			// equal score.
			if ( this.mShootingRecords[ i ] <= score ) {
				score_ = this.mShootingRecords[ i ];
				p_score = this.mShootingRecordYears[i];

				this.mShootingRecords[ i ] = score;
				this.mShootingRecordYears[i] = year_;

				score = score_;
				year_ = p_score;

				// Only the first write gives the rank; later writes are the shifted entries.
				if (rankIn == -1) {
					rankIn = i;
				}
			}
		}

		return rankIn;
	}

	// 射的の記録はソート可能である
	public void CanSortShootingScore() {
		this.mCanSortShootingScore = true;
	}

	// すいかゲームの記録を各ランキングに対して設定する
	// 上位になったときのランキングを返す -1 ならランクインしていない
	// 重複可能
	public int TryWatermelonRecord( int score ) {
		if ( ! this.mCanSortWatermelonScore ) {
			// Unlike shooting and treasure, an equal score also replaces slot 0 here.
			if ( this.mWatermelonRecords[ 0 ] <= score ) {
				// 最低の記録より高い記録ならランクイン
				this.mWatermelonRecords[ 0 ] = score;
				this.mWatermelonRecordYears[ 0 ] = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;

				return 0;
			}

			return -1;
		}

		int score_ = 0;
		int year_ = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;
		int p_score = 0;
		int rankIn = -1;

		// 記録を入れ替えつつ適切な場所を探す
		for ( int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i ) {
			if ( this.mWatermelonRecords[ i ] <= score ) {
				score_ = this.mWatermelonRecords[ i ];
				p_score = this.mWatermelonRecordYears[i];

				this.mWatermelonRecords[ i ] = score;
				this.mWatermelonRecordYears[i] = year_;

				score = score_;
				year_ = p_score;

				if (rankIn == -1) {
					rankIn = i;
				}
			}
		}

		return rankIn;
	}

	// すいかゲームの記録はソート可能である
	public void CanSortWatermelonScore() {
		this.mCanSortWatermelonScore = true;
	}

	// 宝箱ゲームの記録を各ランキングに対して設定する
	// 上位になったときのランキングを返す -1 ならランクインしていない
	// 重複可能
	public int TryTreasureRecord( int score ) {
		if ( ! this.mCanSortTreasureScore ) {
			if ( this.mTreasureRecords[ 0 ] < score ) {
				// 最低の記録より高い記録ならランクイン
				this.mTreasureRecords[ 0 ] = score;
				this.mTreasureRecordYears[ 0 ] = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;

				return 0;
			}

			return -1;
		}

		int score_ = 0;
		int year_ = SingletonMonoBehaviour< UserManager >.Instance.User.Time.Year;
		int p_score = 0;
		int rankIn = -1;

		// 記録を入れ替えつつ適切な場所を探す
		for ( int i = 0; i < Define.MiniGameCommon.RANKING_LENGTH; ++i ) {
			if ( this.mTreasureRecords[ i ] <= score ) {
				score_ = this.mTreasureRecords[ i ];
				p_score = this.mTreasureRecordYears[i];

				this.mTreasureRecords[ i ] = score;
				this.mTreasureRecordYears[i] = year_;

				score = score_;
				year_ = p_score;

				if (rankIn == -1) {
					rankIn = i;
				}
			}
		}

		return rankIn;
	}

	// 宝玉ゲームの記録はソート可能である
	public void CanSortTreasureScore() {
		this.mCanSortTreasureScore = true;
	}

	// 競馬ゲームの記録を更新する
	public bool TryHorseRaceRecord( float time ) {
		// Any time is accepted while the record is 0; otherwise only a strictly smaller time
		// replaces it.
		if ( this.mHorseRaceRecord != 0 && this.mHorseRaceRecord <= time ) {
			return false;
		}

		this.mHorseRaceRecord = time;

		return true;
	}
}

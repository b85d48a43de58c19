/*
 * Builds the treasure-dig field, decides where treasure is buried and picks where the dog points.
 * Initialize loads the ground prefab, collects its chips in child order and calls SetGround.
 * SetGround resets the chips, buries Gold on a random chip, then Silver and Copper within fixed
 * radii of it and Common anywhere, and records used indices in mBuriedIndex so that a chip holds
 * at most one item. The recursive Search treats chip indices as a row-major grid that is
 * Define.Treasure.FIELD_WIDTH columns wide. SetChipPosition runs once per whistle and returns a
 * random diggable chip near the Gold, in an area that shrinks with whistle count and dog
 * affection.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureBGController : MonoBehaviour
{
    private static readonly string BG_PATH = "Prefabs/Mgbg/pre_mgbg_600";
    private static readonly string GROUND_PATH = "Prefabs/Ground/pre_ground_00600";

    //------------------------------------------------------------
    // Field
    //------------------------------------------------------------

    private List<TreasureGroundChipController> mChips = new List<TreasureGroundChipController>();
    private System.Action<int> mAddScoreCallback;

    /// <summary>
    /// Indices that already hold an item; TrySetBorn rejects any index found here, and SetGround
    /// clears the list before each new layout.
    /// </summary>
    private List<int> mBuriedIndex = new List<int>();
    /// <summary>
    /// Index of the Gold chip; Silver and Copper placement and the whistle search are all centred
    /// on it.
    /// </summary>
    private int mGoldBuriedChipIndex;

    // 探索範囲
    private int mIntimacyMaximumRadius = 3; // 親密度が低い場合の探索幅
    private int mIntimacyMidiumRadius = 2; // 親密度が中の場合の探索幅
    private int mMaximumRadius = 3; // 可視化可能な探索最大幅
    private int mMinimumRadius = 1; // 可視化可能な探索最小幅
    /// <summary>
    /// Number of whistles since the last SetGround. SetGround sets it to -1, so the first
    /// SetChipPosition call raises it to 0 and uses the full mMaximumRadius.
    /// </summary>
    private int mWhistleCount;
    private AnimalModel mDogModel;
    private int mIntimacyLow = 5; // 親密度の判定
    private int mIntimacyMid = 10;  // 親密度の判定

    //------------------------------------------------------------
    // Method
    //------------------------------------------------------------
    /// <summary>
    /// 初期設定
    /// </summary>
    public void Initialize(
        System.Action<int> callback, AnimalModel model, int intimacy_max_radius, 
        int maximum_radius, int minimum_radius, int intimacy_low, int intimacy_mid, int intimacy_mid_radius
        )
    {
        // The ground prefab must hold the TreasureGroundChipController children; the order
        // GetComponentsInChildren returns becomes the chip index that Search reads as grid
        // coordinates.
        GameObject ground = SystemUtility.CreateGameObject(GROUND_PATH, transform);
        mAddScoreCallback = callback;
        mDogModel = model;

        mIntimacyMaximumRadius = intimacy_max_radius;
        mIntimacyMidiumRadius = intimacy_mid_radius;
        mMaximumRadius = maximum_radius;
        mMinimumRadius = minimum_radius;
        mIntimacyLow = intimacy_low;
        mIntimacyMid = intimacy_mid;

        // Clearing first keeps a second Initialize from appending a second set of chips.
        mChips.Clear();
        TreasureGroundChipController[] chips = ground.GetComponentsInChildren<TreasureGroundChipController>();

        if (chips == null)
            return;

        for (int i = 0; i < chips.Length; i++)
        {
            mChips.Add(chips[i]);
        }

        //-------------------------------
        // 地面更新
        //-------------------------------
        SetGround(); 
    }

    public void SetGround()
    {
        mWhistleCount = -1;

        for (int i = 0; i < mChips.Count; i++)
        {
            mChips[i].Initialize(i, mAddScoreCallback);
        }

        //-------------------------------
        // 最高品ランダム配置
        //-------------------------------
        mGoldBuriedChipIndex = Random.Range(0, mChips.Count - 1);
        mChips[mGoldBuriedChipIndex].SetBorn(Define.Treasure.BornEnum.Gold);
        // Gold is recorded first so the Silver, Copper and Common placements that follow cannot
        // land on its chip; Silver and Copper also search around this index.
        mBuriedIndex.Clear();
        mBuriedIndex.Add(mGoldBuriedChipIndex);

        // 確定で埋める場所
        BuriedBorn(Define.Treasure.SILVER_BORN_MAX, Define.Treasure.BornEnum.Silver);
        BuriedBorn(Define.Treasure.COPPER_BORN_MAX, Define.Treasure.BornEnum.Copper);
        BuriedBorn(Define.Treasure.COMMON_BORN_MAX, Define.Treasure.BornEnum.Common);

    }

    public Vector3 SetChipPosition()
    {
        // Each call narrows the visible range by one step.
        mWhistleCount++;

        //-------------------------------
        // 探索範囲
        // 親密度「高」3回以内で表示されるように
        //-------------------------------
        List<int> index_table = new List<int>();
        index_table.Clear();

        // 犬笛の回数により可視化可能な範囲を更新
        int radius = mMaximumRadius - mWhistleCount;
        // Example with maximum 3 and minimum 1: the first four whistles give radius 3, 2, 1 and 1,
        // because the value is clamped once it reaches the minimum.
        if (radius <= mMinimumRadius)
        {
            // 見える範囲が最小範囲に到達した時は到達し続ける為に固定
            radius = mMinimumRadius;
        }

        int intimacy_radius;
        // Affection picks a second radius. At or below mIntimacyLow it is mIntimacyMaximumRadius,
        // at or below mIntimacyMid it is mIntimacyMidiumRadius, and above that it is the minimum.
        // With thresholds 5 and 10, a rate of 7 takes the middle radius.
        int now_intimacy = mDogModel.AffectionDegreeRate;
        if (now_intimacy <= mIntimacyLow)
        {
            intimacy_radius = mIntimacyMaximumRadius;
        }
        else if (now_intimacy <= mIntimacyMid)
        {
            intimacy_radius = mIntimacyMidiumRadius;
        }
        else
        {
            intimacy_radius = mMinimumRadius;
        }
        // The smaller radius wins, so high affection can shrink the area before whistling does.
        // With is_not_hole true, dug chips are left out of the list, but the search still passes
        // through them to reach chips beyond.
        Search(Mathf.Min(radius, intimacy_radius), index_table, mGoldBuriedChipIndex, true);

        // The returned chip is any candidate at random, including the Gold chip itself while it is
        // undug.
        int now_index = SystemUtility.GetByRandom(index_table);

        return mChips[now_index].LocalPosition;
    }

    /// <summary>
    /// 探索範囲の決定
    /// </summary>
    public void SetRadius(int intimacy_max, int maximum, int minimum, int low, int mid, int intimacy_mid)
    {
        // These are the same assignments Initialize makes, but the field is not rebuilt; the
        // parameter order differs, with the middle radius last.
        mIntimacyMaximumRadius = intimacy_max;
        mIntimacyMidiumRadius = intimacy_mid;
        mMaximumRadius = maximum;
        mMinimumRadius = minimum;
        mIntimacyLow = low;
        mIntimacyMid = mid;
    }

    /// <summary>
    /// Places born_num items of one kind. Silver and Copper are limited to chips within their
    /// radius of the Gold chip. For any other kind index_table stays empty, and TrySetBorn draws
    /// from the whole field instead.
    /// </summary>
    private void BuriedBorn(int born_num, Define.Treasure.BornEnum born)
    {
        List<int> index_table = new List<int>();

        if(born == Define.Treasure.BornEnum.Silver)
        {
            index_table.Clear();
            // With is_not_hole false every chip in range counts, including the Gold chip, which
            // TrySetBorn then rejects because it is already in mBuriedIndex.
            Search(Define.Treasure.SILVER_RADIUS, index_table, mGoldBuriedChipIndex, false);
        }
        else if(born == Define.Treasure.BornEnum.Copper)
        {
            index_table.Clear();
            Search(Define.Treasure.COPPER_RADIUS, index_table, mGoldBuriedChipIndex, false);
        }

        for (int count = 0; count < born_num; count++)
        {
            int num = 0;

            //-------------------------------
            // 配置しようとする回数が配置最大数を上回っていたら強制配置
            //-------------------------------
            while(true)
            {
                // Each item gets up to 100 random attempts. After the hundredth failure
                // ForcedSetBorn fills the empty chips of index_table instead; for Common that list
                // is empty, so nothing is placed.
                if (TrySetBorn(index_table, born))
                    break;

                num++;
                if (num < 100)
                    continue;

                ForcedSetBorn(index_table, born);
                break;
            }
        }
    }

    /// <summary>
    /// 再帰処理で範囲を求める
    /// </summary>
    private void Search(int range, List<int> index_table, int current_index, bool is_not_hole = false)
    {
        // The Contains check keeps a chip from being listed twice, since the four-way recursion
        // reaches the same chip along several paths.
        if (!index_table.Contains(current_index))
        {
            if (is_not_hole == false)
            {
                index_table.Add(current_index);
            }
            else if (is_not_hole == true && mChips[current_index].CanDig == true)
            {
                index_table.Add(current_index);
            }
        }

        // range counts the steps left, so the result is every chip within that many up, down, left
        // or right moves, a diamond shape; range 0 adds only current_index.
        if (range == 0)
            return;

        // Example with a width of 10: from index 23 the neighbours are 13, 33, 22 and 24. The left
        // move is skipped when index % width is 0, and the right move when index + 1 is a multiple
        // of width, so the search never wraps onto the next row.
        range--;

        // 上
        if (0 <= current_index - Define.Treasure.FIELD_WIDTH)
            Search(range, index_table, current_index - Define.Treasure.FIELD_WIDTH, is_not_hole);

        // 下
        if (mChips.Count - 1 >= current_index + Define.Treasure.FIELD_WIDTH)
            Search(range, index_table, current_index + Define.Treasure.FIELD_WIDTH, is_not_hole);

        // 左
        if (0 <= current_index - 1 && current_index % Define.Treasure.FIELD_WIDTH != 0)
            Search(range, index_table, current_index - 1, is_not_hole);

        // 右
        if (mChips.Count - 1 >= current_index + 1 && (current_index + 1) % Define.Treasure.FIELD_WIDTH != 0)
            Search(range, index_table, current_index + 1, is_not_hole);
    }

    /// <summary>
    /// Makes one random placement attempt and returns false when the drawn chip is already taken or
    /// falls outside mChips, which makes BuriedBorn retry.
    /// </summary>
    private bool TrySetBorn(List<int> index_table, Define.Treasure.BornEnum born)
    {
        if (index_table == null)
            return true;

        //-------------------------------
        // ランダムにチップを選ぶ
        //-------------------------------
        int randam = 0;

        // Common items draw a chip index from 0 up to GROUND_CHIP_MAX rather than from
        // index_table, so they can land on any chip not already in mBuriedIndex.
        if(born == Define.Treasure.BornEnum.Common)
        {
            randam = Random.Range(0, Define.Treasure.GROUND_CHIP_MAX - 1);
            //-------------------------------
            // 同じ場所に埋まらないようにチェック
            //-------------------------------
            if (!mBuriedIndex.Contains(randam))
            {
                // 新たなインデックスを取得したのでそれを保存
                mBuriedIndex.Add(randam);
                mChips[randam].SetBorn(born);
                return true;
            }

            return false;
        }
        else
        {
            // Other kinds draw a position within index_table and bury the item on the chip index
            // stored there.
            randam = Random.Range(0, index_table.Count - 1);
            //-------------------------------
            // 同じ場所に埋まらないようにチェック
            //-------------------------------
            if (!mBuriedIndex.Contains(index_table[randam]))
            {
                                // 指定した場所に配置
                if (mChips.Count - 1 < index_table[randam] || 0 > index_table[randam])
                    return false;

                // 新たなインデックスを取得したのでそれを保存
                mBuriedIndex.Add(index_table[randam]);
                mChips[index_table[randam]].SetBorn(born);
                return true;
            }

            return false;
        }
    }

    //-------------------------------
    // 配置する場所がもうないとき、空いている場所に強制配置する
    //-------------------------------
    private void ForcedSetBorn(List<int> index_table, Define.Treasure.BornEnum born)
    {
        // Every chip in index_table whose Born is still None receives the item, not just one.
        for(int i = 0; i < index_table.Count; i++)
        {
            if (mChips[index_table[i]].Born != Define.Treasure.BornEnum.None)
                continue;

            mChips[index_table[i]].SetBorn(born);
        }
    }

    /// <summary>
    /// Loads the background prefab as a child once, when the component wakes.
    /// </summary>
    void Awake()
    {
        SystemUtility.CreateGameObject(BG_PATH, transform);
    }
}

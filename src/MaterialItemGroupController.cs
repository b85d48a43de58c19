/*
 * Lays out a grid of material slots with one table per storage and one column per material. It
 * computes how many complete material sets the combined storages can supply and shows how each
 * requirement is spread across the storages. Initialize must run first to collect the
 * MaterialItemController children of each table. SetItems then fills mMaterialItemKeys, mBaseNums,
 * mPrioritySlotIndexes and mStockCountDic, which UpdateNeedNumTexts and SetMultiNum read later.
 * Materials are keyed by item id times 100 plus quality, so the same item at two qualities is
 * counted separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialItemGroupController : MonoBehaviour
{
  [SerializeField]
  // 材料が入る欄
  private GameObject[] mMaterialTableObjects = null;
  /// <summary>
  /// Indexed [storage table][material column]; SetItems takes the column count from table 0, so the
  /// other tables need at least as many children.
  /// </summary>
  private MaterialItemController[][] mMaterialItemControllers;
  /// <summary>
  /// Composite key per material column, the same keys used in mStockCountDic.
  /// </summary>
  private int[] mMaterialItemKeys;
  // 材料素材の優先使用欄
  private int[] mPrioritySlotIndexes;
  // 必要量
  private int[] mBaseNums;
  // 所持数
  private Dictionary<int, int[]> mStockCountDic = new Dictionary<int, int[]>();

  /// <summary>
  /// Multiplier for the composite key: item id 12 with shown quality 3 gives 1203, and without
  /// shown quality it gives 12 * 100 - 1 = 1199.
  /// </summary>
  private static readonly int BASE_ID_KEY = 100;

  /// <summary>
  /// Stays -1 until SetItems computes it.
  /// </summary>
  private int mMakeableNum = -1;

  public int MakeableNum { get { return mMakeableNum; } }

  public void Initialize()
  {
    if (mMaterialTableObjects == null) { return; }

    mMaterialItemControllers = new MaterialItemController[mMaterialTableObjects.Length][];

    // SetItemsの前に実行しておく
    // 各材料毎のコンポーネントを保持
    for (int j = 0; j < mMaterialTableObjects.Length; j++)
    {
      mMaterialItemControllers[j] =
          mMaterialTableObjects[j].GetComponentsInChildren<MaterialItemController>();
    }
  }
  /// <summary>
  /// 材料素材情報をセット
  /// </summary>
  public void SetItems(
      ItemModel[] material_items,
      ItemSlotModel[] stock_item_slots,
      int[] priority_slot_indexes,
      bool is_show_quality
  )
  {
    // 納品元として指定されていなければデフォルト設定
    if (stock_item_slots == null)
    {
      // Default storage order; table j and priority index j both refer to position j in this
      // array.
      stock_item_slots = new ItemSlotModel[]{
        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
        SingletonMonoBehaviour<UserManager>.Instance.User.Chest,
        SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator,
        SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage,
      };
    }

    // 材料素材の優先使用欄
    mPrioritySlotIndexes = priority_slot_indexes;
    if (mPrioritySlotIndexes == null)
    {
      // 指定がなければ0固定
      mPrioritySlotIndexes = new int[material_items == null ? 0 : material_items.Length];
      for (int i = 0; i < mPrioritySlotIndexes.Length; i++)
      {
        mPrioritySlotIndexes[i] = 0;
      }
    }

    // 所持数はデータが残ることがあるのできれいにしておく
    mStockCountDic.Clear();
    // Sized before the null check below; a null material_items array gives an empty array.
    mBaseNums = new int[material_items == null ? 0 : material_items.Length];

    // 材料素材の用意
    if (material_items == null || material_items.Length == 0)
    {
      // 材料素材がない場合は表示も消しておく
      for (int j = 0; j < mMaterialItemControllers.Length; j++)
      {
        for (int i = 0; i < mMaterialItemControllers[j].Length; i++)
        {
          SystemUtility.Deactivate(mMaterialItemControllers[j][i]);
        }
      }

      mMaterialItemKeys = new int[material_items == null ? 0 : material_items.Length];
      // With no materials nothing limits production, so the makeable count is the stack maximum.
      mMakeableNum = Define.Item.MAX_STACK;

      return;
    }

    // 必要量集計
    Dictionary<int, int> total_need_nums = new Dictionary<int, int>();

    // アイテム情報の保持
    mMaterialItemKeys = new int[material_items.Length];
    int i2 = 0;
    // Stops at the smaller of the material count and table 0's column count.
    for (; i2 < material_items.Length && i2 < mMaterialItemControllers[0].Length; i2++)
    {
      ItemModel item = material_items[i2];
      int item_id = item.Id;
      int quality = 
        item.Master.HasQuality && is_show_quality ? 
        item.Quality : 
        -1;
      int quality_id = item_id * BASE_ID_KEY + quality;

      mMaterialItemKeys[i2] = quality_id;
      mBaseNums[i2] = item.Count;

      // 必要量
      if (total_need_nums.ContainsKey(quality_id))
      {
        total_need_nums[quality_id] += item.Count;
      }
      else
      {
        total_need_nums.Add(quality_id, item.Count);
      }

      // 所持数
      if (!mStockCountDic.ContainsKey(quality_id))
      {
        mStockCountDic.Add(quality_id, new int[stock_item_slots.Length]);
      }
      for (int j = 0; j < stock_item_slots.Length; j++)
      {
        // 再集計が必要な場合を考慮してここで初期化
        if (mStockCountDic[quality_id][j] == 0)
        {
          mStockCountDic[quality_id][j] = stock_item_slots[j].GetItemCount(item_id, quality);
        }

        // Table j must line up with stock_item_slots[j]; each controller shows the count held in
        // that one storage.
        MaterialItemController item_controller = mMaterialItemControllers[j][i2];
        SystemUtility.Activate(item_controller);
        item_controller.SetItem(item, mStockCountDic[quality_id][j]);
      }
    }
    // Hides the remaining columns in every storage table.
    for (; i2 < mMaterialItemControllers[0].Length; i2++)
    {
      // 必要なアイテムがない場合、所持数欄を含めて非アクティブ化
      for (int j = 0; j < stock_item_slots.Length; j++)
      {
        SystemUtility.Deactivate(mMaterialItemControllers[j][i2]);
      }
    }

    // 所持できるで最大数を確認
    mMakeableNum = -1;
    // The makeable count is the minimum over keys of total stock divided by total need, using
    // integer division: stocks 7 and 10 against needs 2 and 3 give min(3, 3) = 3.
    foreach (int key in total_need_nums.Keys)
    {
      int need = total_need_nums[key];
      if (mStockCountDic.TryGetValue(key, out int[] stock_arr))
      {
        // 複数個のストレージ中に同素材が存在するケースを考慮
        int stock = 0;
        for (int j = 0; j < stock_arr.Length; j++)
        {
          stock += stock_arr[j];
        }

        if (mMakeableNum == -1)
        {
          mMakeableNum = stock / need;
        }
        // ある素材が、全素材セットで最小所持数の素材だったら最大数を更新
        else
        {
          mMakeableNum = Mathf.Min(mMakeableNum, stock / need);
        }
      }
    }
    // Capped at Define.Item.MAX_STACK.
    mMakeableNum = Mathf.Min(mMakeableNum, Define.Item.MAX_STACK);

    UpdateNeedNumTexts();
  }

  /// <summary>
  /// Shows the needs for num sets as each base need times num; base 3 with num 4 shows 12 spread
  /// across storages. Returns without doing anything before SetItems has run.
  /// </summary>
  public void SetMultiNum(int num)
  {
    if (mBaseNums == null) { return; }

    int[] need_nums = new int[mMaterialItemKeys.Length];

    for (int i = 0; i < need_nums.Length; i++)
    {
      need_nums[i] = mBaseNums[i] * num;
    }

    UpdateNeedNumTexts(need_nums);
  }

  /// <summary>
  /// 各素材必要数欄と警告の更新
  /// </summary>
  /// <param name="need_nums">
  /// 指定したものをテキストとして表示する and 手持ち数の警告を無視する. 指定がなければ基礎必要数を手持ちと比較し, 警告する.
  /// </param>
  private void UpdateNeedNumTexts(int[] need_nums = null)
  {
    for (int i = 0; i < mMaterialItemKeys.Length; i++)
    {
      int quality_id = mMaterialItemKeys[i];
      int need_num =
          need_nums == null ?
          mBaseNums[i] :
          need_nums[i];
      // The priority storage is drawn from first, then the others in index order, and need_num
      // carries the remainder through GetNeedNum's out parameter. A need of 10 with the priority
      // storage holding 4 and the others 3 and 5 shows 4, 3 and 3, leaving 0.
      int priority_index = mPrioritySlotIndexes[i];

      mMaterialItemControllers[priority_index][i].SetNum(
          GetNeedNum(need_num, mStockCountDic[quality_id][priority_index], out need_num),
          is_sufficient: true
      );

      for (int j = 0; j < mMaterialItemControllers.Length; j++)
      {
        if (j == priority_index) { continue; }

        mMaterialItemControllers[j][i].SetNum(
            GetNeedNum(need_num, mStockCountDic[quality_id][j], out need_num),
            is_sufficient: true
        );
      }

      // 必要数未達成時は、所持欄に警告を表示
      if (need_num > 0)
      {
        for (int j = 0; j < mMaterialItemControllers.Length; j++)
        {
          mMaterialItemControllers[j][i].SetIsShortageNum(true);
        }
      }
    }
  }

  /// <summary>
  /// Splits a need against one storage: it returns the part that storage covers and outputs what is
  /// still missing. A need of 10 with stock 4 returns 4 and leaves 6.
  /// </summary>
  private int GetNeedNum(int need_num, int stock_count, out int rest_need_num)
  {
    if (need_num <= stock_count)
    {
      rest_need_num = 0;
      return need_num;
    }

    rest_need_num = need_num - stock_count;
    return stock_count;
  }
}

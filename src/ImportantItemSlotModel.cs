using System;

/// <summary>
/// Key items keep their slots ordered by id, with duplicate stacks merged.
/// </summary>
[Serializable]
public class ImportantItemSlotModel : ItemSlotModel {
	public ImportantItemSlotModel () {
		mSlots = new ItemModel[Define.Item.IMPORTANT_ITEM_SLOT_LENGTH];
	}
	
	/// <summary>
	/// 大事なアイテムも結構勝手に増えてると思うので別途ソートしなきゃ
	/// </summary>
	/// <returns><c>true</c>, if add item was tryed, <c>false</c> otherwise.</returns>
	/// <param name="item_id">Item identifier.</param>
	/// <param name="quality">Quality.</param>
	/// <param name="count">Count.</param>
	/// <param name="usable_count">Usable count.</param>
	public override bool TryAddItem(int item_id, int quality, int count, int usable_count = -1) {
		// とりあえず追加しようとしてみる
		bool is_success = base.TryAddItem(item_id, quality, count, -1);
		
		// 勝手に登録されてると思うので並び変えよう
		if (is_success) {
			Sort();
		}
		
		return is_success;
	}
	
	public override bool TryReduceItem(int item_id, int quality, int count) {
		bool is_success = base.TryReduceItem(item_id, quality, count);
		
		if (is_success) {
			Sort();
		}
		
		return is_success;
	}
	
	private void Sort() {
		// Merging runs after sorting so that matching items sit next to each other.
		Array.Sort(mSlots, ItemModel.GetSortMethod(Define.Item.SortTypeEnum.ID));
		MergeSameItems(ref mSlots);
	}
}

using UnityEngine;

/// <summary>
/// 倉庫のひとまとまり（スロット）
/// </summary>
[System.Serializable]
public class StorageModel : ItemSlotModel
{
	[SerializeField]
	private Define.Storage.TypeEnum	mType;					// 倉庫のタイプ
	[SerializeField]
	private int											mTabCount;			// タブ数（カレンダー、宿屋を含む）

	/// <summary>
	/// Slots are laid out tab after tab; tab t occupies t*MAX_SLOT_LENGTH_PER_TAB onward.
	/// </summary>
	private int SlotLength{		get { return this.mTabCount * Define.Storage.MAX_SLOT_LENGTH_PER_TAB;  }  } 			// スロット数（カレンダー、宿屋を含む）

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="storage_type">倉庫の種類</param>
	public StorageModel( Define.Storage.TypeEnum storage_type ) : base()
	{
		this.mType			= storage_type;
		this.mTabCount	= Define.Storage.GetInitialTabCount( this.mType );

		this.mSlots	= new ItemModel[ this.SlotLength ];
	}

	/// <summary>
	/// 倉庫のタイプ
	/// </summary>
	public Define.Storage.TypeEnum Type { get { return this.mType; } }
	/// <summary>
	/// タブの数
	/// </summary>
	public int TabCount { get { return this.mTabCount; } }

	/// <summary>
	/// タブの数を設定する
	/// </summary>
	/// <param name="tab_count"></param>
	public void SetTabCount( int tab_count )
	{
		// Skip resizing when unchanged so slots are not rebuilt needlessly.
		if( this.mTabCount == tab_count ) return;

		this.mTabCount	= tab_count;
		// Lowering the tab count shrinks the slot array, so items in the removed tabs go to
		// whatever ChangeSlotNum does with them.
		base.ChangeSlotNum( this.SlotLength );
	}

	/// <summary>
	/// 指定したタブ内に入る指定した位置のスロットの番号を取得する
	/// </summary>
	/// <param name="tab_index"></param>
	/// <param name="index"></param>
	/// <returns></returns>
	public int GetIndexInTab( int tab_index, int index )
	{
		return tab_index * Define.Storage.MAX_SLOT_LENGTH_PER_TAB + index;
	}

	/// <summary>
	/// 指定したタブ内に入るスロットを取得する
	/// </summary>
	/// <param name="tab_index"></param>
	/// <returns></returns>
	public ItemModel[] GetItemsInTab( int tab_index )
	{
		// Returns a copy; changes to it do not reach storage until written back as SortSlots does.
		ItemModel[] temp_slots	= new ItemModel[ Define.Storage.MAX_SLOT_LENGTH_PER_TAB ];	// コピー用
		System.Array.Copy( this.mSlots, tab_index * Define.Storage.MAX_SLOT_LENGTH_PER_TAB, temp_slots, 0, temp_slots.Length );
		return temp_slots;
	}

	/// <summary>
	/// 全てのスロットを並べ替える
	/// </summary>
	/// <param name="sort_type"></param>
	public void SortAllSlots( Define.Item.SortTypeEnum sort_type )
	{
		// Sorts by ID whatever sort_type is given.
		System.Array.Sort( this.mSlots, ItemModel.GetSortMethod( Define.Item.SortTypeEnum.ID ) );
		// Merging may leave empty slots in the array, which is why it is passed by ref.
		MergeSameItems( ref this.mSlots );
	}

	/// <summary>
	/// 指定したタブ内のスロットを並べ替える
	/// </summary>
	/// <param name="tab_index"></param>
	/// <param name="sort_type"></param>
	public void SortSlots( int tab_index, Define.Item.SortTypeEnum sort_type )
	{
		ItemModel[] items	= this.GetItemsInTab( tab_index );
		System.Array.Sort( items, ItemModel.GetSortMethod( sort_type ) );
		MergeSameItems( ref items );
		// Copies the sorted tab back over the same range, leaving other tabs untouched.
		System.Array.Copy( items, 0, this.mSlots, this.GetIndexInTab( tab_index, 0), items.Length );
	}
}

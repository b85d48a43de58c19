using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムブロック操作を行うコントローラークラス.
/// </summary>
public class ItemBlockUIPartController : UIPartController
{
	/// <summary>
	/// 通常時の通常のアイテムアイコンのアルファ値.
	/// </summary>
	private const float NORMAL_ALPHA_VALUE = 1.0f;

	/// <summary>
	/// 持ち上げられている時のアイテムアイコンのアルファ値.
	/// </summary>
	private const float HOISTED_ALPHA_VALUE = 70f / 255f;

	/// <summary>
	/// アニメーター.
	/// </summary>
	[SerializeField]
	private Animator mAnimator;

	/// <summary>
	/// 装備されているアイテムのフレーム.
	/// </summary>
	[SerializeField]
	private GameObject mEquipItemFrame;

	/// <summary>
	/// アイテムアイコン.
	/// </summary>
	[SerializeField]
	private Image mItemIcon;

	/// <summary>
	/// アイテムの影となるアイコン.
	/// </summary>
	[SerializeField]
	private Image mItemShadowIcon;

	/// <summary>
	/// アイテムのクオリティアイコン.
	/// </summary>
	[SerializeField]
	private RateIconController mItemQuality;

	/// <summary>
	/// アイテムの個数テキスト.
	/// </summary>
	[SerializeField]
	private Text mTextNum;

	/// <summary>
	/// アイテムアイコンのアウトラインコンポーネント.
	/// </summary>
	[SerializeField]
	private UICustomOutline mItemIconOutline;

	/// <summary>
	/// 通常時アニメーションのハッシュ.
	/// </summary>
	private static readonly int NORMAL_ANIMATION_HASH = Animator.StringToHash("UI_ItemBlock_01_01");

	/// <summary>
	/// 持ち上げられた時のアニメーションのハッシュ.
	/// </summary>
	private static readonly int LIFT_ANIMATION_HASH = Animator.StringToHash("UI_ItemBlock_01_02");

	/// <summary>
	/// アイテムモデル.
	/// </summary>
	private ItemModel mItemModel;

	/// <summary>
	/// 格納されているアイテム一覧の種類.
	/// </summary>
	private StoringTypeEnum mStoringType;

	/// <summary>
	/// スロット番号.
	/// </summary>
	private int mSlotIndex;

	/// <summary>
	/// 装備されているかどうか.
	/// </summary>
	private bool mIsEquip;

	/// <summary>
	/// アイテムがセットされているかどうか.
	/// </summary>
	private bool mIsSetItem;

	/// <summary>
	/// アイテムモデル.
	/// </summary>
	public ItemModel Item { get { return mItemModel; } }

	/// <summary>
	/// 格納されているアイテム一覧の種類.
	/// </summary>
	public StoringTypeEnum StoringType { get { return mStoringType; } }

	/// <summary>
	/// スロット番号.
	/// </summary>
	public int SlotIndex { get { return mSlotIndex; } }

	/// <summary>
	/// 装備されているかどうか.
	/// </summary>
	public bool IsEquip { get { return mIsEquip; } }

	/// <summary>
	/// アイテムがセットされているかどうか.
	/// </summary>
	public bool IsSetItem { get { return mIsSetItem; } }

	/// <summary>
	/// 格納されているアイテム一覧の種類.
	/// </summary>
	public enum StoringTypeEnum
	{
		/// <summary>
		/// 初期値.
		/// </summary>
		None,

		/// <summary>
		/// インベントリー.
		/// </summary>
		Inventory,

		/// <summary>
		/// チェスト.
		/// </summary>
		Storage
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		mItemQuality.Initialize();
		SystemUtility.Deactivate(mEquipItemFrame);
		mItemIcon.sprite = null;
		mItemShadowIcon.sprite = null;
		mTextNum.text = null;
	}

	/// <summary>
	/// アイテムをセットする.
	/// </summary>
	/// <param name="item">アイテムモデル.</param>
	/// <param name="is_equip">装備されているかどうか.</param>
	public void SetItem(ItemModel item, bool is_equip)
	{
		// Passing null empties the block; Clear relies on this.
		mItemModel = item;
		mIsSetItem = (item != null);
		mIsEquip = is_equip;
		if (mIsSetItem)
		{
			// The sprite loads through a callback, so the icons are only turned on once it
			// arrives.
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item.Master.AtlasId, item.Master.Id,
			                                                         (Sprite sprite) =>
			{
				mItemIcon.sprite = mItemShadowIcon.sprite = sprite;
				SystemUtility.Activate(mItemIcon);
				SystemUtility.Activate(mItemShadowIcon);
			});
		}
		else
		{
			// Both sprites are cleared right away so an empty slot never shows the previous item.
			mItemIcon.sprite = mItemShadowIcon.sprite = null;
			SystemUtility.Deactivate(mItemIcon);
			SystemUtility.Deactivate(mItemShadowIcon);
		}
		if (mIsSetItem)
		{
			// The count text is only set when there is an item, so an empty block keeps its old
			// text; UpdateActivate hides it.
			mItemQuality.SetRate(item.Quality);
		}
		if (mIsSetItem)
		{
			mTextNum.text = item.Count.ToString();
		}
		// Visibility is applied last so it matches the new item and equip state.
		UpdateActivate();
	}

	/// <summary>
	/// ストレージの種類、インデックスを登録する.
	/// </summary>
	/// <param name="storing_type">格納しているアイテム一覧の種類.</param>
	/// <param name="index">アイテムインデックス番号.</param>
	public void SetStoringInfo(StoringTypeEnum storing_type, int index)
	{
		mStoringType = storing_type;
		mSlotIndex = index;
	}

	/// <summary>
	/// アイテム等の初期化.
	/// </summary>
	public void Clear()
	{
		SetItem(null, false);
		mStoringType = StoringTypeEnum.None;
		// -1 means the block has no slot.
		mSlotIndex = -1;
	}

	/// <summary>
	/// 通常状態を指定.
	/// </summary>
	public void ToNomal()
	{
		// Quality, count and equip frame come back, undoing ToHoisted and ToLift.
		UpdateActivate();
		mItemIconOutline.enabled = true;
		SetItemIconAlpha(NORMAL_ALPHA_VALUE);
		mAnimator.Play(NORMAL_ANIMATION_HASH);
	}

	/// <summary>
	/// ホールド状態を指定.
	/// </summary>
	public void ToLift()
	{
		// A lifted block hides its equip frame; ToNomal shows it again.
		SystemUtility.Deactivate(mEquipItemFrame);
		mItemIconOutline.enabled = true;
		SetItemIconAlpha(NORMAL_ALPHA_VALUE);
		mAnimator.Play(LIFT_ANIMATION_HASH);
	}

	/// <summary>
	/// 持ち上げられている状態を指定.
	/// </summary>
	public void ToHoisted()
	{
		// A hoisted block shows only a faded icon (alpha 70/255, about 0.27) with no outline.
		SystemUtility.Deactivate(mItemQuality);
		SystemUtility.Deactivate(mTextNum);
		mItemIconOutline.enabled = false;
		SetItemIconAlpha(HOISTED_ALPHA_VALUE);
	}

	/// <summary>
	/// 別のアイテムブロックと同じか.
	/// </summary>
	/// <param name="item_block">比較対象のアイテムブロック.</param>
	/// <returns>同じならtrue、違うならfalse.</returns>
	public bool Equals(ItemBlockUIPartController item_block)
	{
		// The item is compared by reference, so two stacks of the same item in different slots are
		// not equal.
		return mItemModel == item_block.Item && mStoringType == item_block.StoringType && mSlotIndex == item_block.SlotIndex;
	}

	/// <summary>
	/// アイテムアイコンのアルファ値をセットする.
	/// </summary>
	/// <param name="alpha">アルファ値.</param>
	private void SetItemIconAlpha(float alpha)
	{
		if (mItemIcon == null) { return; }

		Color color = mItemIcon.color;
		color.a = alpha;
		mItemIcon.color = color;
	}

	/// <summary>
	/// アクティベートするか管理.
	/// </summary>
	private void UpdateActivate()
	{
		// mItemModel is only read when mIsSetItem is true, so an empty block never touches a null
		// model.
		if (mIsSetItem && mItemModel.Master.HasQuality)
		{
			SystemUtility.Activate(mItemQuality);
		}
		else
		{
			SystemUtility.Deactivate(mItemQuality);
		}
		// Tools never show a count.
		if (mIsSetItem && !mItemModel.IsTool)
		{
			SystemUtility.Activate(mTextNum);
		}
		else
		{
			SystemUtility.Deactivate(mTextNum);
		}
		if (IsEquip)
		{
			SystemUtility.Activate(mEquipItemFrame);
		}
		else
		{
			SystemUtility.Deactivate(mEquipItemFrame);
		}
	}
}

/*
 * Shows the inventory's quick slots as a scrolling wheel of item icons. The table view creates and
 * recycles icon objects through two callbacks, which record each icon's slot index in a dictionary
 * keyed by the icon's hash code. Scrolling moves the inventory's QuickSlotIndex, scrolls the table
 * and replays the selection animations; a WaitTimer ticked from Update returns the wheel to normal
 * after SPREAD_TIME. In the normal state only the icon at the current quick slot is visible, while
 * UpdateTableView shows them all.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// アイテムをホイール状に表示するクラス.
/// </summary>
public class ItemSelectUIPartController : UIPartController
{
	/// <summary>
	/// 通常状態のアニメーション.
	/// </summary>
	private static readonly int NORMAL_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_02_01");

	/// <summary>
	/// 前に行くときに伸びるアニメーション.
	/// </summary>
	private static readonly int SPREAD_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_02_02");

	/// <summary>
	/// 伸びているアニメーションの時間.
	/// </summary>
	private static readonly float SPREAD_TIME = 1f;

	/// <summary>
	/// 時間.
	/// </summary>
	private WaitTimer mWaitTimer = new WaitTimer();

	/// <summary>
	/// アニメーター.
	/// </summary>
	[SerializeField]
	private Animator mAnimator;

	/// <summary>
	/// アイテムの名前テキスト.
	/// </summary>
	[SerializeField]
	private Text mTextName;

	/// <summary>
	/// ゲージ.
	/// </summary>
	[SerializeField]
	private GameObject mGauge;

	/// <summary>
	/// ゲージの画像.
	/// </summary>
	[SerializeField]
	private Image mSpriteGauge;

	/// <summary>
	/// UITableViewController.
	/// </summary>
	[SerializeField]
	private UITableViewController mUITableViewController;

	/// <summary>
	/// 左ボタンの画像.
	/// </summary>
	[SerializeField]
	private Image mLeftButtonSprite;

	/// <summary>
	/// 右ボタンの画像.
	/// </summary>
	[SerializeField]
	private Image mRightButtonSprite;

	/// <summary>
	/// アニメーションを管理するクラス.
	/// </summary>
	private EventHandleableAnimator mEventHandleableAnimator;

	/// <summary>
	/// アイテムアイコン一覧.
	/// </summary>
	private List<ItemIconUIPartController> mItemIcons = new List<ItemIconUIPartController>();

	/// <summary>
	/// ItemIconUIPartControllerのIDとそのインデックスの対応表.
	/// </summary>
	private Dictionary<int, int> mItemIconIndexTable = new Dictionary<int, int>();

	/// <summary>
	/// 現在のスロットの長さ.
	/// </summary>
	private int mCurrentSlotLength;

	/// <summary>
	/// 現在指してるインデックス.
	/// </summary>
	private int mCurrentSlotIndex;

	/// <summary>
	/// スクロールSE.
	/// </summary>
	[SerializeField]
	private Define.Sound.SEEnum mScrollSE;

	/// <summary>
	/// スクロールSEを取得.
	/// </summary>
	/// <value>スクロールSE.</value>
	public Define.Sound.SEEnum ScrollSE { get { return mScrollSE; } }

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		mUITableViewController.Initialize();
		// The callbacks are registered before any data is set, since BuildTableView's SetData
		// relies on them to fill icon objects.
		mUITableViewController.Setup(CreateItemIconCallback, UpdateItemIconCallback);

		mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(mAnimator.gameObject);

		UpdateButtonSprites();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void OpeningCallback()
	{
		// Every open rebuilds the table from the current quick slots and then hides all but the
		// selected icon.
		BuildTableView();
		ToNormal();
	}

	/// <summary>
	/// インデックスを一つ次に行く.
	/// </summary>
	/// <returns>成功した場合はtrue、失敗した場合はfalse.</returns>
	public bool ScrollFront()
	{
		// While the table is still moving, the scroll is refused and false is returned, so no
		// index change or sound happens.
		if (mUITableViewController.IsMoving()) { return false; }
		mEventHandleableAnimator.Play(SPREAD_ANIMATION_HASH);
		// After SPREAD_TIME, ToNormal runs and hides the non-selected icons again.
		mWaitTimer.Start(SPREAD_TIME, ToNormal);
		
		// With nothing in hand the quick slots are rebuilt first; the index is stepped back once
		// here and forward once below before the table scrolls.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand() == null)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.DecrementQuickSlotIndex();
			BuildTableView();
		}
		// The old index is kept so UpdateTableView can play the unselect animation on the icon
		// that was selected.
		int prev_index = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;
		SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IncrementQuickSlotIndex();
		mCurrentSlotIndex = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;
		// The index is passed by reference, so whatever value the table controller leaves is what
		// gets stored.
		mUITableViewController.ScrollFront(ref mCurrentSlotIndex);
		UpdateTableView(prev_index);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mScrollSE);
		return true;
	}

	/// <summary>
	/// インデックスを一つ前に戻す.
	/// </summary>
	/// <returns>成功した場合はtrue、失敗した場合はfalse.</returns>
	public bool ScrollBack()
	{
		if (mUITableViewController.IsMoving()) { return false; }
		mEventHandleableAnimator.Play(SPREAD_ANIMATION_HASH);
		mWaitTimer.Start(SPREAD_TIME, ToNormal);

		// Unlike ScrollFront, the index is not stepped here after rebuilding; only the decrement
		// below moves it.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand() == null)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
			BuildTableView();
		}
		int prev_index = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;
		SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.DecrementQuickSlotIndex();
		mCurrentSlotIndex = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;
		mUITableViewController.ScrollBack(ref mCurrentSlotIndex);
		UpdateTableView(prev_index);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mScrollSE);
		return true;
	}

	/// <summary>
	/// 強制的にアイテム情報を更新する.
	/// </summary>
	public void UpdateForcibly()
	{
		// A full rebuild happens only when the slot count or index differs from the cached values;
		// otherwise each existing icon is refilled in place from its recorded slot index.
		if (mCurrentSlotLength != SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlots.Length || mCurrentSlotIndex != SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex)
		{
			BuildTableView();
		}
		else
		{
			for (int i = 0; i < mItemIcons.Count; ++i)
			{
				SetItemModelAsIcon(SystemUtility.GetValue(mItemIconIndexTable, mItemIcons[i].GetHashCode()), mItemIcons[i]);
			}
			UpdateTableView();
		}
		// Both paths end in the normal state, so only the selected icon stays visible.
		ToNormal();
		UpdateButtonSprites();
	}

	/// <summary>
	/// ボタンの画像を設定.
	/// </summary>
	public void UpdateButtonSprites()
	{
		// Each button image is optional; loading is asynchronous, so the sprite is assigned only
		// inside the callback.
		if (mLeftButtonSprite != null)
		{
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID,
			                                                         Define.Sprite.Button.GetSpriteId(23),
			                                                         (Sprite sprite) =>
			{
				mLeftButtonSprite.sprite = sprite;
			});
		}
		if (mRightButtonSprite != null)
		{
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID,
			                                                         Define.Sprite.Button.GetSpriteId(24),
			                                                         (Sprite sprite) =>
			{
				mRightButtonSprite.sprite = sprite;
			});
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Ticking the timer every frame is what lets the ToNormal scheduled by a scroll fire.
		mWaitTimer.Update();
	}

	/// <summary>
	/// テーブルビューを構築する.
	/// </summary>
	private void BuildTableView()
	{
		// Both collections are emptied first because Dictionary.Add in the create callback throws
		// on a hash code already present.
		mItemIcons.Clear();
		mItemIconIndexTable.Clear();
		mUITableViewController.SetData(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlots.Length,
		                               SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex);
		// These cached values are what UpdateForcibly compares against to decide whether to
		// rebuild.
		mCurrentSlotLength = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlots.Length;
		mCurrentSlotIndex = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;
		UpdateTableView();
	}

	/// <summary>
	/// テーブルビューを更新する.
	/// </summary>
	/// <param name="prev_selected_index">前のインデックス.</param>
	private void UpdateTableView(int prev_selected_index = -1)
	{
		mTextName.text = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand();
		UpdateGauge();
		// With prev_selected_index -1 every icon jumps straight to its state; otherwise, scrolling
		// from slot 2 to 3 for example, icon 3 plays ToSelected, icon 2 plays ToUnselected and the
		// rest are left alone.
		for (int i = 0; i < mItemIcons.Count; ++i)
		{
			mItemIcons[i].Show();
			if (SystemUtility.GetValue(mItemIconIndexTable, mItemIcons[i].GetHashCode()) == SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex)
			{
				if (prev_selected_index == -1)
				{
					mItemIcons[i].ToSelectedImmediately();
				}
				else
				{
					mItemIcons[i].ToSelected();
				}
			}
			else
			{
				if (prev_selected_index == -1)
				{
					mItemIcons[i].ToUnselectedImmediately();
				}
				else if (SystemUtility.GetValue(mItemIconIndexTable, mItemIcons[i].GetHashCode()) == prev_selected_index)
				{
					mItemIcons[i].ToUnselected();
				}
			}
		}
	}

	/// <summary>
	/// ゲージを更新する.
	/// </summary>
	private void UpdateGauge()
	{
		ItemModel item_model = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// The gauge appears only for a tool in hand whose MaxUsableCount is not -1; for example 3
		// uses left of 10 gives a fill of 0.3, and a full count gives exactly 1.
		if (item_model != null && item_model.IsTool && item_model.Tool.MaxUsableCount != -1)
		{
			SystemUtility.Activate(mGauge);
			mSpriteGauge.fillAmount = item_model.UsableCount == item_model.Tool.MaxUsableCount ? 1.0f : (float)item_model.UsableCount / (float)item_model.Tool.MaxUsableCount;
		}
		else
		{
			SystemUtility.Deactivate(mGauge);
		}
	}

	/// <summary>
	/// アイテムアイコンを作る時のコールバック.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="obj">インデックスに紐ずいたオブジェクト.</param>
	private void CreateItemIconCallback(int index, GameObject obj)
	{
		// The icon component is added at run time, which is why its Initialize finds its children
		// by path.
		ItemIconUIPartController controller = obj.AddComponent<ItemIconUIPartController>();
		controller.Initialize();
		SetItemModelAsIcon(index, controller);
		mItemIcons.Add(controller);
		// The hash code keys the slot index so later lookups can tell which slot each recycled
		// object shows.
		mItemIconIndexTable.Add(controller.GetHashCode(), index);
	}

	/// <summary>
	/// アイテムアイコンを更新する時のコールバック.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="obj">インデックスに紐ずいたオブジェクト.</param>
	private void UpdateItemIconCallback(int index, GameObject obj)
	{
		ItemIconUIPartController controller = obj.GetComponent<ItemIconUIPartController>();
		SetItemModelAsIcon(index, controller);
		// The indexer overwrites the old entry, since a recycled object now shows a different
		// slot.
		mItemIconIndexTable[controller.GetHashCode()] = index;
	}

	/// <summary>
	/// アイテムモデルをもとに、アイテムアイコンを作る.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="controller">アイテムアイコンを管理するコントローラー.</param>
	private void SetItemModelAsIcon(int index, ItemIconUIPartController controller)
	{
		// The index is used directly on QuickSlots, so it must lie within the array.
		ItemModel item_model = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlots[index];
		if (item_model != null)
		{
			controller.SetItemId(item_model.Id);
			controller.SetCount(item_model.Count);
			controller.SetQuality(item_model.Quality, item_model.Master.HasQuality);
		}
		else
		{
			// An empty slot is shown as id 0, count 0 (text hidden) and no quality.
			controller.SetItemId(0);
			controller.SetCount(0);
			controller.SetQuality(0, false);
		}
	}

	/// <summary>
	/// 通常時の動きに変える.
	/// </summary>
	private void ToNormal()
	{
		// Only the icon whose recorded index equals QuickSlotIndex stays visible; every other icon
		// is hidden.
		mEventHandleableAnimator.Play(NORMAL_ANIMATION_HASH);
		for (int i = 0; i < mItemIcons.Count; ++i)
		{
			if (SystemUtility.GetValue(mItemIconIndexTable, mItemIcons[i].GetHashCode()) == SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex)
			{
				mItemIcons[i].Show();
			}
			else
			{
				mItemIcons[i].Hide();
			}
		}
	}
}

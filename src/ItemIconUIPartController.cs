/*
 * Shows one item icon with its count text and quality rating and plays its selection animations.
 * Initialize looks up the child parts under "Controller" by fixed path and must run before the
 * other methods. Sprites load through the atlas factory and arrive in LoadedSpriteCallback.
 * ToSelected and ToUnselected play a transition clip whose completion callback starts the matching
 * steady clip; the Immediately variants jump straight to the steady clip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// アイテムのアイコンクラス.
/// </summary>
public class ItemIconUIPartController : UIPartController
{
	/// <summary>
	/// 選択状態を解除するアニメーションのハッシュ.
	/// </summary>
	private static readonly int TO_UNSELECTED_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_01_01");

	/// <summary>
	/// 選択状態にするアニメーションのハッシュ.
	/// </summary>
	private static readonly int TO_SELECTED_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_01_02");

	/// <summary>
	/// 選択状態にするアニメーションのハッシュ.
	/// </summary>
	private static readonly int SELECTED_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_01_03");

	/// <summary>
	/// 選択状態を解除するアニメーションのハッシュ.
	/// </summary>
	private static readonly int UNSELECTED_ANIMATION_HASH = Animator.StringToHash("UI_ItemSelect_01_04");

	/// <summary>
	/// アニメーター.
	/// </summary>
	[SerializeField]
	private Animator mAnimator = null;

	/// <summary>
	/// アイテムのアイコン.
	/// </summary>
	[SerializeField]
	private Image mIconItem = null;

	/// <summary>
	/// 個数のテキスト.
	/// </summary>
	[SerializeField]
	private Text mTextNum = null;

	/// <summary>
	/// クオリティのアイコン.
	/// </summary>
	[SerializeField]
	private RateIconController mQuality = null;

	/// <summary>
	/// 文字列生成クラス.
	/// </summary>
	private StringBuilder mStringBuilder = new StringBuilder();

	/// <summary>
	/// アニメーション再生中に呼ばれるコールバックを扱えるコンポーネント.
	/// </summary>
	private EventHandleableAnimator mEventHandleableAnimator;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		// The serialized fields are overwritten by these lookups, so the object's hierarchy must
		// contain exactly these child paths.
		mAnimator = transform.Find("Controller").GetComponent<Animator>();
		mIconItem = transform.Find("Controller/Icon_Item").GetComponent<Image>();
		mTextNum = transform.Find("Controller/Text_Num").GetComponent<Text>();
		mQuality = transform.Find("Controller/Quality").GetComponent<RateIconController>();
		mQuality.Initialize();
		// The animator handle obtained here is used by every To... method, so they cannot run
		// before Initialize.
		mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(mAnimator.gameObject);
	}

	/// <summary>
	/// アイテムIDを指定して、アイテムアイコンをセットする.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public void SetItemId(int item_id)
	{
		ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);
		// An id with no master entry hides the image and skips loading; the previous sprite stays
		// assigned but hidden.
		if (item == null)
		{
			SystemUtility.Deactivate(mIconItem);
			return;
		}
		SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item.AtlasId, item_id, LoadedSpriteCallback);
	}

	/// <summary>
	/// 所持数を指定するメソッド.
	/// </summary>
	/// <param name="count">所持数.</param>
	public void SetCount(int count)
	{
		// Counts of 0 or 1 show no number; for example 1 hides the text while 5 shows "5".
		if (count <= 1)
		{
			mTextNum.text = null;
			SystemUtility.Deactivate(mTextNum);
		}
		else
		{
			// Setting Length to 0 empties the reused builder before the count is appended.
			mStringBuilder.Length = 0;
			mStringBuilder.Append(count);

			if (mTextNum != null)
			{
				SystemUtility.Activate(mTextNum);
				mTextNum.text = mStringBuilder.ToString();
			}
		}
	}

	/// <summary>
	/// クオリティをセットする.
	/// </summary>
	/// <param name="quality">クオリティ値.</param>
	/// <param name="has_quality">クオリティを持っているかフラグ.</param>
	public void SetQuality(int quality, bool has_quality)
	{
		// Without quality the rating is hidden and its previous rate is left as it was.
		if (has_quality)
		{
			SystemUtility.Activate(mQuality);
			mQuality.SetRate(quality);
		}
		else
		{
			SystemUtility.Deactivate(mQuality);
		}
	}

	/// <summary>
	/// 選択された状態になる.
	/// </summary>
	public void ToSelected()
	{
		// Selected runs as the completion callback, moving from the transition clip to the steady
		// selected clip.
		mEventHandleableAnimator.Play(TO_SELECTED_ANIMATION_HASH, Selected);
	}

	/// <summary>
	/// 通常状態から選択された状態になる.
	/// </summary>
	public void ToSelectedImmediately()
	{
		Selected();
	}

	/// <summary>
	/// 選択から解除される状態になる.
	/// </summary>
	public void ToUnselected()
	{
		mEventHandleableAnimator.Play(TO_UNSELECTED_ANIMATION_HASH, Unselected);
	}

	/// <summary>
	/// 通常状態になる.
	/// </summary>
	public void ToUnselectedImmediately()
	{
		Unselected();
	}

	/// <summary>
	/// 画像が読み込まれた後に呼ばれるコールバック.
	/// </summary>
	/// <param name="sprite">読み込んだ画像.</param>
	private void LoadedSpriteCallback(Sprite sprite)
	{
		if (mIconItem != null)
		{
			mIconItem.sprite = sprite;
			// A null sprite hides the image instead of showing an empty one.
			if (sprite != null)
			{
				SystemUtility.Activate(mIconItem);
			}
			else
			{
				SystemUtility.Deactivate(mIconItem);
			}
		}
	}

	/// <summary>
	/// 選択しているアニメーション終了時に呼ばれるメソッド.
	/// </summary>
	private void Selected()
	{
		mEventHandleableAnimator.Play(SELECTED_ANIMATION_HASH);
	}

	/// <summary>
	/// 選択を解除しているアニメーション終了時に呼ばれるメソッド.
	/// </summary>
	private void Unselected()
	{
		mEventHandleableAnimator.Play(UNSELECTED_ANIMATION_HASH);
	}
}

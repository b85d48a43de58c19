/*
 * Shows one material slot: the item icon, a required count, an optional possession count and
 * quality stars. It tints the count text and the background when the requirement exceeds what is
 * held. SetItem stores the base requirement and the possession, then calls SetNum. SetNum compares
 * the count it is given against the stored possession and passes the result to SetIsShortageNum,
 * so SetItem must run before SetNum can give a meaningful warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialItemController : MonoBehaviour
{
  private const int SHOW_MAX_NUM = 999;
  private const string OVER_MAX_NUM_TEXT = "999+";

  [SerializeField]
  private Image mBaseSprite = null;

  [SerializeField]
  private Image mItemIcon = null;

  [SerializeField]
  private Text mNumText = null;

  [SerializeField]
  private Text mPossessionText = null;

  [SerializeField]
  private RateIconController mRateIconController = null;

  private int mBaseNum;
  private int mPossession;

  public void SetItem(ItemModel material_item, int possession)
  {
    if (material_item == null)
    {
      // A null item hides the whole slot and keeps the counts stored by the previous call.
      SystemUtility.Deactivate(this);
      return;
    }

    SystemUtility.Activate(this);

    mBaseNum = material_item.Count;
    mPossession = possession;

    if (mItemIcon != null && material_item.Master != null) { SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(material_item.Master.AtlasId, material_item.Master.Id, (sprite) => { mItemIcon.sprite = sprite; }); }

    // 数量表示部分の更新
    SetNum(mBaseNum);

    if (mPossessionText != null)
    {
      SetNumText(mPossessionText, mPossession);
    }

    // クオリティ表示を更新
    if (mRateIconController != null)
    {
      mRateIconController.Initialize();
      if (material_item.Master.HasQuality)
      {
        mRateIconController.SetRate(material_item.Quality);
      }
      else
      {
        SystemUtility.Deactivate(mRateIconController);
      }
    }
  }

  /// <summary>
  /// With the default is_sufficient false, num 5 against possession 3 turns the warning on, while 3
  /// against 3 does not; passing true suppresses the warning whatever the possession.
  /// </summary>
  public void SetNum(int num, bool is_sufficient = false)
  {
    // 必要数が手持ち数を超える場合は警告色に変える true:警告する false:警告しない
    bool is_show_warning = !is_sufficient && mPossession < num;

    if (mNumText != null)
    {
      SetNumText(mNumText, num);
    }

    // 警告を表示するかしないか
    SetIsShortageNum(is_show_warning);
  }

  public void SetIsShortageNum(bool is_shortage_num)
  {
    // 文字色
    if (mNumText != null)
    {
      if (is_shortage_num)
      {
        mNumText.color = Define.UI.Shop.SHOTAGE_TEXT_COLOR;
      }
      else
      {
        mNumText.color = Define.UI.Shop.DEFAULT_TEXT_COLOR;
      }
    }

    // 材料素材背景色
    if (mBaseSprite != null)
    {
      Color color;
      if (is_shortage_num)
      {
        color = Define.UI.Shop.SHOTAGE_SPRITE_COLOR;
      }
      else
      {
        color = Define.UI.Shop.BASE1_SPRITE_COLOR;
      }
      // Keeps the image's current alpha so only the hue follows the shortage state; a
      // half-transparent background stays half-transparent.
      color.a = mBaseSprite.color.a;
      mBaseSprite.color = color;
    }
  }

  /// <summary>
  /// Only values strictly above SHOW_MAX_NUM are replaced: 999 shows "999", while 1000 shows
  /// "999+".
  /// </summary>
  private void SetNumText(Text num_text_ui, int num)
  {
    // 指定数値以上の場合は "999+" と表示する
    num_text_ui.text = num > SHOW_MAX_NUM ? OVER_MAX_NUM_TEXT : num.ToString();
  }
}

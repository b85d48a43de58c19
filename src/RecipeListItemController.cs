/*
 * Shows one recipe in the cooking recipe list: the dish icon, name, recovery and sell price, the
 * cooking tool, and one material slot per serialized controller. SetItem stores the recipe and
 * fills the fixed parts, then calls Refresh, which recomputes stock and the two shortage flags;
 * Refresh can also be called alone. A material's stock is its inventory count plus its
 * refrigerator count. The entry background switches to the cannot-buy color when any material is
 * short or the required tool is missing. Left clicks and hovers are forwarded to OnClickAction and
 * OnEnterAction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 料理の作り方リストに表示する料理情報を管理するオブジェクトにアタッチ
/// </summary>
public class RecipeListItemController : MonoBehaviour
  , IPointerDownHandler, IPointerEnterHandler
{
  /// <summary>
  /// ベース画像
  /// </summary>
  [SerializeField]
  private Image mBaseSprite = null;

  /// <summary>
  /// カーソル付加先
  /// </summary>
  [SerializeField]
  private Transform mCursorRoot = null;

  /// <summary>
  /// アイテム画像
  /// </summary>
  [SerializeField]
  private Image mItemIcon = null;

  /// <summary>
  /// 料理名
  /// </summary>
  [SerializeField]
  private Text mNameText = null;

  /// <summary>
  /// HP料理素材に表示するHPタイトル
  /// </summary>
  [SerializeField]
  private Text mRecoveryTitleText = null;

  /// <summary>
  /// 回復値
  /// </summary>
  [SerializeField]
  private Text mRecoveryText = null;

  /// <summary>
  /// 売値素材に表示する売値タイトル
  /// </summary>
  [SerializeField]
  private Text mSellPriceTitleText = null;

  /// <summary>
  /// 売値
  /// </summary>
  [SerializeField]
  private Text mSellPriceText = null;

  /// <summary>
  /// 材料素材
  /// </summary>
  [SerializeField]
  private MaterialItemController[] mMaterialItemControllers = null;

  /// <summary>
  /// 調理道具ベース画像
  /// </summary>
  [SerializeField]
  private Image mCookingToolBaseSprite = null;

  /// <summary>
  /// 調理器具アイコン
  /// </summary>
  [SerializeField]
  private Image mCookingToolIcon = null;

  /// <summary>
  /// 調理器具テキスト
  /// </summary>
  [SerializeField]
  private Text mCookingToolText = null;

  /// <summary>
  /// Recipe from the last SetItem call; Refresh reads it.
  /// </summary>
  private CookingRecipeDataModel mRecipeData;

  /// <summary>
  /// 材料素材がどれか足りてない時true 足りていたらfalse 
  /// </summary>
  public bool IsShortageMaterials { get { return mIsShortageMaterials; } }
  // 材料素材がどれか足りてない時true 足りていたらfalse
  private bool mIsShortageMaterials = false;

  /// <summary>
  /// 必要な調理器具を持っていない場合にtrue
  /// </summary>
  public bool IsNotHaveCookingTool { get { return mIsNotHaveCookingTool; } }
  // 必要な調理器具を持っていない場合にtrue
  private bool mIsNotHaveCookingTool = false;

  public System.Action OnClickAction { get; set; }
  public System.Action OnEnterAction { get; set; }

  /// <summary>
  /// 初期化
  /// </summary>
  public void Initialize()
  {
    mRecoveryTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0054);
    mSellPriceTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0055);
  }

  public void SetItem(CookingRecipeDataModel data)
  {
    mRecipeData = data;
    // A null recipe leaves the previous contents, and Refresh then does nothing.
    if (data == null) { return; }

    // 設定してあるアイテムの情報に基づいて、Spriteや文字とかを変更する
    SystemUtility.Activate(mItemIcon);
    SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(mRecipeData.AtlasId, mRecipeData.SpriteId, (sprite) => { mItemIcon.sprite = sprite; });
    mNameText.text = mRecipeData.Name;
    mRecoveryText.text = mRecipeData.RecoveryValueText;
    mSellPriceText.text = SystemUtility.GetMoneyString(mRecipeData.SellPrice);

    if (mRecipeData.IsNeedCookingTool)
    {
      SystemUtility.Activate(mCookingToolIcon);
      SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COOKING_TOOL_ATLAS_ID, mRecipeData.CookingToolIconId, (sprite) => { mCookingToolIcon.sprite = sprite; });
      mCookingToolText.text = mRecipeData.CookingToolName;
    }
    else
    {
      SystemUtility.Deactivate(mCookingToolIcon);
      mCookingToolText.text = string.Empty;
    }

    Refresh();
  }

  public void Refresh()
  {
    if (mRecipeData == null) { return; }

    // 材料素材リスト設定
    mIsShortageMaterials = false;
    int i = 0;
    for (; i < mRecipeData.MaterialItems.Length && i < mMaterialItemControllers.Length; ++i)
    {
      ItemModel item = mRecipeData.MaterialItems[i];

      // Only the inventory and the refrigerator are counted here, both queried with quality -1.
      int stock = SingletonMonoBehaviour<UserManager>.Instance.User.GetItemCountFromInventory(item.Id, -1);
      stock += SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.GetItemCount(item.Id, -1);

      // Once any material is short the flag stays true for the rest of the loop: needing 4 with 2
      // in the inventory and 1 in the refrigerator gives stock 3 and marks a shortage.
      mIsShortageMaterials = mIsShortageMaterials || stock < item.Count;
      mMaterialItemControllers[i].SetItem(item, stock);
    }

    // 必要素材が足りない場合は表示を消しておく
    for (; i < mMaterialItemControllers.Length; i++)
    {
      SystemUtility.Deactivate(mMaterialItemControllers[i]);
    }

    // 調理器具を持っているかどうか確認
    mIsNotHaveCookingTool = mRecipeData.IsNeedCookingTool ?
      SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetCookingTool(mRecipeData.CookingToolId) == null :
      false;

    // 持っていない場合は文字色を警告色に変える
    mCookingToolText.color = mIsNotHaveCookingTool ? Define.UI.Shop.SHOTAGE_TEXT_COLOR : Define.UI.Shop.DEFAULT_TEXT_COLOR;

    Color color = mIsNotHaveCookingTool ? Define.UI.Shop.SHOTAGE_SPRITE_COLOR : Define.UI.Shop.BASE1_SPRITE_COLOR;
    // Keeps the tool background's alpha so only the hue changes.
    color.a = mCookingToolBaseSprite.color.a;
    mCookingToolBaseSprite.color = color;

    // 材料素材、調理道具が足りない場合は警告色に戻す
    mBaseSprite.color = mIsShortageMaterials || mIsNotHaveCookingTool ? Define.UI.Shop.CAN_NOT_BUY_SPRITE_COLOR : Define.UI.Shop.DEFAULT_SPRITE_COLOR;
  }

  public void SetCursor(Transform cursor)
  {
    // With false, the cursor keeps its local position, rotation and scale relative to mCursorRoot
    // rather than its old world placement.
    cursor.SetParent(mCursorRoot, false);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    // Only the left button counts, and the input is marked handled before the callback runs.
    if (eventData.button != PointerEventData.InputButton.Left) { return; }

    SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

    if (OnClickAction != null)
    {
      OnClickAction();
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    // Hover is reported only after real mouse movement.
    if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved) { return; }

    if (OnEnterAction != null)
    {
      OnEnterAction();
    }
  }
}

/*
 * Lets the player pick a quantity between a minimum and a maximum with four arrow images: up and
 * down step by 10, left and right by 1. Setup must be called first; it sets the range, resets the
 * value to the minimum and refreshes the arrows and the text. Every change goes through AddNum,
 * which clamps the value, updates the arrows and text, and then calls OnChangeNumAction. Arrows at
 * a range limit are deactivated, and the Arrow methods refuse to act while their image is
 * inactive, so deactivation also serves as the limit check for any caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 数量選択コントローラ
/// </summary>
public class NumSelectController : MonoBehaviour,
  IPointerDownHandler
{
  /// <summary>
  /// 上下矢印のステップ数
  /// </summary>
  private const int ARROW_UP_DOWN_STEP_NUM = 10;

  /// <summary>
  /// 左右矢印のステップ数
  /// </summary>
  private const int ARROW_LEFT_RIGHT_STEP_NUM = 1;

  /// <summary>
  /// 数量テキスト
  /// </summary>
  [SerializeField]
  Text mNumText = null;

  /// <summary>
  /// 上矢印ボタン
  /// </summary>
  [SerializeField]
  private Image mArrowUp = null;

  /// <summary>
  /// 下矢印ボタン
  /// </summary>
  [SerializeField]
  private Image mArrowDown = null;

  /// <summary>
  /// 左矢印ボタン
  /// </summary>
  [SerializeField]
  private Image mArrowLeft = null;

  /// <summary>
  /// 右矢印ボタン
  /// </summary>
  [SerializeField]
  private Image mArrowRight = null;

  /// <summary>
  /// 数量の最小値
  /// </summary>
  int mMinNum;

  /// <summary>
  /// 数量の最大値
  /// </summary>
  int mMaxNum;

  /// <summary>
  /// 数量
  /// </summary>
  int mNum;

  /// <summary>
  /// 数量
  /// </summary>
  public int Num { get { return mNum; } }

  /// <summary>
  /// 数量が変更された時に実行される処理
  /// </summary>
  public Action OnChangeNumAction { get; set; }

  /// <summary>
  /// セットアップ
  /// </summary>
  /// <param name="min">数量の最小値</param>
  /// <param name="max">数量の最大値</param>
  public void Setup(int min, int max)
  {
    mMinNum = min;
    mMaxNum = max;
    mNum = mMinNum;

    UpdateButton();
    UpdateText();
  }

  /// <summary>
  /// 上矢印ボタン操作
  /// </summary>
  public bool ArrowUp()
  {
    // Returns false without changing the value while the arrow is hidden, which UpdateButton does
    // once mNum equals the maximum.
    if (!mArrowUp.isActiveAndEnabled){ return false; }
    AddNum(ARROW_UP_DOWN_STEP_NUM);
    return true;
  }


  /// <summary>
  /// 下矢印ボタン操作
  /// </summary>
  public bool ArrowDown()
  {
    if (!mArrowDown.isActiveAndEnabled) { return false; }
    AddNum(-ARROW_UP_DOWN_STEP_NUM);
    return true;
  }

  /// <summary>
  /// 左矢印ボタン操作
  /// </summary>
  public bool ArrowLeft()
  {
    if (!mArrowLeft.isActiveAndEnabled) { return false; }
    AddNum(-ARROW_LEFT_RIGHT_STEP_NUM);
    return true;
  }

  /// <summary>
  /// 右矢印ボタン操作
  /// </summary>
  public bool ArrowRight()
  {
    if (!mArrowRight.isActiveAndEnabled) { return false; }
    AddNum(ARROW_LEFT_RIGHT_STEP_NUM);
    return true;
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    if (eventData.button != PointerEventData.InputButton.Left) { return; }

    // The input is marked handled before the hit test, so a left click that hits no arrow still
    // counts as handled.
    SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

    GameObject picked_object = eventData.pointerCurrentRaycast.gameObject;

    // Only the exact raycast target is compared, so a hit on any other object, such as a child of
    // an arrow image, does nothing.
    if (picked_object == this.mArrowUp.gameObject)
    {
      ArrowUp();
    }
    else if (picked_object == this.mArrowDown.gameObject)
    {
      ArrowDown();
    }
    else if (picked_object == this.mArrowLeft.gameObject)
    {
      ArrowLeft();
    }
    else if (picked_object == this.mArrowRight.gameObject)
    {
      ArrowRight();
    }
  }

  /// <summary>
  /// 数量加算
  /// </summary>
  void AddNum(int value)
  {
    int num = mNum + value;
    // Clamps instead of rejecting: with range 1..25 and value 20, ArrowUp gives 25, not 30.
    if (num < mMinNum)
    {
      num = mMinNum;
    }
    else if (num > mMaxNum)
    {
      num = mMaxNum;
    }

    mNum = num;
    UpdateButton();
    UpdateText();

    // Called after the text is updated, so the handler reads the new Num.
    if (OnChangeNumAction != null) { OnChangeNumAction(); }
  }

  /// <summary>
  /// テキスト更新
  /// </summary>
  void UpdateText()
  {
    this.mNumText.text = mNum.ToString();
  }

  /// <summary>
  /// ボタン有効化/無効化
  /// </summary>
  void UpdateButton()
  {
    // 上矢印/右矢印
    if (mNum == mMaxNum)
    {
      SystemUtility.Deactivate(mArrowUp);
      SystemUtility.Deactivate(mArrowRight);
    }
    else if (!mArrowRight.isActiveAndEnabled)
    {
      SystemUtility.Activate(mArrowUp);
      SystemUtility.Activate(mArrowRight);
    }

    // 下矢印/左矢印
    if (mNum == mMinNum)
    {
      SystemUtility.Deactivate(mArrowDown);
      SystemUtility.Deactivate(mArrowLeft);
    }
    else if (!mArrowLeft.isActiveAndEnabled)
    {
      SystemUtility.Activate(mArrowDown);
      SystemUtility.Activate(mArrowLeft);
    }
  }
}

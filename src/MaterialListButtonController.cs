/*
 * Extends ButtonController to show a material entry on a button. The button shows either an item's
 * icon, name and quality stars, or an empty state with a caution text instead. SetItem and
 * SetDisable hide the caution text while SetEmpty shows it. The caution text may be unassigned
 * everywhere except SetCautionText, which writes to it directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 納品素材ボタンUIプレハブにアタッチ
/// 素材情報をセットする
/// </summary>
public class MaterialListButtonController : ButtonController
{
  /// <summary>
  /// 説明テキスト(テキストが入っているオブジェクト)
  /// </summary>
  [SerializeField]
  private Text mCautionText = null;

  /// <summary>
  /// 素材アイテム用のプレハブを空の状態で初期化
  /// </summary>
  public void Initialize()
  {
    SetEmpty();
  }

  /// <summary>
  /// 説明テキストをセット
  /// </summary>
  public void SetCautionText(string text)
  {
    mCautionText.text = text;
  }


  /// <summary>
  /// 渡されたアイテムのUIをプレハブに反映
  /// </summary>
  public void SetItem(int atlas_id, int sprite_id, string name, int quality_rate)
  {
    SetIcon(atlas_id, sprite_id);
    SetText(name);
    // A quality rate of -1 hides the stars instead of setting them.
    if (quality_rate == -1)
    {
      DeactivateRate();
    }
    else
    {
      SetRate(quality_rate);
    }

    if (mCautionText != null)
    {
      SystemUtility.Deactivate(mCautionText);
    }
  }

  /// <summary>
  /// 空の状態にして説明テキストを表示
  /// </summary>
  public void SetEmpty()
  {
    DeactivateIcon();
    SetText(null);
    DeactivateRate();

    if (mCautionText != null)
    {
      SystemUtility.Activate(mCautionText);
    }
  }

  /// <summary>
  /// ボタンの無効化(本クラス内ではアイコン表示やテキストを消すだけで触れるタイルへの反映は行わない)
  /// </summary>
  public void SetDisable()
  {
    DeactivateIcon();
    SetText(null);
    DeactivateRate();

    if (mCautionText != null)
    {
      SystemUtility.Deactivate(mCautionText);
    }
  }

}

/*
 * Displays the running combo count for a minigame, stepping text and outline colors through six
 * tiers as the count reaches multiples of 20, and resetting on hide. Initialize fills the tier
 * lists and must run before UpdateText or HideText, both of which index into them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// コンボUIの制御
public class ComboUIPartController : UIPartController
{
  private static readonly int UPDATE_COMBO_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Combo_01_01"); // コンボが加算されたときのアニメーションハッシュ
  private static readonly int END_COMBO_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Combo_01_02");    // コンボ終了したときのアニメーションハッシュ

  // UI
  [SerializeField]
  private Text mNumText;                        // 何コンボしているかのテキスト
  [SerializeField]
  private Text mComboText;                      // コンボテキスト
  [SerializeField]
  private UICustomOutline mNumOutLine;          // 何コンボしているかのテキストの縁取り
  [SerializeField]
  private UICustomOutline mComboOutLine;        // コンボテキストの縁取り
  [SerializeField]
  private Animator mAnimator;                   // アニメーター

  [SerializeField]
  private Color mTextColor0for19;               // 0~19コンボのテキストの色
  [SerializeField]
  private Color mOutLineColor0for19;            // 0~19コンボのテキストの縁取りの色
  [SerializeField]
  private Color mTextColor20for39;              // 20~39コンボのテキストの色
  [SerializeField]
  private Color mOutLineColor20for39;           // 20~39コンボのテキストの縁取りの色
  [SerializeField]
  private Color mTextColor40for59;              // 40~59コンボのテキストの色
  [SerializeField]
  private Color mOutLineColor40for59;           // 40~59コンボのテキストの縁取りの色
  [SerializeField]
  private Color mTextColor60for79;              // 60~79コンボのテキストの色
  [SerializeField]
  private Color mOutLineColor60for79;           // 60~79コンボのテキストの縁取りの色
  [SerializeField]
  private Color mTextColor80for99;              // 80~99コンボのテキストの色
  [SerializeField]
  private Color mOutLineColor80for99;           // 80~99コンボのテキストの縁取りの色
  [SerializeField]
  private Color mTextColorOver100;              // 100以上コンボのテキストの色
  [SerializeField]
  private Color mOutLineColorOver100;           // 100以上コンボのテキストの縁取りの色

  /// <summary>
  /// List index matches mColorCount: 0 for 0-19 up to 5 for 100 and above.
  /// </summary>
  private List<Color> mTextColors = new List<Color>();         // テキストの色
  private List<Color> mOutLineColors = new List<Color>();      // テキストの縁取りの色
  private int mColorCount;

  // 初期化
  public void Initialize()
  {
    mTextColors.Clear();
    mTextColors.Add(mTextColor0for19);
    mTextColors.Add(mTextColor20for39);
    mTextColors.Add(mTextColor40for59);
    mTextColors.Add(mTextColor60for79);
    mTextColors.Add(mTextColor80for99);
    mTextColors.Add(mTextColorOver100);

    mOutLineColors.Clear();
    mOutLineColors.Add(mOutLineColor0for19);
    mOutLineColors.Add(mOutLineColor20for39);
    mOutLineColors.Add(mOutLineColor40for59);
    mOutLineColors.Add(mOutLineColor60for79);
    mOutLineColors.Add(mOutLineColor80for99);
    mOutLineColors.Add(mOutLineColorOver100);

    // Starts in the end clip, the same state HideText checks for.
    mAnimator.Play(END_COMBO_ANIMATION_HASH, 0, 0f);

    mColorCount = 0;
    mComboText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1406_0000);
    mComboText.color = mNumText.color = mTextColors[mColorCount];
    mNumText.text = "0";
  }

  // テキストを表示する
  public void UpdateText(int combo)
  {
    mAnimator.Play(UPDATE_COMBO_ANIMATION_HASH, 0, 0f);
    mNumText.text = combo.ToString();
    
    // 20コンボごとに色を変化させる
    if (combo % 20 == 0 && combo != 0 && mTextColors.Count - 1 > mColorCount)
    {
      mColorCount++;
      mComboText.color = mNumText.color = mTextColors[mColorCount];
      mComboOutLine.effectColor = mNumOutLine.effectColor = mOutLineColors[mColorCount];
    }
  }

  // テキストを非表示にする
  public void HideText()
  {
    // Returns when the end clip is already playing, so it is not restarted.
    if (mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == END_COMBO_ANIMATION_HASH) return;

    mAnimator.Play(END_COMBO_ANIMATION_HASH, 0, 0f);

    // Tier and colors go back to the first set for the next combo.
    mColorCount = 0;
    mComboText.color = mNumText.color = mTextColors[mColorCount];
    mComboOutLine.effectColor = mNumOutLine.effectColor = mOutLineColors[mColorCount];
  }
}

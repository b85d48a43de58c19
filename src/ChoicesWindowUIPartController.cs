/*
 * Shows a vertical list of choices using the Text children of mChoiceTextRoot, cloning the first
 * one when more choices are needed, and reports the chosen index through the callback given to
 * Initialize. Initialize caches the texts on first use, fills them through a Typewriter so ruby
 * tags are stripped, and places the cursor. Keyboard moves, mouse hover and clicks all go through
 * SetCursor, and submit, cancel or a click ends in EndChoice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 選択肢ウィンドウUIパーツ制御クラス
public class ChoicesWindowUIPartController : UIPartController
{
  [SerializeField]
  private Transform mCursor;                  // カーソル（子に選択肢テキストがあるTransform）
  [SerializeField]
  private Transform mChoiceTextRoot;          // 選択肢テキスト達の親
  private RubyTextGenerator[] mRubyTextGenerators;    // 選択肢テキストにフリガナ付ける用

  private Action<int> mSelectChoiceCallback;
  private int mCancelIndex;                   // キャンセルボタンで飛ぶ位置　-1だったらキャンセルで飛ばない
  private Typewriter mTypewriter = new Typewriter();

  // 設定
  private int MAX_CHARACTERS_IN_LINE { get { return (SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage()) ? 30 : 20; } }     // 一行に詰め込めるメッセージの最大数
  private int MAX_LINES { get { return (SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage()) ? 2 : 1; } }    // 一度に詰め込めるメッセージの最大行数
  private const float CHOICE_TEXT_HEIGHT = 50f;    // 選択肢一つの高さ(mCursorはfontsize30 width270)

  private Text[] mChoiceTexts;      // 選択肢テキスト達
  private int mMaxCursorIndex;      // 選択肢の数
  private int mCursorIndex;         // 現在のカーソルがある位置

  public int CursorIndex { get { return mCursorIndex; } }


  // 初期化
  //　引数１　選択肢のテキストたち
  //　引数２　選択肢SelectボタンでのCallback
  //　引数３　選択肢キャンセルボタンで飛ぶIndex　-1だったらキャンセルで動作なし
  public void Initialize(string[] choice_texts, Action<int> select_callback, int cancel_index, Vector3 anchor_pos, int cursor_index)
  {
    // Texts are cached only on the first call; index is copied on each pass so every hover handler
    // keeps its own value.
    if (mChoiceTexts == null)
    {
      mChoiceTexts = new Text[mChoiceTextRoot.childCount];
      mRubyTextGenerators = new RubyTextGenerator[mChoiceTexts.Length];
      for (int i = 0; i < mChoiceTextRoot.childCount; i++)
      {
        Transform choice_text_transform = mChoiceTextRoot.GetChild(i);
        mChoiceTexts[i] = choice_text_transform.GetComponent<Text>();

        int index = i;
        MouseEventController mec = mChoiceTexts[i].gameObject.AddComponent<MouseEventController>();
        mec.MouseLeftButtonDownEvent += OnChoiceMouseLeftButtonDown;
        mec.MouseEnterEvent += () => OnChoiceMouseEnter(index);
        mRubyTextGenerators[i] = choice_text_transform.GetComponent<RubyTextGenerator>();
      }
    }

    SetChoiceTexts(choice_texts);

    mMaxCursorIndex = choice_texts.Length - 1;
    // Forced so the cursor is placed even when the index equals the previous one.
    SetCursor(cursor_index, true);

    mSelectChoiceCallback = select_callback;

    mCancelIndex = cancel_index;
    if (mCancelIndex == -1)
    {
      // キャンセルそもそもないならキャンセルSEも鳴らさないように設定
      IsCancelSeOff = true;
    }    

    // 選択肢高さから調整した位置を設定
    anchor_pos.y -= CHOICE_TEXT_HEIGHT * (choice_texts.Length - 2) / 2;
    transform.localPosition = anchor_pos;
    
    // mMaxCursorIndex is zero only for a single choice.
    if (mMaxCursorIndex == 0)
    {
      // 選択肢が一つ以下の場合は上下スティックでのSEを鳴らさない
      IsCursorUpSeOff = true;
      IsCursorDownSeOff = true;
    }
    else
    {
      IsCursorUpSeOff = false;
      IsCursorDownSeOff = false;
    }

    // オープン
    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitSE, 0f);
  }

  // カーソルを上に移動
  public override void MoveUpAction()
  {
    SetCursor(mCursorIndex - 1);
  }

  // カーソルを下に移動
  public override void MoveDownAction()
  {
    SetCursor(mCursorIndex + 1);
  }

  // 決定ボタンに対応
  public override void SubmitAction()
  {
    // EndChoice()でサブミットSEを鳴らしたいので
    mIsSubmitSeOff = true;
    if (mSubmitSE != Define.Sound.SEEnum.None)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mSubmitSE);
    }
    EndChoice();
  }

  // キャンセルボタンに対応
  public override void CancelAction()
  {
    // With no cancel index the button is ignored; otherwise the cancel index is reported as if
    // that choice had been selected.
    if (mCancelIndex == -1) return;
    mCursorIndex = mCancelIndex;
    EndChoice();
  }

  private void SetChoiceTexts(string[] choiceTexts)
  {
    // Clones the first text for the extra choices. Clones get mouse handlers but no ruby
    // generator, so ruby is applied only to the original children.
    if (choiceTexts.Length > mChoiceTextRoot.childCount)
    {
      int anotherCount = mChoiceTexts.Length;
      Array.Resize(ref mChoiceTexts, choiceTexts.Length);

      for (; anotherCount < mChoiceTexts.Length; anotherCount++)
      {
        Transform choice_text_transform = Instantiate(mChoiceTexts[0].transform, mChoiceTextRoot);
        mChoiceTexts[anotherCount] = choice_text_transform.GetComponent<Text>();

        int index = anotherCount;
        MouseEventController mec = mChoiceTexts[anotherCount].gameObject.AddComponent<MouseEventController>();

        mec.MouseLeftButtonDownEvent += OnChoiceMouseLeftButtonDown;
        mec.MouseEnterEvent += () => OnChoiceMouseEnter(index);
      }
    }

    int count = 0;

    for (; count < choiceTexts.Length; count++)
    {
      if (mChoiceTexts.Length <= count) break;
      // テキストに設定
      mTypewriter.SetText(choiceTexts[count], MAX_CHARACTERS_IN_LINE, MAX_LINES, null);
      mChoiceTexts[count].text = mTypewriter.GetTextInCurrentPage();    // ルビタグが見えてしまうのでルビタグを消した後のテキストを設定
      SystemUtility.Activate(mChoiceTexts[count]);

      // ルビ設定
      if (count < mRubyTextGenerators.Length)
      {
        mRubyTextGenerators[count].Clear();
        mRubyTextGenerators[count].Setup(mTypewriter.ArrayRubyData);
        mRubyTextGenerators[count].SetCurrentCount(MAX_CHARACTERS_IN_LINE);
      }
    }

    for (; count < mChoiceTexts.Length; count++)
    {
      SystemUtility.Deactivate(mChoiceTexts[count]);  // 余った選択肢を消す
    }

    Vector2 new_choice_root_size_delta = ((RectTransform)mChoiceTextRoot.transform).sizeDelta;    // 一つの構成物を全部読み込んだら、その構成物の新しいsizeDeltaを作る
    // The root's height is 50 per choice.
    new_choice_root_size_delta.y = CHOICE_TEXT_HEIGHT * choiceTexts.Length;
    ((RectTransform)mChoiceTextRoot.transform).sizeDelta = new_choice_root_size_delta;
  }



  // カーソルの座標をセットする  指定位置に合わせてカーソルを配置する
  private void SetCursor(int index, bool isForce = false)
  {
    if (isForce || index != mCursorIndex)
    {
      // Wraps around: moving up from 0 goes to the last choice, and moving down past the last
      // returns to 0. With 3 choices, index 3 becomes 0.
      if (index < 0)
      {
        index = mMaxCursorIndex;
      }
      else if (index > mMaxCursorIndex)
      {
        index = 0;
      }

      mCursorIndex = index;
      // Reparents the cursor under the chosen text with its local coordinates kept, so it sits at
      // the same offset on every choice.
      mCursor.SetParent(mChoiceTexts[mCursorIndex].transform, false);
    }
  }



  // ウィンドウ終了
  private void EndChoice()
  {
    if (mSelectChoiceCallback != null)
    {
      // Passes only the index; closing the window is left to the callback.
      mSelectChoiceCallback(mCursorIndex);
    }
  }

  // ChoiceTextで左クリックが押された時の処理
  private void OnChoiceMouseLeftButtonDown()
  {
    // The click already moved the cursor through the hover handler, so submit reports the hovered
    // choice.
    SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
    SubmitAction();
  }

  // ChoiceTextにマウスが乗った時の処理
  private void OnChoiceMouseEnter(int index)
  {
    // The cursor sound plays only when hovering a different choice.
    if (mCursorIndex != index)
    {
      PlayCursorSound();
    }
    SetCursor(index);
  }

}

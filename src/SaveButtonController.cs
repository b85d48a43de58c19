/*
 * Fills one save-data button on the game start screen: the name, in-game time, save time, play
 * time and a game-clear badge. Each value is set through its own setter as an already formatted
 * string. Initialize sets the two title labels from the text master and skips any label that is
 * not assigned. Left clicks mark the mouse input as handled and raise OnClickEvent, and hover
 * raises OnEnterEvent only after the mouse has moved. SetCursor moves a shared cursor under this
 * button and ignores null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>ゲームスタート画面で、データリストのボタンに付与されているUIコントロール</summary>
public class SaveButtonController : MonoBehaviour,
  IPointerDownHandler, IPointerEnterHandler
{
  /// <summary>データ名</summary>
  [SerializeField]
  private Text mTextName = null;

  /// <summary>ゲーム内時間</summary>
  [SerializeField]
  private Text mTextGameTime = null;

  /// <summary>保存時間タイトル</summary>
  [SerializeField]
  private Text mTextTitleSaveTime = null;

  /// <summary>保存時間</summary>
  [SerializeField]
  private Text mTextSaveTime = null;

  /// <summary>カーソル追従先</summary>
  [SerializeField]
  private Transform mCursorRoot = null;

  /// <summary>プレイ時間のタイトル</summary>
  [SerializeField]
  private Text mTextTitlePlayTime = null;

  /// <summary>プレイ時間</summary>
  [SerializeField]
  private Text mTextPlayTime = null;

  /// <summary>ゲームクリア</summary>
  [SerializeField]
  private Image mGameClearImage = null;




  /// <summary>ボタンが押された時のイベント</summary>
  public System.Action OnClickEvent { get; set; }

  /// <summary>ボタンが選択された場合に通知を受け取る</summary>
  public System.Action OnEnterEvent { get; set; }
  public void Initialize()
  {
    if (mTextTitleSaveTime != null) { mTextTitleSaveTime.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0009); }
    if (mTextTitlePlayTime != null) { mTextTitlePlayTime.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0010); }
  }

  /// <summary>
  /// データ名設定
  /// </summary>
  public void SetName(string name)
  {
    mTextName.text = name;
  }

  /// <summary>
  /// ゲーム内時計
  /// </summary>
  public void SetGameTime(string name)
  {
    mTextGameTime.text = name;
  }

  /// <summary>
  /// 保存時間
  /// </summary>
  public void SetSaveTime(string name)
  {
    mTextSaveTime.text = name;
  }
  /// <summary>
  /// プレイ時間
  /// </summary>
  public void SetPlayTime(string name)
  {
    mTextPlayTime.text = name;
  }

  /// <summary>
  /// ポインタの追従先のTransform設定
  /// </summary>
  public void SetCursor(Transform cursor)
  {
    if (cursor == null) { return; }

    // With false, the cursor keeps its local transform, so it lands at mCursorRoot's local offset
    // rather than at its old world position.
    cursor.SetParent(mCursorRoot, false);
  }

  /// <summary>
  /// ゲームをクリアしているかどうか
  /// </summary>
  public void SetIsGameClear(bool is_clear)
  {
    if (is_clear)
    {
      SystemUtility.Activate(mGameClearImage);
    }
    else
    {
      SystemUtility.Deactivate(mGameClearImage);
    }
  }

  /// <summary>ゲーム開始ボタンの入力イベント</summary>
  public void OnPointerDown(PointerEventData eventData)
  {
    // Right and middle clicks are ignored and are not marked as handled.
    if (eventData.button != PointerEventData.InputButton.Left) { return; }

    SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

    if (OnClickEvent != null) {
      OnClickEvent();
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    // A pointer enter without mouse movement is ignored, so the selection changes only with real
    // mouse motion.
    if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved) { return; }
    if (OnEnterEvent != null) { OnEnterEvent(); }
  }
}

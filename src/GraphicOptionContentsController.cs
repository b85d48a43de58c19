/*
 * Holds a title and a row of toggle buttons for one graphic option, and lets an owner set labels,
 * enabled state, callbacks and selection by index. The selection is not stored here.
 * GetSelectedIndex reads it back as the first toggle that is on, and the increment, decrement and
 * add methods step from there and select a new toggle through SetToggleOn. Increment and decrement
 * wrap around and skip disabled buttons, while AddSelectIndex refuses to go past either end or
 * onto a disabled button. Callbacks receive this controller and the button index, so a single
 * handler can serve several option rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicOptionContentsController : MonoBehaviour
{
    [SerializeField]
    private Text                      mTitleText        = null;
    [SerializeField]
    private ToggleButtonController[]  mToggleButtons    = null;

    // 一応コンストラクタは作っておく
    public GraphicOptionContentsController()
    {
    }

    public void SetTitleText(string text)
    {
        if (this.mTitleText != null)
        {
            this.mTitleText.text = text;
        }
    }
    
    public void SetButtonText(int index, string text)
    {
        // Out-of-range indices and empty slots are ignored without error.
        if(index < 0 || index >= this.mToggleButtons.Length || this.mToggleButtons[index] == null )
        {
            return;
        }
        this.mToggleButtons[index].SetText(text);
    }

    public void SetButtonEnable(int index, bool is_enable)
    {
        // Unlike SetButtonText, this has no bounds or null check, so the index must be valid.
        this.mToggleButtons[index].SetEnable(is_enable);
    }

    /// <summary>
    /// ボタン操作時のイベント設定.
    /// </summary>
    /// <param name="button_enter">設定するイベント</param>
    public void SetButtonEnterAction(System.Action<GraphicOptionContentsController, int> button_enter)
    {
        for(int loop = 0; loop < this.mToggleButtons.Length; ++loop)
        {
            // 渡されたラムダ式内のindexが上書きされるので一旦退避
            int index = loop;
            // Assigning replaces each button's OnEnterAction, so calling this again overrides the
            // earlier handler.
            this.mToggleButtons[loop].OnEnterAction  = () => {
                                                            button_enter(this, index);
                                                       };
        }
    }

    /// <summary>
    /// ボタン操作時の変更イベント設定.
    /// </summary>
    /// <param name="change_value">設定するイベント</param>
    public void SetChangeToggleValueAction(System.Action<GraphicOptionContentsController, int, bool> change_value)
    {
        for(int loop = 0; loop < this.mToggleButtons.Length; ++loop)
        {
            // 渡されたラムダ式内のindexが上書きされるので一旦退避
            int index = loop;
            // Each button passes its new on state on together with its own captured index.
            this.mToggleButtons[loop].SetOnChangeValue( (bool is_on) => {
                                                            change_value(this, index, is_on); 
                                                       });
        }
    }
    
    /// <summary>
    /// 指定したボタンを選択状態にする.
    /// </summary>
    /// <param name="index">選択するindex</param>
    public void SetToggleOn(int index)
    {
        if( index < 0 || index >= this.mToggleButtons.Length || this.mToggleButtons[index] == null )
        {
            return;
        }
        this.mToggleButtons[index].ToggleOn();
    }

    /// <summary>
    /// 現在の選択状態を取得.
    /// </summary>
    /// <returns>選択されているボタンのindex、選択されていなければ-1を返す</returns>
    public int GetSelectedIndex()
    {
        for(int loop = 0; loop < this.mToggleButtons.Length; ++loop)
        {
            // The first toggle that is on wins, so if several are on the lowest index is returned.
            if(this.mToggleButtons[loop].GetIsOn())
            {
                return loop;
            }
        }
        return -1;  // < 選択無し
    }

    /// <summary>
    /// 現在のカーソルが指しているボタンのインデックスを増減させる.
    /// </summary>
    public void IncrementSelectIndex()
    {
        int current_select = this.GetSelectedIndex();
        // With no selection the start is -1, so the first step lands on 0. At least one button
        // must be enabled for this loop to end. Example with 3 buttons, index 2 selected and
        // button 0 disabled: 2 goes to 3, wraps to 0, 0 is skipped, and 1 is selected.
        do
        {
            ++current_select;
            // 左右の移動では目視でもわかるよう端まで移動したら頭に戻る
            if(current_select >= this.mToggleButtons.Length)
            {
                current_select = 0;
            }    
        }while( !(this.mToggleButtons[current_select].IsEnable) );

        this.SetToggleOn(current_select);
    }

    public void DecrementSelectIndex()
    {
        int current_select = this.GetSelectedIndex();
        // From 0 the first step reaches -1 and wraps to the last button. From no selection (-1) it
        // reaches -2 and also wraps to the last. As with incrementing, at least one button must be
        // enabled.
        do
        {
            --current_select;
            // 左右の移動では目視でもわかるよう端まで移動したら頭に戻る
            if(current_select < 0)
            {
                current_select = this.mToggleButtons.Length - 1;
            }
        }while( !(this.mToggleButtons[current_select].IsEnable) );

        this.SetToggleOn(current_select);
    }

    /// <summary>
    /// 現在のカーソルが指しているボタンのインデックスを増減させる.
    /// </summary>
    /// <param name="value">選択インデックスを増減させる値</param>
    /// <returns>可能であればtrueを、不可能であったらfalseを返す</returns>
    public bool AddSelectIndex(int value)
    {
        // With no selection GetSelectedIndex gives -1, so a value of 1 selects index 0. Example:
        // selected 1 with value -2 gives -1, which returns false and changes nothing.
        int current_select = this.GetSelectedIndex() + value;
        if(    current_select < 0 
            || current_select >= this.mToggleButtons.Length
            || !(this.mToggleButtons[current_select].IsEnable))
        {
            return false;
        }

        this.SetToggleOn(current_select);
        return true;
    }

    /// <summary>
    /// 内包している配置数を返す.
    /// </summary>
    public int GetToggleCount()
    {
        return this.mToggleButtons.Length;
    }

    /// <summary>
    /// 現在選択中のボタンにカーソルを設定する.
    /// </summary>
    /// <param name="cursor_tran">使用するカーソル</param>
    public void SetCursorToCurrentSelect(Transform cursor_tran)
    {
        int current_select      = this.GetSelectedIndex();

        // With nothing selected, the cursor is left where it was.
        if(current_select == -1)
        {
            return;
        }

        this.mToggleButtons[current_select].SetCursor(cursor_tran);
    }

    /// <summary>
    /// 指定したボタンにカーソルを設定する.
    /// </summary>
    /// <param name="cursor_tran">使用するカーソル</param>
    /// <param name="index">設定するボタンのindex</param>
    public void SetCursor(Transform cursor_tran, int index)
    {
        // No bounds check here, so index must be within the button array.
        this.mToggleButtons[index].SetCursor(cursor_tran);
    }
}

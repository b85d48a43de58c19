/*
 * Turns held buttons into a key-repeat pattern. Each call to GetValidButtons takes the pressed set
 * and, for each button index from 0 to 52, keeps the time of the last accepted press and whether
 * the button is already repeating. The first press passes, the next passes once the first interval
 * has elapsed, and later ones pass after the continuous interval; presses in between are turned
 * off in the returned set. ReleaseButtons deletes those records so that the next press counts as a
 * first press again, and together with HoldButtons it maintains the hold set behind
 * IsAllButtonReleased.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 入力操作補助クラス.
/// ボタンの初回入力からX秒後から、Y秒毎に入力が可能になるようにする
/// </summary>
public class InputAssistController
{   
    // デフォルトの初回入力間隔
    private const float DEFAULT_FIRST_INPUT_INTERVAL        = 0.4f;
    // デフォルトの継続入力間隔
    private const float DEFAULT_CONTINUOUS_INPUT_INTERVAL   = 0.1f;

    // 初回の入力間隔
    private float   mInputFirstInterval      = 0.0f;
    // 継続入力中の入力間隔
    private float   mInputContinuousInterval = 0.0f;

    // キーが継続入力状態化のフラグ.
    private Dictionary<int, bool>  mIsInputContinuedDic  = new Dictionary<int, bool>(53);
    // 最後に入力された時間を保存しておくDict
    private Dictionary<int, float> mInputTimeDic             = new Dictionary<int, float>(53);

    // ホールド中のボタン.
    private InputButtonModel  mHoldButtons = new InputButtonModel();

    // コンストラクタ.入力間隔の値は0が一番速い
    public InputAssistController(   float input_first_interval      = DEFAULT_FIRST_INPUT_INTERVAL, 
                                    float input_continuous_interval = DEFAULT_CONTINUOUS_INPUT_INTERVAL)
    {
        // An interval of 0 lets every call pass during that phase, because the elapsed time is
        // always at least 0.
        this.mInputFirstInterval        = input_first_interval;
        this.mInputContinuousInterval   = input_continuous_interval;
        this.mHoldButtons.Init();
    }

    /// <summary>
    /// 初回入力間隔を取得.
    /// </summary>
    public float InputFirstInterval
    {
        get
        {
            return this.mInputFirstInterval;
        }
    }

    /// <summary>
    /// 継続入力間隔を取得.
    /// </summary>
    public float InputContinusouInterval
    {
        get
        {
            return this.mInputContinuousInterval;
        }
    }

    /// <summary>
    /// 全てのボタンがホールドから解除されているか.
    /// </summary>
    public bool IsAllButtonReleased
    {
        get
        {
            return this.mHoldButtons == 0;
        }
    }

    /// <summary>
    /// 引数で渡されたボタンのうち、入力が有効なものを返す.
    /// </summary>
    /// <returns>入力が有効なボタン</returns>
    /// <param name="buttons">入力されたボタン</param>
    public InputButtonModel GetValidButtons(InputButtonModel buttons)
    {
        // Real time since startup is used, so the intervals do not depend on Time.timeScale.
        float current_time = Time.realtimeSinceStartup;
        
        // The loop checks only indices 0 to 52, matching the dictionaries' initial capacity.
        for (int index = 0; index < 53; ++index)
        {
            if (buttons.Has(index))
            {

                float last_input_time = 0.0f; //< 最後の入力時間
                bool is_input_continued = false; //< 継続的な入力の加算を行っているか

                if (this.mIsInputContinuedDic.TryGetValue(index, out is_input_continued) == true &&
                    this.mInputTimeDic.TryGetValue(index, out last_input_time) == true)
                {                    
                    // Example with the defaults: a press at t=0 passes and is recorded. At t=0.3
                    // it is dropped. At t=0.45 it passes and switches to repeating, and after that
                    // one press passes every 0.1 s or more, for example at 0.55 and 0.65.
                    if (is_input_continued == false && current_time - last_input_time >= this.mInputFirstInterval)
                    {
                        // 一度入力を許可したら、以後の入力は継続入力とし、入力間隔を短くする
                        this.mInputTimeDic[index] = current_time;
                        this.mIsInputContinuedDic[index] = true;
                    }
                    // 現在時間(current_time)から最後に入力を許可した時間(last_input_time)までの間隔
                    // が継続入力の入力間隔を上回ったら入力を許可する
                    else if (is_input_continued == true && current_time - last_input_time >= this.mInputContinuousInterval)
                    {
                        this.mInputTimeDic[index] = current_time;
                    }
                    // 入力を許可する状態でなければ入力を不許可とする
                    else
                    {
                        // Buttons that are not due are turned off in the set that is returned.
                        buttons.Off(index);
                    }
                }
                else
                {
                    // 初回入力記録
                    this.mInputTimeDic.Add(index, current_time);
                    this.mIsInputContinuedDic.Add(index, false);
                }
            }
        }

        return buttons;
    }

    /// <summary>
    /// ボタンをホールドさせる（主にレバー用）.
    /// </summary>
    /// <param name="buttons">入力されたボタン</param>
    public void HoldButtons(InputButtonModel buttons)
    {
        this.mHoldButtons.On(buttons);
    }

    /// <summary>
    /// ボタンをホールドから解除する（主にレバー用）.
    /// </summary>
    /// <param name="buttons">入力されたボタン</param>
    public void ReleaseButtons(InputButtonModel buttons)
    {
        // Records are only removed here. A button that stops being pressed without this call keeps
        // its old time and repeating flag.
        this.mHoldButtons.Off(buttons);

        // 離されたボタンの記録を削除
        for (int index = 0; index < 53; ++index)
        {
            if (buttons.Has(index) == true && this.mInputTimeDic.ContainsKey(index) == true)
            {
                this.mInputTimeDic.Remove(index);
            }
            if (buttons.Has(index) == true && this.mIsInputContinuedDic.ContainsKey(index) == true)
            {
                this.mIsInputContinuedDic.Remove(index);
            }
        }
    }
}

/*
 * Abstract base for menu content panels. By default a panel uses input assist and shows one hint
 * that pairs button code 8 with a common text. Initialize marks the panel ready and raises
 * InitializedCallback, and EntryContents and ExitContents are empty hooks that subclasses can
 * override.
 */
using System;
using UnityEngine;

/// <summary>
/// メニューのコンテンツを表示している時のコントローラ
/// </summary>
public abstract class MenuContentUIPartController : UIPartController
{
    public virtual bool UseInputAssist
    {
        get
        {
            return true;
        }
    }

    public bool IsInitialized
    {
        get;
        private set;
    }

    /// <summary>
    /// 初期完了コールバック
    /// </summary>
    public event Action InitializedCallback;

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public virtual int[] ButtonInfoButtons
    {
        get
        {
            // A new array is built on every read, so callers may change it without affecting later
            // reads.
            return new int[] { 8 };
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public virtual string[] ButtonInfoTexts
    {
        get
        {
            return new string[] { MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Initialize()
    {
        // The flag is set before the event fires, so handlers already see IsInitialized as true.
        // An override that skips this base call leaves the flag false and never raises the event.
        IsInitialized = true;

        if (InitializedCallback != null)
        {
            InitializedCallback();
        }
    }

    /// <summary>
    /// コンテンツの表示開始
    /// </summary> 
    public virtual void EntryContents()
    {
    }

    /// <summary>
    /// コンテンツの表示終了
    /// </summary> 
    public virtual void ExitContents()
    {
    }
}

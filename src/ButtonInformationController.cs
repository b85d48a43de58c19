/*
 * Owns a fixed pool of button hint parts, all created under one root when the object is
 * constructed, and fills them from parallel arrays of texts and button codes. Every bulk setter
 * first hides the whole pool. It then activates and fills only as many leading entries as both
 * arrays and the pool can supply, so parts left over from an earlier call stay hidden. The
 * single-entry setters index the pool directly and skip null slots.
 */
using UnityEngine;

/// <summary>
/// ボタン情報を管理するクラス
/// </summary>
public class ButtonInformationController
{
    /// <summary>
    /// ボタン情報のルート
    /// </summary>
    private Transform mRoot;

    /// <summary>
    /// ボタン情報
    /// </summary>
    private ButtonInfoUIPartController[] mButtonInformations;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="root">ボタン情報のルート</param>
    /// <param name="count">ボタン情報の数</param>
    public ButtonInformationController(Transform root, int count)
    {
        // The root must be stored before CreateButtonInformations, which places every new part
        // under it.
        mRoot = root;

        CreateButtonInformations(count);
    }

    /// <summary>
    /// ボタン情報を設定する
    /// </summary>
    /// <param name="info_texts">表示する文字列</param>
    /// <param name="buttons">使用するボタン</param>
    public void SetButtonInformations(string[] info_texts, int[] buttons)
    {
        DeactivateButtonInformations();

        // When either array is null, every part stays hidden.
        if (info_texts == null || buttons == null)
        {
            return;
        }

        // The count is the smallest of the three lengths. For example, with 3 texts, 2 buttons and
        // a pool of 4, only parts 0 and 1 are filled and the third text is dropped.
        var num = Mathf.Min(info_texts.Length, buttons.Length);
        num = Mathf.Min(num, mButtonInformations.Length);

        for (var i = 0; i < num; i++)
        {
            SetButtonInformation(i, info_texts[i], buttons[i]);
        }
    }

    /// <summary>
    /// ボタン情報を設定する
    /// </summary>
    /// <param name="info_texts">表示する文字列</param>
    /// <param name="buttons">使用するボタン</param>
    public void SetButtonInformations(string[] info_texts, int[][] buttons)
    {
        DeactivateButtonInformations();

        if (info_texts == null || buttons == null)
        {
            return;
        }

        // Uses the same clamping as the flat overload, but each entry may list several buttons.
        var num = Mathf.Min(info_texts.Length, buttons.Length);
        num = Mathf.Min(num, mButtonInformations.Length);

        for (var i = 0; i < num; i++)
        {
            SetButtonInformation(i, info_texts[i], buttons[i]);
        }
    }

    /// <summary>
    /// ボタン情報を表示する
    /// </summary>
    /// <param name="index">情報番号</param>
    /// <param name="text">表示する文字列</param>
    /// <param name="button">使用するボタン</param>
    public void SetButtonInformation(int index, string text, int button)
    {
        // The index is not range-checked, so callers must keep it below the pool size given to the
        // constructor.
        if (mButtonInformations[index] != null)
        {
            SystemUtility.Activate(mButtonInformations[index]);

            mButtonInformations[index].SetInfo(text, button);
        }
    }

    /// <summary>
    /// ボタン情報を表示する
    /// </summary>
    /// <param name="index">情報番号</param>
    /// <param name="text">表示する文字列</param>
    /// <param name="buttons">使用するボタン</param>
    public void SetButtonInformation(int index, string text, int[] buttons)
    {
        if (mButtonInformations[index] != null)
        {
            SystemUtility.Activate(mButtonInformations[index]);

            // A one-element array goes to the single-button SetInfo, while a null array or a
            // longer one is passed to the array overload unchanged.
            if (buttons != null && buttons.Length == 1)
            {
                mButtonInformations[index].SetInfo(text, buttons[0]);
            }
            else
            {
                mButtonInformations[index].SetInfo(text, buttons);
            }
        }
    }

    /// <summary>
    /// ボタン情報を非表示にする
    /// </summary>
    public void DeactivateButtonInformations()
    {
        for (var i = 0; i < mButtonInformations.Length; i++)
        {
            SystemUtility.Deactivate(mButtonInformations[i]);
        }
    }

    /// <summary>
    /// ボタン情報を設定する
    /// </summary>
    /// <param name="info_texts">表示する文字列</param>
    /// <param name="keys">使用するキー</param>
    /// <param name="buttons">使用するボタン</param>
    public void SetRawButtonInfomations(string[] info_texts, KeyCode[] keys, int[] buttons)
    {
        DeactivateButtonInformations();

        if (info_texts == null || buttons == null)
        {
            return;
        }

        // The count ignores keys, so keys must be non-null and have at least as many entries as
        // the smaller of texts and buttons.
        var num = Mathf.Min(info_texts.Length, buttons.Length);
        num = Mathf.Min(num, mButtonInformations.Length);

        for (var i = 0; i < num; i++)
        {
            SetRawButtonInformation(i, info_texts[i], keys[i], buttons[i]);
        }
    }

    /// <summary>
    /// ボタン情報を表示する
    /// </summary>
    /// <param name="index">情報番号</param>
    /// <param name="text">表示する文字列</param>
    /// <param name="key">使用するキー</param>
    /// <param name="button">使用するボタン</param>
    public void SetRawButtonInformation(int index, string text, KeyCode key, int button)
    {
        if (mButtonInformations[index] != null)
        {
            SystemUtility.Activate(mButtonInformations[index]);

            mButtonInformations[index].SetInfoRaw(text, key, button);
        }
    }

    /// <summary>
    /// ボタン情報アイテムを生成する
    /// </summary>
    /// <param name="count"></param>
    private void CreateButtonInformations(int count)
    {
        // The pool size is fixed here; a count of 0 gives an empty pool, and the bulk setters then
        // fill nothing.
        mButtonInformations = new ButtonInfoUIPartController[count];

        for (var i = 0; i < mButtonInformations.Length; i++)
        {
            // Each part is created by the UIFactory singleton under mRoot, cast to
            // ButtonInfoUIPartController, and initialized at once.
            mButtonInformations[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mRoot) as ButtonInfoUIPartController;
            mButtonInformations[i].Initialize();
        }
    }
}

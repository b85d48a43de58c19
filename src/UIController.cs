/*
 * Base controller for a screen: it keeps a list of attached UI parts, drives their open and close
 * animations, and routes button input to one registered action-target part, playing that part's
 * sound effects. Open and Close run the subclass hook, notify and start the active parts, then
 * either finish at once or leave mState set so Update polls each frame until every active part
 * reports done. Finishing runs the end hooks, returns mState to None and invokes the stored
 * callback. Held and released buttons always feed the input assist, while actions need a target
 * part and enabled input, and enable or disable requests wait in a coroutine until no button is
 * held.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面を制御するコントローラー
/// ユーザーの入力はこのクラスを通して、Uiコンポーネントを制御する
/// </summary>
public abstract class UIController : MonoBehaviour
{
    #region クラス
    /// <summary>
    /// 画面の状態
    /// </summary>
    enum State
    {
        None,  // 無し
        Open,  // 開くアニメーション中
        Close, // 閉じるアニメーション中
    }
    #endregion

    #region 定数
    /// <summary>
    /// Each cursor direction holds two button ids and is tested as a whole array with buttons.Has,
    /// unlike the single-id submit and cancel checks.
    /// </summary>
    protected static readonly int[] CURSOR_MOVE_UP_BUTTON   = { 43, 47 };
    protected static readonly int[] CURSOR_MOVE_DOWN_BUTTON = { 44, 48 };
    protected static readonly int[] CURSOR_MOVE_LEFT_BUTTON = { 42, 46 };
    protected static readonly int[] CURSOR_MOVE_RIGHT_BUTTON= { 45, 49 };
    protected static readonly int SUBMIT_BUTTON             = 7;
    protected static readonly int CANCEL_BUTTON             = 8;
    #endregion

    #region フィールド

    /// <summary>
    /// Filled by AttachUIParts in attach order; that order is the order of every open, close,
    /// callback and font loop below.
    /// </summary>
    private List<UIPartController> mUIParts = new List<UIPartController>();
    /// <summary>
    /// Starts as None; Open and Close set it, Update polls only while it is Open or Close, and the
    /// end-of-state methods return it to None.
    /// </summary>
    private State mState;

    /// <summary>
    /// Stored by Open and Close and invoked once the matching state ends, either directly inside
    /// Open or Close or later from Update.
    /// </summary>
    private System.Action mOpenedCallback;
    private System.Action<Define.UI.TypeEnum> mClosedCallback;

    /// <summary> 入力アシストコントローラー </summary>
    private InputAssistController mInputAssist = new InputAssistController(0.4f, 0.1f);

    /// <summary>
    /// ほとんどの操作対象となるUIパーツのポインタ
    /// このポインタが有効な場合、そのポインタに対して入力情報を伝達する
    /// </summary>
    private UIPartController mActionTargetUIPartController;

    /// <summary>
    /// 使用するボタンを上書きする 0の場合、通常のsubmitボタンを使用する
    /// </summary>
    protected int mOverrideSubmitButton = 0;

    protected bool mIsForbiddenSubmitSE = false;
    /// <summary> 決定SE再生フラグ </summary>
    protected bool mSubmitSeOff = false;
    /// <summary> キャンセルSE再生フラグ </summary>
    protected bool mCancelSeOff = false;

    /// <summary> 開くSE再生フラグ </summary>
    protected bool mOpenSeOff = false;
    /// <summary> 閉じるSE再生フラグ </summary>
    protected bool mCloseSeOff = false;

    /// <summary> カーソル上移動SE再生フラグ </summary>
    protected bool mCursorUpSeOn = false;
    /// <summary> カーソル下移動SE再生フラグ </summary>
    protected bool mCursorDownSeOn = false;
    /// <summary> カーソル左移動SE再生フラグ </summary>
    protected bool mCursorLeftSeOn = false;
    /// <summary> カーソル右移動SE再生フラグ </summary>
    protected bool mCursorRightSeOn = false;

    /// <summary> 入力を受け付けているか </summary>
    private bool mIsEnableInput = true;

    /// <summary> 拡張入力アシストを使用するか </summary>
    private bool mUseInputAssist = true;
    #endregion

    #region プロパティ
    /// <summary>
    /// 画面の種類
    /// </summary>
    public Define.UI.TypeEnum Type { get; set; }
    /// <summary> 開いているか </summary>
    public bool IsOpening { get { return mState == State.Open; } }
    /// <summary> 閉じているか </summary>
    public bool IsClosing { get { return mState == State.Close; } }
    #endregion

    #region イベント
    /// <summary> 破棄された時に呼び出される </summary>
    public event System.Action DestroyedCallback;
    #endregion

    #region publicメソッド

    /// <summary>
    /// 初期化処理
    /// </summary>
    public abstract void Initialize(UIArgument arg);

    /// <summary>
    /// Disposeの基底実装
    /// </summary>
    public virtual void Dispose()
    {
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Destroy()
    {
        // Dispose runs before subscribers are notified, so a subclass's cleanup is complete when
        // DestroyedCallback handlers run.
        Dispose();

        if (null != DestroyedCallback)
            DestroyedCallback();
    }

    /// <summary>
    /// UIパーツの接続を行う
    /// Initを呼ぶ前に行うこと
    /// </summary>
    public void AttachUIParts(UIPartController part) {
        // Null parts are dropped without error, which lets callers pass the result of an 'as' cast
        // directly.
        if (null == part)
            return;
        mUIParts.Add(part);
    }

    /// <summary>
    /// サブミットボタンやキャンセルボタンの動作の対象となるUIパーツを登録する
    /// このメソッドを読んでいないとき、サブミットボタンやキャンセルボタンによるパーツの動作が行われない
    ///
    /// UIParts自身が戻ってしまわないように注意
    /// </summary>
    /// <param name="target_part">アクション対象のUIパーツ</param>
    protected void RegisterActionTargetUIPart(UIPartController target_part, bool use_input_assist = true) {
        // Only one target is kept; registering again replaces it, and passing null makes the
        // button-down and held callbacks return early.
        mActionTargetUIPartController = target_part;
        mUseInputAssist = use_input_assist;
        // mInputAssist is created by its field initializer, so this only rebuilds it, with the
        // same arguments, when the field is null.
        if (mUseInputAssist && mInputAssist == null) {
            mInputAssist = new InputAssistController(0.4f, 0.1f);
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open(System.Action opened_callback)
    {
        // The callback is stored first because the open may finish inside this same call and
        // invoke it.
        mOpenedCallback = opened_callback;
        mState = State.Open;

        // Order is the controller's own hook, then each active part's OpeningCallback, then each
        // active part's Open.
        OpeningCallback();
        OpeningUIPartsCallback();

        // UIパーツを開く
        OpenUIParts();

        // The open sound comes from the action target, so it plays only if a target was registered
        // before Open, the part has not switched it off, and it is not None.
        if (mActionTargetUIPartController != null && !mActionTargetUIPartController.IsOpenSeOff && mActionTargetUIPartController.OpenSE != Define.Sound.SEEnum.None) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.OpenSE);
        }

        // If every active part is already opened, including when none are active or the list is
        // empty, the open finishes here; otherwise Update finishes it on a later frame.
        if (IsOpenedUIParts())
        {
            EndedOpenStateCallback();
        }
    }


    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close(System.Action<Define.UI.TypeEnum> closed_callback)
    {
        // Mirrors Open: callback and state are stored first, hooks run controller then parts, the
        // close sound depends on the action target, and completion happens here or from Update.
        mClosedCallback = closed_callback;
        mState = State.Close;

        ClosingCallback();
        ClosingUIPartsCallback();

        // UIパーツを閉じる
        CloseUIParts();

        if (mActionTargetUIPartController != null && !mActionTargetUIPartController.IsCloseSeOff && mActionTargetUIPartController.CloseSE != Define.Sound.SEEnum.None) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CloseSE);
        }

        if (IsClosedUIParts())
        {
            EndedCloseStateCallback();
        }
    }

    /// <summary>
    /// 入力を受け付ける
    /// </summary>
    public void EnableInput() {
        // The flag does not change immediately: the coroutine waits until the input assist reports
        // every button released, so it changes only on a frame where nothing is held.
        StartCoroutine(SetInputEnabled(true));
    }

    /// <summary>
    /// 入力を拒否する
    /// </summary>
    public void DisableInput() {
        // Also deferred, so input keeps being accepted while any button is still held after this
        // call.
        StartCoroutine(SetInputEnabled(false));
    }

    /// <summary>
    /// ボタンが押された時
    /// </summary>
    public virtual void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (null == mActionTargetUIPartController) {
            // 操作対象がなければ何もしない
            return;
        }

        if (!mIsEnableInput) {
            // 入力を受け付けていなければ何もしない
            return;
        }

        // 決定
        if (mOverrideSubmitButton == 0 ? buttons.Has(SUBMIT_BUTTON) : buttons.Has(mOverrideSubmitButton))
        {
            // Reached when the submit id matched, meaning mOverrideSubmitButton if non-zero and
            // SUBMIT_BUTTON otherwise; because cancel sits in the else branch, an event holding
            // both ids runs only this action.
            mActionTargetUIPartController.SubmitAction();

            // The sound plays after the action, and only if the part has not switched it off and
            // its SubmitSE is not None.
            if (!mActionTargetUIPartController.IsSubmitSeOff && mActionTargetUIPartController.SubmitSE != Define.Sound.SEEnum.None) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.SubmitSE);
            }
        }
        // キャンセル
        else if (buttons.Has(CANCEL_BUTTON))
        {
            mActionTargetUIPartController.CancelAction();

            if (!mActionTargetUIPartController.IsCancelSeOff && mActionTargetUIPartController.CancelSE != Define.Sound.SEEnum.None) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CancelSE);
            }
        }
    }

    /// <summary>
    /// ボタンが離された時
    /// </summary>
    public virtual void InputButtonUpCallback(InputButtonModel buttons)
    {
        // Releases reach the assist even with no target or with input disabled, which is what lets
        // SetInputEnabled see every button released.
        mInputAssist.ReleaseButtons(buttons);
    }

    /// <summary>
    /// ボタンが押されている間
    /// </summary>
    /// <param name="buttons">押されているボタンのリスト</param>
    public virtual void InputButtonCallback(InputButtonModel buttons)
    {
        // Holds are recorded before the early returns for the same reason, so the assist's held
        // state stays correct while input is off.
        mInputAssist.HoldButtons(buttons);

        if (null == mActionTargetUIPartController) {
            // 操作対象がなければ何もしない
            return;
        }

        if (!mIsEnableInput) {
            // 入力を受け付けていなければ何もしない
            return;
        }

        // With the assist on, the held set is replaced by the buttons it reports as valid for this
        // frame; with it off, every held frame counts, so a held direction moves the cursor every
        // frame.
        if (mUseInputAssist == true) {
            buttons = mInputAssist.GetValidButtons(buttons);
        }

        // カーソル上
        if (buttons.Has(CURSOR_MOVE_UP_BUTTON))
        {
            // The four directions are separate if blocks, so holding up and right moves the cursor
            // both ways in one frame, each with its own sound.
            mActionTargetUIPartController.MoveUpAction();

            // A direction-specific sound takes priority; the shared CursorCommonSE plays only when
            // that sound is None, and nothing plays when the part switches the direction off.
            if (!mActionTargetUIPartController.IsCursorUpSeOff) {
                if (mActionTargetUIPartController.CursorUpSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorUpSE);
                } else if (mActionTargetUIPartController.CursorCommonSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorCommonSE);
                }
            }
        }
        // カーソル下
        if (buttons.Has(CURSOR_MOVE_DOWN_BUTTON))
        {
            mActionTargetUIPartController.MoveDownAction();

            if (!mActionTargetUIPartController.IsCursorDownSeOff) {
                if (mActionTargetUIPartController.CursorDownSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorDownSE);
                } else if (mActionTargetUIPartController.CursorCommonSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorCommonSE);
                }
            }
        }
        // カーソル左
        if (buttons.Has(CURSOR_MOVE_LEFT_BUTTON))
        {
            mActionTargetUIPartController.MoveLeftAction();

            if (!mActionTargetUIPartController.IsCursorLeftSeOff) {
                if (mActionTargetUIPartController.CursorLeftSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorLeftSE);
                } else if (mActionTargetUIPartController.CursorCommonSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorCommonSE);
                }
            }
        }
        // カーソル右
        if (buttons.Has(CURSOR_MOVE_RIGHT_BUTTON))
        {
            mActionTargetUIPartController.MoveRightAction();

            if (!mActionTargetUIPartController.IsCursorRightSeOff) {
                if (mActionTargetUIPartController.CursorRightSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorRightSE);
                } else if (mActionTargetUIPartController.CursorCommonSE != Define.Sound.SEEnum.None) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mActionTargetUIPartController.CursorCommonSE);
                }
            }
        }
    }

    /// <summary>
    /// 左アナログスティック入力時の処理
    /// </summary>
    /// <param name="state">左アナログスティックの状態</param>
    public virtual void InputAnalogStickLCallback(Vector2 state) { }

    /// <summary>
    /// 左アナログスティック入力解除時の処理
    /// </summary>
    public virtual void InputAnalogStickLReleaseCallback() { }




    /// <summary>
    /// 開くアニメーション開始時のコールバック
    /// </summary>
    protected virtual void OpeningCallback() { }

    /// <summary>
    /// 開くアニメーション終了時のコールバック
    /// </summary>
    protected virtual void OpenedCallback() { }

    /// <summary>
    /// 閉じるアニメーション開始時のコールバック
    /// </summary>
    protected virtual void ClosingCallback() { }

    /// <summary>
    /// 閉じるアニメーション終了時のコールバック
    /// </summary>
    protected virtual void ClosedCallback() { }

    /// <summary>
    /// フォントを更新する
    /// </summary>
    public void UpdateUIPartsFont()
    {
        // Every attached part is updated, whether active or not, unlike the open and close loops.
        for (int i = 0; i < mUIParts.Count; ++i) {
            mUIParts[i].UpdateTextFont();
        }
    }

    /// <summary>
    /// RaycastTargetを false にする
    /// </summary>
    public void DisableAllRaycastTargets()
    {
        if (null == mUIParts)
            return;

        // Choice windows and the software keyboard keep their raycast targets, so they still
        // receive pointer hits.
        if (Define.UI.TypeEnum.ChoicesWindow == Type || Define.UI.TypeEnum.SoftwareKeyboard == Type)
            return;

        for (int i = 0; i < mUIParts.Count; ++i) {
            // GetComponentsInChildren without arguments includes the part itself but only active
            // objects, so Graphics on inactive children keep their raycastTarget value.
            UnityEngine.UI.Graphic[] graphics = mUIParts[i].GetComponentsInChildren<UnityEngine.UI.Graphic>();
            if (null == graphics)
                continue;

            for (int j = 0; j < graphics.Length; ++j)
                graphics[j].raycastTarget = false;
        }
    }
    #endregion

    #region privateメソッド
    /// <summary>
    /// 毎フレーム呼ばれる
    /// </summary>
    private void Update()
    {
        // Unity calls this each frame; it only checks for completion, while the animations
        // themselves run in the parts.
        switch (mState)
        {
            case State.Open: // 開くアニメーション中
                if (IsOpenedUIParts())
                {
                    EndedOpenStateCallback();
                }
                break;

            case State.Close: // 閉じるアニメーション中
                if (IsClosedUIParts())
                {
                    EndedCloseStateCallback();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 開くアニメーション
    /// </summary>
    private void OpenUIParts()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].Open();
            }
        }
    }

    /// <summary>
    /// 開く開始時のコールバック
    /// </summary>
    private void OpeningUIPartsCallback()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].OpeningCallback();
            }
        }
    }

    /// <summary>
    /// 開くコールバック
    /// </summary>
    private void OpenedUIPartsCallback()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].OpenedCallback();
            }
        }
    }

    /// <summary>
    /// 開く状態が終了したか
    /// </summary>
    private bool IsOpenedUIParts()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            // Inactive parts count as done; the first active part not yet opened ends the check
            // with false.
            if (mUIParts[i].gameObject.activeInHierarchy && !mUIParts[i].IsOpened())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 開く状態終了時の通知
    /// </summary>
    private void EndedOpenStateCallback()
    {
        // The controller's hook runs first, then each active part's OpenedCallback.
        OpenedCallback();
        OpenedUIPartsCallback();

        // もとに戻す
        mState = State.None;

        // mState is reset before the stored callback runs, so Update does not finish the same open
        // again next frame, and a callback that starts a new Open or Close keeps the state it
        // sets.
        mOpenedCallback();
    }

    /// <summary>
    /// 閉じるアニメーション
    /// </summary>
    private void CloseUIParts()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].Close();
            }
        }
    }

    /// <summary>
    /// 閉じる開始時のコールバック
    /// </summary>
    private void ClosingUIPartsCallback()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].ClosingCallback();
            }
        }
    }

    /// <summary>
    /// 閉じるコールバック
    /// </summary>
    private void ClosedUIPartsCallback()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy)
            {
                mUIParts[i].ClosedCallback();
            }
        }
    }

    /// <summary>
    /// 閉じる状態が終了したか
    /// </summary>
    private bool IsClosedUIParts()
    {
        for (int i = 0; i < mUIParts.Count; ++i)
        {
            if (mUIParts[i].gameObject.activeInHierarchy && !mUIParts[i].IsClosed())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 閉じる状態終了時の通知
    /// </summary>
    private void EndedCloseStateCallback()
    {
        ClosedCallback();
        ClosedUIPartsCallback();

        // もとに戻す
        mState = State.None;

        // The callback receives this screen's Type; mState was reset beforehand for the same
        // reason as in the open path.
        mClosedCallback(Type);
    }

    private IEnumerator SetInputEnabled(bool is_enabled) {
        // Checked once per frame; if nothing is held when the coroutine starts, the flag is
        // written during the StartCoroutine call itself.
        while (!mInputAssist.IsAllButtonReleased) {
            yield return null;
        }

        mIsEnableInput = is_enabled;
    }
    #endregion
}

/*
 * Drives a pointing finger and a button guide used while rearranging pictures. Callers either jump
 * the finger to a world position with SetFingerPosition, or set a target with one of the
 * SetNextFingerPosition overloads, which Update then approaches each frame at MOVE_SPEED canvas
 * units per second. SetFingerAnimation switches the finger between selected and normal and swaps
 * the guide between a four-entry set and a two-entry set. Initialize must run first, since it
 * finds the canvas and the main camera that every coordinate conversion uses.
 */
using UnityEngine;

using Define;

/// <summary>
/// 絵を模様替えする機能のUIコントローラー
/// </summary>
public class LithographyUIController : UIController
{
    /// <summary>
    /// Units per second, scaled by deltaTime in Update; at 60 frames per second the finger moves
    /// about 83 units per frame.
    /// </summary>
    private static readonly float MOVE_SPEED = 5000;                 	// 対象物を指す指の移動速度
    
    InventoryFingerUIPartController mFingerUIPartController;    // 指アニメーション用
    ButtonGridUIPartController mButtonGridUIPartController;    // ボタングリッドアニメーション用
    
    RectTransform mCanvasRectTransform;                         // キャンバスの矩形データ

    RectTransform mFingerRectTransform;                         // 指の矩形データ
    Camera mCamera;                                             // 矩形の位置決めのためのカメラ

    /// <summary>
    /// Target that Update moves the finger toward; SetFingerPosition sets it too, so the finger
    /// stays put after a jump.
    /// </summary>
    Vector3 mNextFingerPosition;                                // 次に指が移動する位置

    public RectTransform CanvasRectTransform { get { return mCanvasRectTransform; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="ui_arg"></param>
    public override void Initialize(UIArgument ui_arg)
    {
        mFingerUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.InventoryFinger, transform) as InventoryFingerUIPartController;
        mButtonGridUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        if (mButtonGridUIPartController != null)
        {
            mButtonGridUIPartController.Initialize();
        }

        if (mFingerUIPartController != null)
        {
            mFingerRectTransform = mFingerUIPartController.GetComponent<RectTransform>();
        }

        // Canvasオブジェクトを検索
        GameObject canvas_gameobj = GameObject.Find("Canvas");
        // Found by name, so the scene needs an object named "Canvas" with a RectTransform.
        mCanvasRectTransform = canvas_gameobj.GetComponent<RectTransform>();

        // MainCameraに設定してあるカメラを位置決めに使用する
        mCamera = Camera.main;
    }

    /// <summary>
    /// 指を対象物の位置に移動する
    /// </summary>
    /// <param name="target_pos">対象物のworld座標</param>
    public void SetFingerPosition(Vector3 target_pos)
    {
        Vector2 pos = Vector2.zero;
        // The world point goes to screen space through the main camera, then into the canvas's
        // local space through the UI camera; z is set to 0 to keep it on the flat UI plane.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(mCamera, target_pos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform, screenPos, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera(), out pos);
        // The current position and the target are set together, so Update makes no further
        // movement.
        mFingerRectTransform.localPosition = mNextFingerPosition = new Vector3(pos.x, pos.y, 0f);
    }

    /// <summary>
    /// 指のアニメーションの再生
    /// </summary>
    /// <param name="is_select"/>
    public void SetFingerAnimation(bool is_select)
    {
        // 選択中の時は選択状態にする
        if (is_select)
        {
            mFingerUIPartController.ToSelect();
            SetSelectButtonInfo();
        }
        // 未選択の時は通常状態に戻す
        else
        {
            mFingerUIPartController.ToNomal();
            SetNormalButtonInfo();
        }
    }

    /// <summary>
    /// 指を対象物の位置に移動させるための次の座標をセットする
    /// </summary>
    /// <param name="target_pos">対象物のworld座標</param>
    public void SetNextFingerPosition(Vector3 target_pos)
    {
        Vector2 pos = Vector2.zero;
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(mCamera, target_pos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform, screenPos, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera(), out pos);
        // Only the target changes, and Update carries the finger there over the following frames.
        mNextFingerPosition = new Vector3(pos.x, pos.y, 0f);
    }

    /// <summary>
    /// 指を画面座標の位置に動かすための次の座標をセットする
    /// </summary>
    /// <param name="screen_pos">対象物のスクリーン座標</param>
    public void SetNextFingerPosition(Vector2 screen_pos)
    {
        Vector2 pos = Vector2.zero;
        // Skips the world-to-screen step because the input is already a screen point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform, screen_pos, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera(), out pos);
        mNextFingerPosition = new Vector3(pos.x, pos.y, 0f);
    }

    /// <summary>
    /// ボタン情報のSetのヘルパー
    /// </summary>
    private void SetNormalButtonInfo()
    {
        int[] next_buttons_cons = new int[2]
        {
            7,
            9
        };
        string[] next_buttons_desc = new string[2]
        {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0000),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0003)
        };
        // Each description is matched by position with the button id at the same index.
        mButtonGridUIPartController.SetButtonInformations(next_buttons_desc, next_buttons_cons);
    }

    /// <summary>
    /// ボタン情報のSetのヘルパー
    /// </summary>
    private void SetSelectButtonInfo()
    {
        // The select guide has four entries and replaces the two normal ones entirely.
        int[] next_buttons_cons = new int[4]
        {
            7,
            3,
            4,
            8
        };
        string[] next_buttons_desc = new string[4]
        {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0006),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0001),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0002),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1402_0005)
        };
        mButtonGridUIPartController.SetButtonInformations(next_buttons_desc, next_buttons_cons);
    }

    void Update()
    {
        // 次の座標位置と現在の座標位置が一致していないなら次の座標位置まで移動させる
        if (mFingerRectTransform.localPosition != mNextFingerPosition)
        {
            // MoveTowards never overshoots, so the finger stops on the target and the inequality
            // check ends the movement. For example, a target 1000 units away with a deltaTime of
            // 0.02 moves 100 units per frame and is reached in ten frames.
            mFingerRectTransform.localPosition = Vector3.MoveTowards(mFingerRectTransform.localPosition, mNextFingerPosition, UnityEngine.Time.deltaTime * MOVE_SPEED);
        }
    }
}

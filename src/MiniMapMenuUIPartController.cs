using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミニマップメニューコントローラー
/// </summary>
public class MiniMapMenuUIPartController : MenuContentUIPartController
{
    /// <summary>
    /// エリアのルート
    /// </summary>
    [SerializeField]
    private Transform mAreaRoot;

    /// <summary>
    /// カーソルエリアのルート
    /// </summary>
    [SerializeField]
    private Transform mCursorAreaRoot;

    /// <summary>
    /// エリア名のルート
    /// </summary>
    [SerializeField]
    private Transform mNameAreaRoot;

    /// <summary>
    /// プレイヤーのアイコン
    /// </summary>
    [SerializeField]
    private MiniMapCharacterIconUIPartController mPlayerIcon;

    /// <summary>
    /// NPCのアイコン
    /// </summary>
    [SerializeField]
    private MiniMapCharacterIconUIPartController[] mNpcIcons;

    /// <summary>
    /// エリアの名前
    /// </summary>
    [SerializeField]
    private MiniMapAreaNameUIPartController[] mAreaNames;

    /// <summary>
    /// カーソル
    /// </summary>
    private CursorUIPartController mCursor;

    /// <summary>
    /// カーソルを当てているエリアのID
    /// </summary>
    private int mCursorAreaId;

    /// <summary>
    /// ドコでもドア移動モードかどうか
    /// </summary>
    private bool mIsDokodemoDoorMode;

    /// <summary>
    /// カーソル移動を許可するためのドットの境界
    /// </summary>
    private readonly float CURSOR_MOVE_DOT_PERMISSION = 0.5f;

    /// <summary>
    /// エリアDOM管理
    /// </summary>
    private Dictionary<int, Transform> mAreaRootDic = new Dictionary<int, Transform>();

    /// <summary>
    /// カーソルDOM管理
    /// </summary>
    private Dictionary<int, Transform> mCursorAreaRootDic = new Dictionary<int, Transform>();

    /// <summary>
    /// 名前DOM管理
    /// </summary>
    private Dictionary<int, Transform> mNameAreaRootDic = new Dictionary<int, Transform>();

    /// <summary>
    /// カーソルを当てているエリアのIDの取得
    /// </summary>
    public int CursorAreaId { get { return mCursorAreaId; } }

    /// <summary>
    /// クリック時のアクション
    /// </summary>
    public Action OnClickAction { get; set; }

    /// <summary>
    /// マウス進入時のアクション
    /// </summary>
    public Action OnEnterAction { get; set; }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void Initialize()
    {
        // 初期化済みの場合はスキップ
        if (IsInitialized)
        {
            return;
        }

        // Declared outside the loops and reused by all three TryParse calls.
        int area_id;

        //　エリアルートからオブジェクトをピックアップしてDOM管理
        mAreaRootDic.Clear();
        // Only children whose names parse as integers are mapped: a child named "12" becomes area
        // 12, and one named "Frame" is skipped. Two children with the same number make
        // Dictionary.Add throw.
        for (int i = 0; i < mAreaRoot.childCount; i++)
        {
            Transform area = mAreaRoot.GetChild(i);
            if (int.TryParse(area.name, out area_id))
            {
                mAreaRootDic.Add(area_id, area);
            }
        }

        // カーソルルートからオブジェクトをピックアップしてDOM管理
        mCursorAreaRootDic.Clear();
        for (int i = 0; i < mCursorAreaRoot.childCount; i++)
        {
            Transform area = mCursorAreaRoot.GetChild(i);
            if (int.TryParse(area.name, out area_id))
            {
                // The enter handler captures this per-iteration copy because the shared area_id
                // would hold the last parsed value by the time the handler runs.
                int cursor_area_id = area_id;
                // Each cursor area gets its own mouse listener. The click handler needs no id
                // because the hover handler has already made that area the cursor area.
                MouseEventController mouseEvent = area.gameObject.AddComponent<MouseEventController>();
                mouseEvent.MouseLeftButtonDownEvent += OnCursorAreaMouseLeftButtonDown;
                mouseEvent.MouseEnterEvent += () => { OnCursorAreaMouseEnter(cursor_area_id); };
                mCursorAreaRootDic.Add(area_id, area);
            }
        }

        // エリアの名前ルートからオブジェクトをピックアップしてDOM管理
        mNameAreaRootDic.Clear();
        for (int i = 0; i < mNameAreaRoot.childCount; i++)
        {
            Transform area = mNameAreaRoot.GetChild(i);
            if (int.TryParse(area.name, out area_id))
            {
                mNameAreaRootDic.Add(area_id, area);
            }
        }

        // エリアの名前の設定
        SetupAreaNameTexts();

        // キャラクターの設定
        SetupCharacterIcons();

        // This is set after the names and icons are placed, and SetupCursor reads the same value
        // again when it creates the cursor.
        mCursorAreaId = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId;

        base.Initialize();
    }

    /// <summary>
    /// カーソルの設定
    /// </summary>
    public void SetupCursor()
    {
        // With no cursor areas, no cursor is created, and MoveCursor then returns early because
        // mCursor stays null.
        if (mCursorAreaRootDic == null || mCursorAreaRootDic.Count == 0)
        {
            return;
        }

        mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
        mCursorAreaId = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId;

        // The cursor is parented with its local values kept, so it sits at the position of the
        // current area's cursor transform.
        mCursor.transform.SetParent(SystemUtility.GetValue(mCursorAreaRootDic, mCursorAreaId), false);
    }

    /// <summary>
    /// カーソルの移動を行います。
    /// </summary>
    /// <param name="vec"></param>
    public void MoveCursor(Vector2 vec)
    {
        if (mCursor == null || mCursorAreaRootDic == null || mCursorAreaRootDic.Count == 0)
        {
            return;
        }

        // 現在のエリア
        Transform current_area = SystemUtility.GetValue(mCursorAreaRootDic, mCursorAreaId);
        int new_area_id = mCursorAreaId;

        // スコアの最大値
        float max_score = 0f;

        // 対象となるエリア
        foreach (KeyValuePair<int, Transform> kvp in mCursorAreaRootDic)
        {
            // 自分自身はスキップ
            if (kvp.Key == mCursorAreaId)
            {
                continue;
            }

            // 現在のエリアの位置と対象のエリアの位置
            Vector2 from = new Vector2(current_area.localPosition.x, current_area.localPosition.y * 2);
            // Both points double their y, so a vertical gap counts twice in both direction and
            // distance. With the current area at (0,0) and a target at (100,50), the offset
            // becomes (100,100), which is 45 degrees rather than about 27.
            Vector2 to = new Vector2(kvp.Value.localPosition.x, kvp.Value.localPosition.y * 2);

            // ドット積が内積を超えていなければスルー
            float dot = Vector2.Dot(vec.normalized, (to - from).normalized);
            // A dot of 0.5 equals a 60 degree angle, so only areas within 60 degrees of the input
            // direction are candidates.
            if (dot < CURSOR_MOVE_DOT_PERMISSION)
            {
                continue;
            }

            // こっちのほうが近い場合はこちらに移動する
            float distance = (to - from).magnitude;
            // The direction term and the distance term each run from 0 to 1, with distance capped
            // at one screen height. A dot of 1 at half a screen height scores 1 + 0.5 = 1.5, and a
            // dot of 0.75 at distance 0 scores 0.5 + 1 = 1.5. The strict greater-than keeps the
            // earlier of equal scores, and a score of 0 never beats the starting maximum.
            float score = (dot - CURSOR_MOVE_DOT_PERMISSION) * 2f + (1f - Mathf.Min(distance / Define.Screen.SCREEN_HEIGHT, 1f));
            if (score > max_score)
            {
                max_score = score;
                new_area_id = kvp.Key;
            }
        }

        // 同じ場合はスルー
        if (mCursorAreaId == new_area_id)
        {
            // No candidate passed, so the cursor, the selection and the sound are left unchanged.
            return;
        }

        // カーソルの移動
        SetAreaSelect(mCursorAreaId, false);
        // The old area is deselected before the id changes, since SetAreaSelect looks up the name
        // by id.
        mCursorAreaId = new_area_id;

        // カーソルエリアのTransform取る
        mCursor.transform.SetParent(SystemUtility.GetValue(mCursorAreaRootDic, new_area_id), false);
        SetAreaSelect(mCursorAreaId, true);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.MasterDataId.SOUND_SE_1001000);
    }

    /// <summary>
    /// カーソルをドコでもドアカーソルに変更します。
    /// </summary>
    public void ToDokodemoDoorCursor()
    {
        // Requires SetupCursor to have created mCursor. The flag set here is what lets the mouse
        // handlers act.
        mCursor.ToDokodemoDoor();
        mIsDokodemoDoorMode = true;
    }

    /// <summary>
    /// キャラクターの設定
    /// </summary>
    private void SetupCharacterIcons()
    {
        NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;

        // プレイヤー
        mPlayerIcon.Hide();

        // The player icon is parented to the area transform for the user's current area and is
        // shown only when that area has a root.
        Transform area = SystemUtility.GetValue(mAreaRootDic, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentAreaId);
        if (area != null &&
            mPlayerIcon != null)
        {
            mPlayerIcon.transform.SetParent(area, false);
            mPlayerIcon.SetIcon(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Master.SpriteId);
            mPlayerIcon.Show();
        }

        // NPC
        for (int i = 0; i < mNpcIcons.Length; i++)
        {
            mNpcIcons[i].Hide();
        }

        // 存在しているNPCの位置と画像IDをあわせてアップデートを行います。
        for (int i = 0, num = Mathf.Min(npcs.Length, mNpcIcons.Length); i < num; i++)
        {
            // NPCs and icons are paired by index up to the shorter array, so with 5 NPCs and 3
            // icons only the first 3 NPCs appear. An NPC whose area has no root keeps its icon
            // hidden.
            area = SystemUtility.GetValue(mAreaRootDic, npcs[i].CurrentAreaId);
            if (area != null &&
                mNpcIcons[i] != null)
            {
                mNpcIcons[i].transform.SetParent(area, false);
                mNpcIcons[i].SetIcon(npcs[i].Master.SpriteId);
                mNpcIcons[i].Show();
            }
        }
    }

    /// <summary>
    /// エリアの名前の設定
    /// </summary>
    private void SetupAreaNameTexts()
    {
        Transform area;
        // Name controllers are paired with area ids by position, so the i-th controller gets the
        // i-th key from the name map.
        int[] area_ids = SystemUtility.KeyToArray(mNameAreaRootDic);
        for (int i = 0; i < area_ids.Length; i++)
        {
            area = SystemUtility.GetValue(mNameAreaRootDic, area_ids[i]);

            if (area == null || mAreaNames[i] == null)
            {
                continue;
            }

            mAreaNames[i].transform.SetParent(area, false);
            mAreaNames[i].SetArea(area_ids[i]);
            mAreaNames[i].ToNormal();
        }
    }

    /// <summary>
    /// 選択されているかどうかを設定します。
    /// </summary>
    /// <param name="area_id"></param>
    /// <param name="is_select"></param>
    private void SetAreaSelect(int area_id, bool is_select)
    {
        Transform target_area = SystemUtility.GetValue(mNameAreaRootDic, area_id);
        if (target_area == null)
        {
            return;
        }

        // The name controller is found among the area's children because SetupAreaNameTexts
        // parented it there. An area without one is skipped.
        MiniMapAreaNameUIPartController area_name = target_area.GetComponentInChildren<MiniMapAreaNameUIPartController>();
        if (area_name == null)
        {
            return;
        }

        if (is_select == true)
        {
            area_name.ToSelect();
        }
        else
        {
            area_name.ToNormal();
        }
    }

    /// <summary>
    /// カーソルエリアをマウスの左ボタンを押した時
    /// </summary>
    private void OnCursorAreaMouseLeftButtonDown()
    {
        if (mIsDokodemoDoorMode == false)
        {
            return;
        }

        // No area id is passed, so a handler reads CursorAreaId, which the hover handler keeps up
        // to date.
        if (OnClickAction != null)
        {
            OnClickAction();
        }
    }

    /// <summary>
    /// カーソルエリアにマウスが入った時
    /// </summary>
    /// <param name="area_id">エリアID</param>
    private void OnCursorAreaMouseEnter(int area_id)
    {
        if (mIsDokodemoDoorMode == false)
        {
            return;
        }

        // Hovering the area that already holds the cursor changes nothing and plays no sound.
        if (mCursorAreaId == area_id)
        {
            return;
        }

        // 別エリアに移動
        SetAreaSelect(mCursorAreaId, false);
        mCursorAreaId = area_id;

        // カーソルエリアのTransform取る
        mCursor.transform.SetParent(SystemUtility.GetValue(mCursorAreaRootDic, area_id), false);
        SetAreaSelect(mCursorAreaId, true);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.MasterDataId.SOUND_SE_1001000);
    }

    /// <summary>
    /// 存在した直後
    /// </summary>
    private void OnEnable()
    {
        // Re-highlights the cursor area's name each time the menu is enabled, for example when it
        // is reopened after a move.
        SetAreaSelect(mCursorAreaId, true);
    }
}

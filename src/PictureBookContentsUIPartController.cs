/*
 * Pages horizontally through picture book detail panels using a UITableViewController. Initialize
 * records the starting index and loads the left and right button icons. CreatePictureBookContents
 * then copies the list, registers the create and update callbacks and builds the table, which
 * calls back to fill each panel from mPictureBookContentsDesc by index. Left and right input, from
 * keys or from pressing the arrow objects, scrolls the table and updates mCurrentIndex by ref,
 * ignored while a scroll is running. Update shows or hides the arrows from the table's nearest
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PictureBookContentsUIPartController : UIPartController, IPointerDownHandler
{
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_PictureBook_Contents_01_01");

    [SerializeField]
    Animator mAnimator;

    [SerializeField]
    GameObject mRightArrow;

    [SerializeField]
    GameObject mLeftArrow;

    [SerializeField]
    UITableViewController mUITableViewController;

    [SerializeField]
    Image mLeftButtonIcon;

    [SerializeField]
    Image mRightButtonIcon;  

    bool mIsRightContents = false;
    bool mIsLeftContents = false;

    int mCurrentIndex = 0;

    /// <summary>
    /// Maps a panel controller's hash code to the data index it currently shows. It is cleared in
    /// BuildTableView, added to on creation and overwritten when a panel is reused.
    /// </summary>
    Dictionary<int, int> mPictureBookContentsIndexTable = new Dictionary<int, int>();
    List<PictureBookListUIPartController.PictureBookListDesc> mPictureBookContentsDesc = new List<PictureBookListUIPartController.PictureBookListDesc>();

    public void Initialize(int index, Define.UI.PictureBook.PictureBookTypeEnum type)
    {
        mCurrentIndex = index;

        SetOpenAnimationHash(ENTER_ANIMATION_HASH);

        if(mLeftButtonIcon != null)
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
                Define.Sprite.COMMON_ATLAS_ID,
                Define.Sprite.Button.GetSpriteId(3),
                 (Sprite sprite) =>
                 {
                     mLeftButtonIcon.sprite = sprite;
                 });
        }

        if(mRightButtonIcon != null)
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
                Define.Sprite.COMMON_ATLAS_ID,
                Define.Sprite.Button.GetSpriteId(4),
                 (Sprite sprite) =>
                 {
                     mRightButtonIcon.sprite = sprite;
                 });
        }
    }

    public override void CancelAction()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    public void CreatePictureBookContents(List<PictureBookListUIPartController.PictureBookListDesc> picturebook_list)
    {
        // The entries are copied into this controller's own list, so the caller's list can change
        // afterwards without affecting the table.
        mPictureBookContentsDesc.Clear();

        for (int i = 0; i < picturebook_list.Count; i++)
        {
            mPictureBookContentsDesc.Add(picturebook_list[i]);
        }

        // The order matters: the callbacks are registered before BuildTableView hands the table
        // its count and starting index.
        mUITableViewController.Initialize();
        mUITableViewController.Setup(CreatePictureBookCallBack, UpdatePictureBookCallBack);

        BuildTableView();
    }

    public override void MoveLeftAction()
	{
		// Input during a running scroll is dropped, so repeated presses cannot stack scrolls.
		if(mUITableViewController.IsMoving())
		{
			return;
		}
		// The table updates mCurrentIndex through the ref argument as it scrolls.
		mUITableViewController.ScrollBack(ref mCurrentIndex, true, true, null);
    }

    public override void MoveRightAction()
    {
		if(mUITableViewController.IsMoving())
		{
			return;
		}
		mUITableViewController.ScrollFront(ref mCurrentIndex, true, true, null);
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the left mouse button counts; the press is reported to InputManager before arrow
        // hit-testing.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
        GameObject go = eventData.pointerPressRaycast.gameObject;

        if(go == mLeftArrow)
        {
            MoveLeftAction();
        }
        else if(go == mRightArrow)
        {
            MoveRightAction();
        }
    }

    public void Update()
    {
        // At index 0 only the left arrow is hidden, and at the last index only the right arrow.
        // Both arrows are re-shown in between. With a single entry both tests match, and the first
        // branch wins.
        if (mUITableViewController.GetNearIndex() == 0)
        {
            SystemUtility.Deactivate(mLeftArrow);
        }
        else if (mUITableViewController.GetNearIndex() == mPictureBookContentsDesc.Count - 1)
        {
            SystemUtility.Deactivate(mRightArrow);
        }
        else
        {
            SystemUtility.Activate(mLeftArrow);
            SystemUtility.Activate(mRightArrow);
        }
    }

    void CreatePictureBookCallBack(int index, GameObject obj)
    {
        PictureBookContentsPanelUIPartController controller = obj.GetComponent<PictureBookContentsPanelUIPartController>();
        SetItemModelAsIcon(index, controller);

        // Dictionary.Add throws on a duplicate key, so a controller must not be created twice
        // without BuildTableView clearing the table.
        mPictureBookContentsIndexTable.Add(controller.GetHashCode(), index);
    }

    void UpdatePictureBookCallBack(int index, GameObject obj)
    {
        PictureBookContentsPanelUIPartController controller = obj.GetComponent<PictureBookContentsPanelUIPartController>();
        SetItemModelAsIcon(index, controller);

        mPictureBookContentsIndexTable[controller.GetHashCode()] = index;
    }

    void BuildTableView()
    {
        mPictureBookContentsIndexTable.Clear();
        mUITableViewController.SetData(mPictureBookContentsDesc.Count, mCurrentIndex);
    }

    void SetItemModelAsIcon(int index, PictureBookContentsPanelUIPartController controller)
    {
        // index comes from the table and must be within mPictureBookContentsDesc, otherwise the
        // list indexer throws.
        PictureBookListUIPartController.PictureBookListDesc? contents = mPictureBookContentsDesc[index];
        if (contents != null)
        {
            controller.SetContents(contents.Value);
        }
    }
}

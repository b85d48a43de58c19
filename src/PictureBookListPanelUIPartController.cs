/*
 * One cell of the picture book list. It has setters for the name, the tint by obtained state, the
 * crown, the jukebox mark and an asynchronously loaded icon. Its owner supplies OnClickAction and
 * OnEnterAction. A left-button press marks the mouse input as handled and then fires the click
 * action. Hover fires the enter action only when InputManager reports that the mouse moved, so a
 * cell arriving under a still pointer does not fire it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PictureBookListPanelUIPartController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Image mItemSprite;

    [SerializeField]
    private Text mItemName;

    [SerializeField]
    private GameObject mCrownIcon;

    [SerializeField]
    Image mItemIcon;

    [SerializeField]
    GameObject mJukeboxPlay;

    public System.Action OnClickAction { get; set; }
    public System.Action OnEnterAction { get; set; }

    public void SetName(string item_name)
    {
       mItemName.text = item_name;
    }

    /// <summary>
    /// This tints mItemSprite, which is a different image from the mItemIcon loaded by SetSprite.
    /// </summary>
    public void SetIconColor(bool is_get)
    {
        if (is_get == true)
        {
            mItemSprite.color = Define.UI.PictureBook.OPEN_COLOR;
        }
        else
        {
            mItemSprite.color = Define.UI.PictureBook.NOT_OPEN_COLOR;
        }
    }

    public void SetCrown(bool is_max_size)
    {
        if (is_max_size == true)
        {
            SystemUtility.Activate(mCrownIcon);
        }
        else
        {
            SystemUtility.Deactivate(mCrownIcon);
        }
    }

    public void SetSprite(int sprite_id, int item_atlas_id)
    {
        // The parameters arrive sprite id first, but LoadSprite takes the atlas id first, so
        // callers pass sprite id then atlas id.
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_atlas_id, sprite_id, LoadedSpriteCallback);
    }

    public void SpriteDeactivate() {
        if (mItemIcon != null) {
            SystemUtility.Deactivate(mItemIcon);
        }
    }

    public void SetJukeboxPlay(bool isPlay) {
        if (isPlay) {
            SystemUtility.Activate(mJukeboxPlay);
        } else {
            SystemUtility.Deactivate(mJukeboxPlay);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        if (OnClickAction != null)
        {
            OnClickAction();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Without this check, a cell that arrives under a pointer that has not moved would fire
        // the enter action.
        if(SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved == false)
        {
            return;
        }

        if (OnEnterAction != null)
        {
            OnEnterAction();
        }
    }

    void LoadedSpriteCallback(Sprite item_sprite)
    {
        if (mItemIcon != null)
        {
            // The sprite is assigned even when null, and the icon is shown only if a sprite was
            // returned.
            mItemIcon.sprite = item_sprite;

            if (item_sprite != null)
            {
                SystemUtility.Activate(mItemIcon);
            }
            else
            {
                SystemUtility.Deactivate(mItemIcon);
            }
        }
    }
}

/*
 * Shows one animal row in a list. Initialize picks which of two backgrounds is visible, SetAnimal
 * fills the icon, status marks, affection rate and texts (or blanks them when no animal is given),
 * and SetCursor moves a shared cursor into this row. A left-button press or a pointer entry after
 * real mouse movement is passed on to the assignable OnClickAction and OnEnterAction callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AnimalListItemController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Image mBaseSprite;

    [SerializeField]
    private Image mSelectBaseSprite;

    [SerializeField]
    private Transform mCursorRoot;

    [SerializeField]
    private Image mAnimalIcon;

    [SerializeField]
    private Image mSickIcon;

    [SerializeField]
    private Image mVictoryIcon;

    [SerializeField]
    private Text mNameText;

    [SerializeField]
    private RateIconController mAffectionRateController;

    [SerializeField]
    private Text mBirthdayText;

    [SerializeField]
    private Text mAgeText;

    public Action OnClickAction
    {
        get;
        set;
    }

    public Action OnEnterAction
    {
        get;
        set;
    }

    public void Initialize(bool is_selectable)
    {
        // Prepares the affection rate display once; SetAnimal later only changes its value.
        mAffectionRateController.Initialize();

        // Selectable rows show mSelectBaseSprite and hide mBaseSprite, and other rows do the
        // reverse, so only one background is active after this call.
        if (is_selectable)
        {
            SystemUtility.Deactivate(mBaseSprite);
            SystemUtility.Activate(mSelectBaseSprite);
        }
        else
        {
            SystemUtility.Activate(mBaseSprite);
            SystemUtility.Deactivate(mSelectBaseSprite);
        }
    }

    public void SetAnimal(AnimalModel animal)
    {
        // A null animal turns the row into an empty slot: the icons and the rate display are
        // hidden and all three texts are set to empty strings.
        if (animal == null)
        {
            SystemUtility.Deactivate(mAnimalIcon);
            SystemUtility.Deactivate(mSickIcon);
            SystemUtility.Deactivate(mVictoryIcon);
            SystemUtility.Deactivate(mAffectionRateController);

            mNameText.text = string.Empty;
            mBirthdayText.text = string.Empty;
            mAgeText.text = string.Empty;
        }
        else
        {
            // The sprite is assigned and the icon shown only inside the atlas callback, so until
            // that callback runs the icon keeps whatever it showed before.
            AtlasFactory.Instance.LoadSprite(Define.Sprite.ANIMAL_ATLAS_ID, Define.Sprite.Animal.GetSpriteId(animal.Master.Id), (sprite) =>
            {
                mAnimalIcon.sprite = sprite;
                SystemUtility.Activate(mAnimalIcon);
            });
            if (animal.IsSick)
            {
                SystemUtility.Activate(mSickIcon);
            }
            else
            {
                SystemUtility.Deactivate(mSickIcon);
            }

            if (animal.IsVictory)
            {
                SystemUtility.Activate(mVictoryIcon);
            }
            else
            {
                SystemUtility.Deactivate(mVictoryIcon);
            }

            mAffectionRateController.SetRate(animal.AffectionDegreeRate);

            mNameText.text = animal.NickName;
            // The birthday text fills a master text template with the season name and the day
            // number, and the age text fills a second template with the age.
            mBirthdayText.text = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0100), TextUtility.SeasonToText(animal.BirthSeason), animal.BirthDay);
            mAgeText.text = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0101), animal.Age);
        }
    }

    public void SetCursor(Transform cursor)
    {
        // Passing false keeps the cursor's local position, rotation and scale relative to
        // mCursorRoot, instead of keeping its world placement.
        cursor.SetParent(mCursorRoot, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the left button acts, and the press is reported to InputManager as handled before
        // the click callback runs.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        InputManager.Instance.HandledMouseInput();

        if (OnClickAction != null)
        {
            OnClickAction();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover counts only after InputManager reports that the mouse has moved; otherwise
        // OnEnterAction is not called.
        if (!InputManager.Instance.IsMouseMoved)
        {
            return;
        }

        if (OnEnterAction != null)
        {
            OnEnterAction();
        }
    }
}

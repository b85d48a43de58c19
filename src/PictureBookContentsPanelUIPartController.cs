/*
 * Fills one picture book detail panel from a PictureBookListDesc. SetContents stores the desc. For
 * obtained entries it loads the item sprite asynchronously, plays an animator state chosen by
 * entry type and toggles achievement sections: max size for bug and fish, recipe materials and
 * tool for cooking, quality when the item has quality. Unobtained entries get the all-hidden state
 * and a placeholder title. Update replays the state for the stored desc every frame, and the
 * sprite callbacks show an image only when a sprite actually arrived.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PictureBookContentsPanelUIPartController : MonoBehaviour {
    static readonly int BUTTON_INFO = 8;

    /// <summary>
    /// State hashes are computed once so Play does not hash strings every frame.
    /// </summary>
    private static readonly int CROP_PICTUREBOOK_CONTENTS          = Animator.StringToHash("UI_PictureBook_Contents_02_01");
    private static readonly int FISH_BUG_PICTUREBOOK_CONTENTS      = Animator.StringToHash("UI_PictureBook_Contents_02_02");
    private static readonly int COOKING_PICTUREBOOK_CONTENTS       = Animator.StringToHash("UI_PictureBook_Contents_02_03");
    private static readonly int ALLHIDE_PICTUREBOOK_CONTENTS       = Animator.StringToHash("UI_PictureBook_Contents_02_04");

    /// <summary>
    /// CookingAchivementSetUp hides slots from the recipe's material count up to this value, so
    /// mMaterialImages needs at least this many entries whenever a recipe has fewer materials.
    /// </summary>
    static readonly int MATERIAL_MAX = 5;

    [SerializeField]
    Animator mAnimator;

    [SerializeField]
    ItemExplainController mItemExplainController;

    [SerializeField]
    GameObject mButtonInfoParent;

    [SerializeField]
    private Image mImage;

    [SerializeField]
    private Text mTitleText;

    [SerializeField]
    private Text mInfoText;

    [SerializeField]
    private RateIconController mRateIconController;

    [SerializeField]
    GameObject mQualityAchievement;

    [SerializeField]
    GameObject mMaxSizeAchievement;

    [SerializeField]
    private Text mMaxSizeAchievementText;

    [SerializeField]
    GameObject mMaxSizeCrownAchievementObject;

    [SerializeField]
    GameObject mCookingToolAchivement;

    [SerializeField]
    Image mCookingToolAchivementImage;

    [SerializeField]
    Text mCookingToolAchvementText;

    [SerializeField]
    GameObject mCookingMaterialAchievement;

    [SerializeField]
    Image[] mMaterialImages;

    [SerializeField]
    Text mQualityText;

    [SerializeField]
    Text mSizeText;

    ButtonInfoUIPartController mButtonInfo;
    PictureBookListUIPartController.PictureBookListDesc mContents;

    private void Start()
    {
        // Button説明生成
        mButtonInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mButtonInfoParent.transform) as ButtonInfoUIPartController;
        string action_name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004);
        if (mButtonInfo != null) {
            mButtonInfo.Initialize();
            mButtonInfo.SetInfo(action_name, BUTTON_INFO);
        }
        mQualityText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0009);
        mSizeText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0010);
    }

    void Update() {
        if (mAnimator != null) {
            // The same state is re-played each frame from mContents, so the animator stays on the
            // state that matches the last SetContents. Types outside these four cases play
            // nothing.
            switch (mContents.TypeEnum) {
                case Define.UI.PictureBook.PictureBookTypeEnum.Crop:
                    if (mContents.IsGet) {
                        mAnimator.Play(CROP_PICTUREBOOK_CONTENTS);
                    } else {
                        mAnimator.Play(ALLHIDE_PICTUREBOOK_CONTENTS);
                    }
                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Bug:
                    if (mContents.IsGet) {
                        mAnimator.Play(FISH_BUG_PICTUREBOOK_CONTENTS);
                    } else {
                        mAnimator.Play(ALLHIDE_PICTUREBOOK_CONTENTS);
                    }
                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Fish:
                    if (mContents.IsGet) {
                        mAnimator.Play(FISH_BUG_PICTUREBOOK_CONTENTS);
                    } else {
                        mAnimator.Play(ALLHIDE_PICTUREBOOK_CONTENTS);
                    }
                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Cooking:
                    if (mContents.IsGet) {
                        mAnimator.Play(COOKING_PICTUREBOOK_CONTENTS);
                    } else {
                        mAnimator.Play(ALLHIDE_PICTUREBOOK_CONTENTS);
                    }
                    break;
            }
        }
    }

    public void SetContents(PictureBookListUIPartController.PictureBookListDesc contents)
    {
        mContents = contents;

        if (mContents.IsGet) {

            // One ItemModel serves the sprite, the max-size check, the quality toggle and the
            // explain panel below.
            ItemModel item_model = new ItemModel(contents.ItemId);

            // The load is asynchronous, so the image may appear after the rest of the panel has
            // been filled.
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_model.Master.AtlasId, item_model.Master.Id, LoadSpriteContentsCallBack);
            switch (contents.TypeEnum) {
                case Define.UI.PictureBook.PictureBookTypeEnum.Crop:
                    if (mAnimator != null) {
                        mAnimator.Play(CROP_PICTUREBOOK_CONTENTS);
                    }
                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Bug:
                    if (mAnimator != null) {
                        mAnimator.Play(FISH_BUG_PICTUREBOOK_CONTENTS);
                    }
                    SystemUtility.Activate(mMaxSizeAchievement);
                    mMaxSizeAchievementText.text = TextUtility.GetSizeString(contents.ItemId, contents.HasMaxSize);
                    // The crown shows once the recorded size reaches the master maximum. For
                    // example, MaxSize 50 with HasMaxSize 50 shows it, while 49 hides it.
                    if (item_model.Master.MaxSize <= contents.HasMaxSize) {
                        SystemUtility.Activate(mMaxSizeCrownAchievementObject);
                    } else {
                        SystemUtility.Deactivate(mMaxSizeCrownAchievementObject);
                    }

                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Fish:
                    if (mAnimator != null) {
                        mAnimator.Play(FISH_BUG_PICTUREBOOK_CONTENTS);
                    }

                    SystemUtility.Activate(mMaxSizeAchievement);
                    mMaxSizeAchievementText.text = TextUtility.GetSizeString(contents.ItemId, contents.HasMaxSize);
                    if (item_model.Master.MaxSize <= contents.HasMaxSize) {
                        SystemUtility.Activate(mMaxSizeCrownAchievementObject);
                    } else {
                        SystemUtility.Deactivate(mMaxSizeCrownAchievementObject);
                    }

                    break;
                case Define.UI.PictureBook.PictureBookTypeEnum.Cooking:
                    if (mAnimator != null) {
                        mAnimator.Play(COOKING_PICTUREBOOK_CONTENTS);
                    }

                    SystemUtility.Activate(mCookingMaterialAchievement);
                    SystemUtility.Activate(mCookingToolAchivement);
                    // This must follow the mContents assignment above, because the setup reads
                    // mContents.RecipeId.
                    CookingAchivementSetUp();

                    break;
            }
            // The quality section follows the item master's HasQuality flag whatever the entry
            // type.
            if (!item_model.Master.HasQuality) {
                SystemUtility.Deactivate(mQualityAchievement);
            } else {
                SystemUtility.Activate(mQualityAchievement);
            }

            mItemExplainController.Initialize();
            mItemExplainController.SetItem(item_model);
            mRateIconController.SetRate(contents.HasMaxQuality);
        }
        else {
            if (mAnimator != null) {
                mAnimator.Play(ALLHIDE_PICTUREBOOK_CONTENTS);
            }
            // The unobtained path hides the image and all four achievement sections, and replaces
            // the title with a shared placeholder text.
            SystemUtility.Deactivate(mImage);
            mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032);
            mInfoText.text = string.Empty;

            SystemUtility.Deactivate(mQualityAchievement);
            SystemUtility.Deactivate(mMaxSizeAchievement);
            SystemUtility.Deactivate(mCookingMaterialAchievement);
            SystemUtility.Deactivate(mCookingToolAchivement);
        }
    }

    void CookingAchivementSetUp() {
        // A recipe model is built from the stored desc's RecipeId.
        CookingRecipeDataModel recipe = new CookingRecipeDataModel(mContents.RecipeId);
        ItemModel item_model = null;
        int count = 0;
        int recipe_count = 0;
        // count advances over every material, while recipe_count is a captured local that advances
        // only when a sprite callback fires. Loaded icons therefore fill slots from 0 in callback
        // order, and materials without a master get no load. For example, three materials with
        // masters fill slots 0 to 2 as callbacks arrive, and the loop below hides slots 3 and 4.
        for (; count < recipe.MaterialItems.Length; count++) {
            item_model = new ItemModel(recipe.MaterialItems[count].Id);
            if (item_model.Master != null) {
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_model.Master.AtlasId, item_model.Master.Id, (Sprite sprite) => {
                    mMaterialImages[recipe_count].sprite = sprite;
                    SystemUtility.Activate(mMaterialImages[recipe_count]);
                    recipe_count++;
                });
            }
        }

        // This continues from the material count, hiding the unused slots up to MATERIAL_MAX.
        for (; count < MATERIAL_MAX; count++) {
            SystemUtility.Deactivate(mMaterialImages[count]);
        }

        if (recipe.IsNeedCookingTool) {
            mCookingToolAchvementText.text = recipe.CookingToolName;
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COOKING_TOOL_ATLAS_ID, recipe.CookingToolIconId, LoadSpriteCookingToolCallBack);
        }
        else {
            mCookingToolAchvementText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0039);
            // Calling the callback with null reuses its path to hide the tool image when no tool
            // is needed.
            LoadSpriteCookingToolCallBack(null);
        }
    }

    void LoadSpriteCookingToolCallBack(Sprite sprite) {
        if (mCookingToolAchivementImage != null) {
            // The sprite is assigned even when null, and the image is shown only for a real
            // sprite.
            mCookingToolAchivementImage.sprite = sprite;
            if (sprite != null) {
                SystemUtility.Activate(mCookingToolAchivementImage);
            } else {
                SystemUtility.Deactivate(mCookingToolAchivementImage);
            }
        }
    }

    void LoadSpriteContentsCallBack(Sprite sprite)
    {
        if (mImage != null)
        {
            // Same pattern as the tool callback: assign the sprite, then show the image only if a
            // sprite was returned.
            mImage.sprite = sprite;

            if (sprite != null)
            {
                SystemUtility.Activate(mImage);
            }
            else
            {
                SystemUtility.Deactivate(mImage);
            }
        }
    }
}

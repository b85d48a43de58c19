/*
 * One row of the villager list, shown either as a group header or as a villager entry; each setter
 * activates one of mHeaderObject and mSubItemObject and deactivates the other. SetVillager uses
 * the affection rate controller that Initialize prepares.
 */
using UnityEngine;
using UnityEngine.UI;

public class VillagerListItemController : MonoBehaviour
{
    [SerializeField]
    private GameObject mHeaderObject;
    [SerializeField]
    private GameObject mSubItemObject;
    [SerializeField]
    private Text mHeaderNameText;
    [SerializeField]
    private Text mHeaderNumText;
    [SerializeField]
    private Image mBaseSprite;
    [SerializeField]
    private Image mCharacterIcon;
    [SerializeField]
    private Text mNameText;
    [SerializeField]
    private RateIconController mAffectionRateController;
    [SerializeField]
    private Text mPlaceNameText;
    [SerializeField]
    private GameObject mPlaceNameObject;

    public void Initialize()
    {
        mAffectionRateController.Initialize();
    }

    /// <summary>
    /// 村人のプロフィールをセットします
    /// </summary>
    /// <param name="npc"></param>
    public void SetVillager(NpcModel npc)
    {
        // Set first so that a row previously shown as unknown gets the known color back; a null
        // npc yields a blank entry in the known color.
        mBaseSprite.color = Define.UI.VillagerList.KNOWN_SPRITE_COLOR;

        if (npc == null)
        {
            SystemUtility.Deactivate(mCharacterIcon);
            SystemUtility.Deactivate(mAffectionRateController);
            mNameText.text = string.Empty;
            mPlaceNameText.text = string.Empty;
        }
        else
        {
            // キャラクターアイコン
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, npc.Master.SpriteId, sprite =>
            {
                // The icon is assigned and shown only when the load completes.
                mCharacterIcon.sprite = sprite;

                SystemUtility.Activate(mCharacterIcon);
            });

            // 村人の好感度
            mAffectionRateController.SetSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Heart.GetSpriteId(npc.LikabilityDegreeRate));
            // The same likability rate picks the heart sprite through
            // Define.Sprite.Heart.GetSpriteId and sets the displayed rate.
            mAffectionRateController.SetRate(npc.LikabilityDegreeRate);
            SystemUtility.Activate(mAffectionRateController);
            // 名前テキスト
            mNameText.text = npc.Name;
            // 現在地テキスト
            var map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(npc.CurrentMapId);
            // The place name is written and its object shown only when the current map id resolves
            // to a map on the user's farm.
            if (map != null)
            {
                mPlaceNameText.text = map.Name;
                SystemUtility.Activate(mPlaceNameObject);
            }
        }

        SystemUtility.Deactivate(mHeaderObject);
        SystemUtility.Activate(mSubItemObject);
    }

    /// <summary>
    /// ヘッダーをセットします
    /// </summary>
    /// <param name="name"></param>
    /// <param name="num"></param>
    /// <param name="max_num"></param>
    public void SetHeader(string name, int num, int max_num)
    {
        mHeaderNameText.text = name;
        // For num 3 and max_num 10, the count reads "3/10".
        mHeaderNumText.text = string.Format("{0}/{1}", num.ToString(), max_num.ToString());

        SystemUtility.Activate(mHeaderObject);
        SystemUtility.Deactivate(mSubItemObject);
    }

    /// <summary>
    /// Uses the unknown color and a placeholder name from the text master, and hides the icon, the
    /// affection display and the place.
    /// </summary>
    public void SetUnknownVillager()
    {
        mBaseSprite.color = Define.UI.VillagerList.UNKNOWN_SPRITE_COLOR;
        mNameText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032);
        SystemUtility.Deactivate(mCharacterIcon);
        SystemUtility.Deactivate(mAffectionRateController);
        SystemUtility.Deactivate(mPlaceNameObject);

        SystemUtility.Deactivate(mHeaderObject);
        SystemUtility.Activate(mSubItemObject);
    }
}

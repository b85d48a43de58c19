/*
 * Shows one helper row built from an NPC and its korobokkur record: the name, a heart icon and
 * rate taken from the NPC's likability, and an assisting state shown by base tint, help icon and
 * day count. Initialize only forwards to the likability rate controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperListItemController : MonoBehaviour
{
    [SerializeField]
    private Image mBaseSprite = null;
    [SerializeField]
    private Image mHelpIcon = null;
    [SerializeField]
    private Text mNameText = null;
    [SerializeField]
    private RateIconController mLikabilityRateController = null;
    [SerializeField]
    private Text mAssistDayCountText = null;

    public void Initialize()
    {
        this.mLikabilityRateController.Initialize();
    }

    public void SetHelper(NpcModel npc, KorobokkurModel korobokkur)
    {
        // Missing data, or an NPC whose status has the Disappear bit, hides the whole row and
        // leaves its fields untouched.
        if (npc == null || korobokkur == null || BitUtility.Has(npc.Status, Define.Character.Npc.AI.StatusEnum.Disappear))
        {
            SystemUtility.Deactivate(this);
        }
        else
        {
            SystemUtility.Activate(this);
            this.mNameText.text = npc.Name;
            this.mLikabilityRateController.SetSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Heart.GetSpriteId(npc.LikabilityDegreeRate));
            this.mLikabilityRateController.SetRate(npc.LikabilityDegreeRate);

            if (korobokkur.IsAssisting)
            {
                this.mBaseSprite.color = Define.UI.HelperList.ASSISTING_SPRITE_COLOR;
                SystemUtility.Activate(this.mHelpIcon);
                // The day count goes through a format string from TextMaster. Rows that are not
                // assisting clear this text and hide the help icon instead.
                this.mAssistDayCountText.text = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0106), korobokkur.AssistDayCount);
            }
            else
            {
                this.mBaseSprite.color = Define.UI.HelperList.NO_ASSIST_SPRITE_COLOR;
                SystemUtility.Deactivate(this.mHelpIcon);
                this.mAssistDayCountText.text = string.Empty;
            }
        }
    }
}

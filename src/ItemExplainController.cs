/*
 * Fills an item detail panel from an ItemModel: title, description with an optional size line,
 * count and quality rate. For null it clears and hides everything. SetItem null-checks each
 * widget, so a panel can leave any of them unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemExplainController : MonoBehaviour
{
    [SerializeField]
    private Text mTitleText = null;
    [SerializeField]
    private Text mInfoText = null;
    [SerializeField]
    private RateIconController mItemQuality = null;
    [SerializeField]
    private Text mItemNumText = null;
    
    public void Initialize()
    {
        this.mItemQuality.Initialize();
    }

    public void SetItem(ItemModel item)
    {
        if (item == null)
        {
            if (this.mTitleText != null)
            {
                this.mTitleText.text = string.Empty;
            }

            if (this.mInfoText != null)
            {
                this.mInfoText.text = string.Empty;
            }

            if (this.mItemNumText != null)
            {
                // The count text's parent is toggled, so its surrounding object hides along with
                // it.
                SystemUtility.Deactivate(this.mItemNumText.transform.parent.gameObject);
            }

            if (this.mItemQuality != null)
            {
                SystemUtility.Deactivate(this.mItemQuality);
            }

            // After clearing, the panel itself is deactivated. The branch below activates it
            // again.
            SystemUtility.Deactivate(this);
        }
        else
        {
            if (this.mTitleText != null)
            {
                this.mTitleText.text = item.Name;
            }

            if (this.mInfoText != null)
            {
                this.mInfoText.text = item.Description;

                // The size line is appended only for a positive size. It goes after a newline, as
                // a TextMaster label followed by TextUtility's size string for this item.
                if (item.Size > 0)
                {
                    this.mInfoText.text += "\n" + MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0056) + TextUtility.GetSizeString(item.Id, item.Size);
                }
            }

            if (this.mItemNumText != null)
            {
                SystemUtility.Activate(this.mItemNumText.transform.parent.gameObject);
                this.mItemNumText.text = item.Count.ToString();
            }

            if (this.mItemQuality != null)
            {
                // The quality rate is shown only when the item's master reports HasQuality, and is
                // hidden otherwise.
                if (item.Master.HasQuality)
                {
                    this.mItemQuality.SetRate(item.Quality);
                    SystemUtility.Activate(this.mItemQuality);
                }
                else
                {
                    SystemUtility.Deactivate(this.mItemQuality);
                }
            }

            SystemUtility.Activate(this);
        }
    }
}

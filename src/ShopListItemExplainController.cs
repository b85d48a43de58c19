/*
 * Fills an item explanation panel with a description and, when both counts are given, possession
 * counts for inventory and chest. Initialize sets the two count titles from the text master, and
 * SetExplain writes the counts and shows or hides the possession block.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopListItemExplainController : MonoBehaviour
{
    [SerializeField]
    private Text mTitleText;
    [SerializeField]
    private Text mInfoText;
    [SerializeField]
    private GameObject mPossessionObject;
    [SerializeField]
    private Text mInventoryTitleText;
    [SerializeField]
    private Text mInventoryNumText;
    [SerializeField]
    private Text mChestTitleText;
    [SerializeField]
    private Text mChestNumText;

    public void Initialize()
    {
        SetPossessionTitleText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0017), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0018));
    }

    public void SetExplain(string description, int inventory_count, int chest_count)
    {
        if (mInfoText != null)
        {
            mInfoText.text = description;
        }

        // Any negative count hides the possession block: (desc, 3, 0) shows counts 3 and 0, while
        // (desc, -1, 5) hides them. The count texts' parent objects are activated along with the
        // numbers.
        if (inventory_count > -1 && chest_count > -1)
        {
            if (mTitleText != null)
            {
                mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0016);
            }

            if (mInventoryNumText != null)
            {
                SystemUtility.Activate(mInventoryNumText.transform.parent.gameObject);
                mInventoryNumText.text = inventory_count.ToString();
            }

            if (mChestNumText != null)
            {
                SystemUtility.Activate(mChestNumText.transform.parent.gameObject);
                mChestNumText.text = chest_count.ToString();
            }

            if (mPossessionObject != null)
            {
                SystemUtility.Activate(mPossessionObject);
            }
        }
        else
        {
            if (mPossessionObject != null)
            {
                SystemUtility.Deactivate(mPossessionObject);
            }
        }

        // Runs in both branches, so the panel is activated even when the counts are hidden.
        SystemUtility.Activate(this);
    }

    /// <summary>
    /// A null title leaves its label unchanged.
    /// </summary>
    public void SetPossessionTitleText(string inventory_title, string chest_title)
    {
        if (mInventoryTitleText != null && inventory_title != null)
        {
            mInventoryTitleText.text = inventory_title;
        }

        if (mChestTitleText != null && chest_title != null)
        {
            mChestTitleText.text = chest_title;
        }
    }
}

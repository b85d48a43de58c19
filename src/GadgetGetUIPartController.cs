/*
 * Shows a gained-items popup: Initialize sets the open animation and the name text. It then turns
 * on exactly one of mItemNodes, picked by item count, and fills its Image children with item
 * sprites loaded asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;

public class GadgetGetUIPartController : UIPartController
{
    [SerializeField]
    private Animator mAnimator;

    [SerializeField]
    private Text mTextName;

    [SerializeField]
    private Transform[] mItemNodes;

    private static readonly int OPEN_ANIMATION_HASH = Animator.StringToHash("UI_GadgetGet_01_01");

    public void Initialize(int[] item_ids, string name)
    {
        SetOpenAnimationHash(OPEN_ANIMATION_HASH);
        if (mTextName != null)
        {
            mTextName.text = name;
        }
        ActivateItemNode(item_ids);
    }

    private void DeactivateItemNodes()
    {
        for (int i = 0; i < mItemNodes.Length; i++)
        {
            SystemUtility.Deactivate(mItemNodes[i].gameObject);
        }
    }

    private void ActivateItemNode(int[] item_ids)
    {
        DeactivateItemNodes();
        if (item_ids == null)
        {
            return;
        }
        // Node i is the layout for i + 1 items, capped at the last node. Example: 3 nodes and 2
        // ids activate mItemNodes[1], and 5 ids activate mItemNodes[2].
        int num = Mathf.Min(mItemNodes.Length, item_ids.Length);
        SystemUtility.Activate(mItemNodes[num - 1].gameObject);
        UpdateItemSprite(mItemNodes[num - 1], item_ids);
    }

    private void UpdateItemSprite(Transform node, int[] item_ids)
    {
        Image[] componentsInChildren = node.GetComponentsInChildren<Image>();
        if (componentsInChildren == null || componentsInChildren.Length == 0)
        {
            return;
        }
        // Images are filled in hierarchy order. Extra ids beyond the image count are ignored, and
        // an id with no master entry clears that slot's sprite.
        int num = Mathf.Min(componentsInChildren.Length, item_ids.Length);
        for (int i = 0; i < num; i++)
        {
            ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_ids[i]);
            if (item != null)
            {
                Image image = componentsInChildren[i];
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item.AtlasId, item_ids[i], delegate(Sprite sprite)
                {
                    image.sprite = sprite;
                });
            }
            else
            {
                componentsInChildren[i].sprite = null;
            }
        }
    }
}

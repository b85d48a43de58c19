/*
 * Builds a row of indicator dots by cloning a template and lights one dot at a time.
 * Initialize(count) creates count clones under this transform, keeps each clone's "Sprite_On"
 * child, turns all of them off except the first, and always hides the template. SetIndex then
 * turns the old child off and the new one on.
 */
using UnityEngine;

public class IndicatorController : MonoBehaviour
{
    [SerializeField]
    private GameObject mIndicatorBaseItem = null;

    private GameObject[] mIndicatorItems = null;

    private int mIndex = 0;

    public void Initialize(int count)
    {
        // A count of 0 or 1 builds nothing and leaves mIndicatorItems null, so SetIndex later does
        // nothing.
        if (count > 1)
        {
            Transform parent = this.transform;

            this.mIndicatorItems = new GameObject[count];
            for (int index = 0; index < this.mIndicatorItems.Length; ++index)
            {
                GameObject go = GameObject.Instantiate(this.mIndicatorBaseItem);
                go.transform.SetParent(parent, false);
                // Only the "Sprite_On" child is stored and toggled, while the rest of each clone
                // stays active.
                this.mIndicatorItems[index] = go.transform.Find("Sprite_On").gameObject;
                SystemUtility.Deactivate(this.mIndicatorItems[index]);
            }
            SystemUtility.Activate(this.mIndicatorItems[0]);
        }

        SystemUtility.Deactivate(this.mIndicatorBaseItem);
    }

    public void SetIndex(int index)
    {
        if (this.mIndicatorItems == null || index < 0 || index >= this.mIndicatorItems.Length)
        {
            return;
        }

        // mIndex starts at 0, which matches the child turned on in Initialize.
        SystemUtility.Deactivate(this.mIndicatorItems[this.mIndex]);
        this.mIndex = index;
        SystemUtility.Activate(this.mIndicatorItems[this.mIndex]);
    }
}

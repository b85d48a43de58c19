/*
 * Shows up to BONUS_TARGET_MAX bonus icons. Initialize loads the sprite into each icon and hides
 * it. SetActiveImage shows the first active_num icons and leaves the rest as they are, and
 * ResetImage hides all of them.
 */
using UnityEngine;

public class BonusCountUIPartContorller : UIPartController {
    [SerializeField]
    GameObject[] mBonusIcon;

    public void Initialize()
    {
        int i = 0;
        int j = 0;

        // Each callback shares j, so every loaded sprite goes to the next icon in arrival order.
        // mBonusIcon needs at least BONUS_TARGET_MAX entries.
        for ( i = Define.Shooting.BONUS_TARGET_MAX; i > 0; i--) 
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Shooting.BONUS_TARGET_ATLASID,
                Define.Shooting.BONUS_TARGET_SPRITEID,
                (Sprite sprite) =>
                {
                    mBonusIcon[j].GetComponent<UnityEngine.UI.Image>().sprite = sprite;
                    SystemUtility.Deactivate(mBonusIcon[j]);
                    j++;
                }
                );
        }
    }

    public void SetActiveImage(int active_num)
    {
        for(int i = 0; i < active_num; i++)
        {
            SystemUtility.Activate(mBonusIcon[i]);
        }
    }

    public void ResetImage()
    {
        for (int i = 0; i < Define.Shooting.BONUS_TARGET_MAX; i++)
        {
            SystemUtility.Deactivate(mBonusIcon[i]);
        }
    }
}

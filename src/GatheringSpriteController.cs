/*
 * Shows the sprite for a gathering id on the attached SpriteRenderer. The renderer is cached on
 * first use, and an id without a master entry hides the object. Otherwise the master's atlas and
 * sprite are loaded asynchronously, and the object is activated on arrival unless
 * should_activate_automatically is false.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GatheringSpriteController : MonoBehaviour
{
    private SpriteRenderer mRenderer;

    public void UpdateSprite(int gathering_id, bool should_activate_automatically = true)
    {
        if (mRenderer == null)
        {
            mRenderer = GetComponent<SpriteRenderer>();
        }

        GatheringMasterModel gathering = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetGathering(gathering_id);
        if(gathering == null)
        {
            SystemUtility.Deactivate(this);
            return;
        }

        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
            gathering.AtlasId,
            gathering.SpriteId,
            (Sprite sprite) =>
            {
                if (should_activate_automatically)
                {
                    SystemUtility.Activate(this);
                }

                if (mRenderer != null)
                {
                    mRenderer.sprite = sprite;
                }
            }
        );
    }
}

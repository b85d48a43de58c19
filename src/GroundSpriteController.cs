/*
 * Shows a ground tile's sprite, chosen from its type and optional fertilizer id and loaded from
 * the ground atlas, and hides the object when no sprite matches.
 */
using UnityEngine;

/// <summary>
/// 畑のスプライトを管理するクラス。
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class GroundSpriteController : MonoBehaviour
{
    /// <summary>
    /// スプライトの描画に使用するレンダラー
    /// </summary>
    private SpriteRenderer mRenderer;

    /// <summary>
    /// スプライトの状態を更新する
    /// </summary>
    public void UpdateSprite(Define.Ground.TypeEnum type, int fertilizer_id = -1)
    {
        // The renderer is looked up lazily, so UpdateSprite works no matter when it is first
        // called.
        if (mRenderer == null)
        {
            mRenderer = GetComponent<SpriteRenderer>();
        }

        int id = Define.Sprite.Ground.GetSpriteId(type, fertilizer_id);
        // -1 means no sprite exists for this type and fertilizer, so the object is deactivated
        // instead of loading one.
        if (id == -1)
        {
            SystemUtility.Deactivate(this);
        }
        else
        {
            // Loading is asynchronous; the object is reactivated and the sprite assigned only
            // inside the callback.
            AtlasFactory.Instance.LoadSprite(Define.Sprite.GROUND_ATLAS_ID, id, (sprite) =>
            {
                SystemUtility.Activate(this);
                if (mRenderer != null)
                {
                    mRenderer.sprite = sprite;
                }
            });
        }
    }

    private void Start()
    {
        // Scales the tile once, at start, by the grid size.
        transform.localScale *= Define.Ground.GRID_SIZE;
    }
}

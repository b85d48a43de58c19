/*
 * Sets the crop image on the attached SpriteRenderer. UpdateSprite caches the renderer on first
 * use, switches to the shared withered sprite when the crop is withered, and loads sprite
 * sprite_id + index from the given atlas asynchronously through AtlasFactory.
 */
using UnityEngine;

/// <summary>
/// 作物画像を扱うクラスです。
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class CropSpriteController : MonoBehaviour
{
    // フィールド
    //// キャッシュ
    private SpriteRenderer mRenderer;

    /// <summary>
    /// 作物の画像を更新します。
    /// </summary>
    public void UpdateSprite(int atlas_id, int sprite_id, int index, bool is_withered)
    {
        if (mRenderer == null)
        {
            mRenderer = GetComponent<SpriteRenderer>();
        }

        if (is_withered)
        {
            atlas_id = Define.Sprite.Crop.ID_WITHER_ATLAS;
            sprite_id = Define.Sprite.Crop.ID_WITHER_SPRITE;
            index = 0;
        }

        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
            atlas_id,
            sprite_id + index,
            (Sprite sprite) =>
            {
                // The sprite arrives in a callback, so the renderer is checked again when it is
                // applied.
                if (mRenderer != null)
                {
                    mRenderer.sprite = sprite;
                }
            }
        );
    }
}

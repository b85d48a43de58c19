/*
 * Sets a mini-map character icon by loading the sprite with the given id from the character atlas.
 * The image gets the sprite and is shown only inside the load callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミニマップのキャラクターアイコンコントローラー
/// </summary>
public class MiniMapCharacterIconUIPartController : UIPartController
{
    /// <summary>
    /// アイコンの画像
    /// </summary>
    [SerializeField, Tooltip("アイコンの画像")]
    private Image mIconImage;

    /// <summary>
    /// アイコンを設定します。
    /// </summary>
    /// <param name="sprite_id">画像ID</param>
    public void SetIcon(int sprite_id)
    {
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, sprite_id, (Sprite sprite) =>
        {
            mIconImage.sprite = sprite;
            SystemUtility.Activate(mIconImage);
        });
    }
}

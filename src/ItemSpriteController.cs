/*
 * Shows an item's sprite, loaded asynchronously from the atlas named in the item master, on a
 * renderer that is turned every frame to match the main camera's rotation.
 */
using UnityEngine;

/// <summary>
/// アイテムのスプライトを管理するクラス。
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class ItemSpriteController : MonoBehaviour
{
    /// <summary>
    /// スプライトを表示するレンダラー
    /// </summary>
    [SerializeField]
    private SpriteRenderer mRenderer;

    /// <summary>
    /// スプライトを更新する
    /// </summary>
    /// <param name="item_id">アイテムのID</param>
    public void UpdateSprite(int item_id)
    {
        // An unknown item id leaves the current sprite unchanged.
        ItemMasterModel item = MasterManager.Instance.ItemMaster.GetItem(item_id);
        if (item == null)
        {
            return;
        }

        AtlasFactory.Instance.LoadSprite(item.AtlasId, item_id, LoadedSpriteCallback);
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Copying the camera's rotation every frame keeps the sprite facing the view.
        transform.rotation = Camera.main.transform.rotation;
    }

    /// <summary>
    /// アイテムのスプライトを読み込んだ際に呼ばれるコールバック
    /// </summary>
    /// <param name="sprite">読み込んだスプライト</param>
    private void LoadedSpriteCallback(Sprite sprite)
    {
        // The renderer is a serialized reference that may be unassigned; in that case the loaded
        // sprite is dropped.
        if (mRenderer != null)
        {
            mRenderer.sprite = sprite;
        }
    }
}

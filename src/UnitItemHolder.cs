using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the items a unit holds. Item models are handed over by UnitFactory once loaded
/// and stay hidden under their node until activated; item sprites are made on first use.
/// </summary>
public class UnitItemHolder
{
	private Dictionary<int, GameObject> mItems = new Dictionary<int, GameObject>();		// アイテムのモデル
	private Dictionary<int, GameObject> mSprites = new Dictionary<int, GameObject>();	// アイテムのスプライト

	/// <summary>
	/// False when the object is missing or the item is already held; the caller then disposes of
	/// the object.
	/// </summary>
	public bool TryAddItem(int item_id, GameObject item_object)
	{
		if (item_object == null || HasItem(item_id))
		{
			return false;
		}

		mItems[item_id] = item_object;
		return true;
	}

	public bool HasItem(int item_id)
	{
		return GetObject(mItems, item_id) != null;
	}

	/// <summary>
	/// Shows the item's sprite or model. With a node the item is moved under it; without one it
	/// stays where it is, and a new sprite is put where the item's model is held. The renderers
	/// follow is_enabled_renderers, so an item shown during a fade matches the unit.
	/// </summary>
	public void ActivateItem(int item_id, bool is_sprite, bool is_enabled_renderers, Transform node)
	{
		GameObject item = is_sprite ? GetOrCreateSprite(item_id, node) : GetObject(mItems, item_id);
		if (item == null)
		{
			return;
		}

		if (node != null && item.transform.parent != node)
		{
			item.transform.SetParent(node, false);
		}

		SystemUtility.Activate(item);
		SetRenderersEnabled(item, is_enabled_renderers);
	}

	public void DeactivateItem(int item_id, bool is_sprite)
	{
		GameObject item = GetObject(is_sprite ? mSprites : mItems, item_id);
		if (item != null)
		{
			SystemUtility.Deactivate(item);
		}
	}

	public void DeactivateItems()
	{
		foreach (GameObject item in mItems.Values)
		{
			if (item != null)
			{
				SystemUtility.Deactivate(item);
			}
		}

		foreach (GameObject sprite in mSprites.Values)
		{
			if (sprite != null)
			{
				SystemUtility.Deactivate(sprite);
			}
		}
	}

	/// <summary>
	/// Returns null for an object that has been destroyed, and forgets it.
	/// </summary>
	private GameObject GetObject(Dictionary<int, GameObject> table, int item_id)
	{
		GameObject obj = SystemUtility.GetValue(table, item_id);
		if (obj == null && table.ContainsKey(item_id))
		{
			table.Remove(item_id);
		}

		return obj;
	}

	private GameObject GetOrCreateSprite(int item_id, Transform node)
	{
		GameObject sprite = GetObject(mSprites, item_id);
		if (sprite != null)
		{
			return sprite;
		}

		// Items missing from the master have no sprite to show.
		if (SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id) == null)
		{
			return null;
		}

		Transform parent = node;
		if (parent == null)
		{
			GameObject model = GetObject(mItems, item_id);
			parent = (model != null) ? model.transform.parent : null;
		}

		sprite = new ItemFactory().CreateShowItem(item_id, parent, true);
		if (sprite == null)
		{
			return null;
		}

		SystemUtility.SetLayersRecursively(sprite, Define.Layer.INDEX_CHARACTER);
		sprite.transform.localPosition = Vector3.zero;
		mSprites.Add(item_id, sprite);
		return sprite;
	}

	private void SetRenderersEnabled(GameObject item, bool is_enabled)
	{
		Renderer[] renderers = item.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = is_enabled;
		}
	}
}

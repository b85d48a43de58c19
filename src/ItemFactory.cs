/*
 * Builds item-related objects: a fishing float with its controller, a display object for an item,
 * and a gadget with the item's model attached. Resource paths come from the Define helpers and,
 * where needed, the item master's ResourceId. Every object is instantiated through
 * SystemUtility.CreateGameObject under the given parent. The class holds no state and is not a
 * singleton.
 */
using UnityEngine;

/// <summary>
/// アイテムを作るクラス
/// </summary>
public class ItemFactory
{
	/// <summary>
	/// 釣りのウキを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="item_id">表示するアイテムのID</param>
	/// <returns>生成したGameObject</returns>
	public FishingFloatController CreateFishingFloat(Transform parent, int item_id)
	{
		// The float prefab for item_id must exist, because obj is dereferenced below without a
		// null check.
		GameObject obj = SystemUtility.CreateGameObject(Define.Fishing.GetFishingFloatResourcePath(item_id), parent);

		// コンポーネントがアタッチされていなかったらアタッチする
		FishingFloatController controller = obj.GetComponent<FishingFloatController>();
		// The prefab may lack the controller. Adding it here means a successfully created float
		// always returns a controller.
		if (controller == null)
		{
			controller = obj.AddComponent<FishingFloatController>();
		}
		return controller;
	}

	/// <summary>
	/// アイテムを表示するオブジェクトを作る
	/// </summary>
	/// <param name="item_id">表示するアイテムのID</param>
	/// <param name="parent">親</param>
	/// <param name="is_sprite">スプライトが表示対象はtrue</param>
	/// <returns>生成したゲームオブジェクト</returns>
	public GameObject CreateShowItem(int item_id, Transform parent, bool is_sprite = false)
	{
		// リソースパスを作る
		string resource_path = Define.Item.Resource.GetResourcePath(is_sprite ? -1 : SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id).ResourceId);
		// With is_sprite set, resource id -1 is used and the item master is not consulted. An
		// empty path returns null before anything is created.
		if (string.IsNullOrEmpty(resource_path)) return null;

		GameObject obj = SystemUtility.CreateGameObject(resource_path, parent);

		// Spriteがアタッチされていたら拡張Spriteを割り当てる
		ItemSpriteController item_sprite = obj.GetComponent<ItemSpriteController>();
		// The item's sprite is set only on objects that carry an ItemSpriteController, so one
		// sprite prefab can show different item ids.
		if (item_sprite != null) item_sprite.UpdateSprite(item_id);

		return obj;
	}

	/// <summary>
	/// ガジェットを作る
	/// </summary>
	/// <param name="item_id">アイテムID</param>
	/// <param name="parent">親</param>
	/// <returns>生成したGameObject</returns>
	public IGadgetController CreateGadget(int item_id, Transform parent)
	{
		// The gadget prefab is created first. If it cannot be created, nothing else is built.
		GameObject obj = SystemUtility.CreateGameObject(Define.Item.GetGadgetPath(item_id), parent);
		if (obj == null) return null;

		string resource_path = Define.Item.Resource.GetResourcePath(SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id).ResourceId);
		if (string.IsNullOrEmpty(resource_path)) return null;

		// ID_SL_CHIMNEY and ID_STONE_HAT get no item model child. Every other gadget gets the item
		// model created under the gadget object.
		if (item_id != Define.Item.ID_SL_CHIMNEY && item_id != Define.Item.ID_STONE_HAT) SystemUtility.CreateGameObject(resource_path, obj.transform);   // ガジェットに付属させる

		// Returns null if the gadget prefab has no IGadgetController component.
		return obj.GetComponent<IGadgetController>();
	}
}

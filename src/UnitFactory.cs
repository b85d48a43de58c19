/*
 * Creates characters, animals and bugs as UnitControllers and attaches shadows, held items and eye
 * or face animation to them. Bodies come from caches filled by the preload callbacks that
 * AddLoadRequest queues on a shared load helper. When no cached object exists, the body is created
 * directly from its resource path. Shadows and most items load asynchronously through a
 * GameObjectLoadHelper that Start attaches, so creation calls that reach those loads must come
 * after Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitFactory : SingletonMonoBehaviour<UnitFactory>, IDontDestroy
{
    /// <summary>
    /// Assigned in Start. CreateShadow and the asynchronous branch of AddItem dereference it, so
    /// they need Start to have run first.
    /// </summary>
    private GameObjectLoadHelper mLoadHelper;

    private bool mIsLoadedInAdvance = false;

    /// <summary>
    /// Character entries are keyed by resource id (character id × 10 + sub id), while animal and
    /// bug entries use the plain id. Entries are added only by the preload callbacks.
    /// </summary>
    private Dictionary<int, UnityEngine.Object> mCharacterCaches = new Dictionary<int, UnityEngine.Object>();
    private Dictionary<int, UnityEngine.Object> mAnimalCaches = new Dictionary<int, UnityEngine.Object>();
    private Dictionary<int, UnityEngine.Object> mBugCaches = new Dictionary<int, UnityEngine.Object>();

    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        if (this.mIsLoadedInAdvance)
        {
            return;
        }

        // Tracks whether the current category queued any load, so an unload request is added only
        // after a category that actually requested something. It is reset after each category.
        bool is_requested = false;

        // 影
        load_helper.AddRequest(Define.Character.SHADOW_RESOURCE_PATH, Define.System.Extension.PREFAB, Define.System.Language.JAPAN);

        // キャラクター
        int[] character_ids = SingletonMonoBehaviour<MasterManager>.Instance.CharacterMaster.CharacterIds;
        foreach (int character_id in character_ids)
        {
            // Master characters are preloaded at sub id 0 only, so character 12 becomes resource
            // 120. Other sub ids are not cached and are created from their path on demand.
            int id = this.ConvertCharacterIdToResourceId(character_id, 0);
            if (this.mCharacterCaches.ContainsKey(id))
            {
                continue;
            }

            // The callback stores the loaded object under the id copied into this iteration's
            // local, so each request caches under its own key.
            load_helper.AddRequest(Define.Character.GetCharacterResourcePath(id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                (obj) => { this.mCharacterCaches.Add(id, obj); });
            is_requested = true;
        }

        foreach (int preload_id in Define.Character.PRELOAD_IDS)
        {
            // Preload ids are used as resource ids directly, without the ×10 conversion, and are
            // skipped only if a completed load has already cached that id.
            int id = preload_id;
            if (this.mCharacterCaches.ContainsKey(id))
            {
                continue;
            }

            load_helper.AddRequest(Define.Character.GetCharacterResourcePath(id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                (obj) => { this.mCharacterCaches.Add(id, obj); });
            is_requested = true;
        }

        if (is_requested)
        {
            // Queues one unload request, after the character requests, for the resource path of
            // the first master character at sub id 0.
            load_helper.AddUnloadRequest(Define.Character.GetCharacterResourcePath(this.ConvertCharacterIdToResourceId(character_ids[0], 0)), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
            is_requested = false;
        }

        // 動物
        int[] animal_ids = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.AnimalIds;
        foreach (int animal_id in animal_ids)
        {
            int id = animal_id;
            if (this.mAnimalCaches.ContainsKey(id))
            {
                continue;
            }

            load_helper.AddRequest(Define.Animal.GetResourcePath(id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                (obj) => { this.mAnimalCaches.Add(id, obj); });
            is_requested = true;
        }

        if (is_requested)
        {
            load_helper.AddUnloadRequest(Define.Animal.GetResourcePath(animal_ids[0]), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
            is_requested = false;
        }

        // 虫
        int[] bug_ids = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.BugIds;
        foreach (int bug_id in bug_ids)
        {
            int id = bug_id;
            if (this.mBugCaches.ContainsKey(id))
            {
                continue;
            }

            load_helper.AddRequest(Define.Bug.GetResourcePath(id), Define.System.Extension.PREFAB, Define.System.Language.JAPAN,
                (obj) => { this.mBugCaches.Add(id, obj); });
            is_requested = true;
        }

        if (is_requested)
        {
            load_helper.AddUnloadRequest(Define.Bug.GetResourcePath(bug_ids[0]), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
            is_requested = false;
        }

        // アイテム
        string fork_path = Define.Item.Resource.GetResourcePath(SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_FORK).ResourceId);
        // The fork prefab is requested without a callback, so it does not enter any cache here.
        // Its path comes from the item master's resource id for the fork.
        load_helper.AddRequest(fork_path, Define.System.Extension.PREFAB, Define.System.Language.JAPAN);

        this.mIsLoadedInAdvance = true;
    }

    /// <summary>
    /// Builds the body, puts it on the character layer and wraps it in a UnitController. It then
    /// adds a shadow, default held items and a blink controller, plus extra parts for two specific
    /// character ids.
    /// </summary>
    public UnitController CreateCharacter(int character_id, int sub_id, Transform parent)
    {
        var body = this.CreateCharacterBody(character_id, sub_id, parent);
        body.transform.localPosition = Vector3.zero;
        SystemUtility.SetLayersRecursively(body, Define.Layer.INDEX_CHARACTER);

        var controller = body.AddComponent<UnitController>();
        var character = SingletonMonoBehaviour<MasterManager>.Instance.CharacterMaster.GetCharacter(character_id);

        // 影
        if (controller.HasNode(UnitNodeHolder.TypeEnum.Shadow_loc))
        {
            // Without a master entry, the shadow falls back to the data of character 118. The
            // variable character keeps that entry for the work-item check below.
            if (character == null)
            {
                character = SingletonMonoBehaviour<MasterManager>.Instance.CharacterMaster.GetCharacter(118);
            }

            var shadow_pos = new Vector3(character.ShadowPositionX, character.ShadowPositionY, character.ShadowPositionZ);
            var shadow_scale = new Vector3(character.ShadowScaleX, 1f, character.ShadowScaleZ);
            this.CreateShadow(controller.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc), shadow_pos, shadow_scale);
        }

        // 手持ちアイテム
        if (controller.HasNode(UnitNodeHolder.TypeEnum.R_Item_loc))
        {
            // Weed and fork load asynchronously and start inactive. The work item passes true, so
            // it is created synchronously before this method returns.
            this.AddItem(Define.Item.ID_WEED, UnitNodeHolder.TypeEnum.R_Item_loc, controller);
            this.AddItem(Define.Item.ID_FORK, UnitNodeHolder.TypeEnum.R_Item_loc, controller);
            if (character != null && character.HasWorkItem)
            {
                this.AddItem(character.WorkItemId, UnitNodeHolder.TypeEnum.R_Item_loc, controller, null, true);
            }
        }

        // Every character gets a blink controller; only id 101 also gets a face controller.
        controller.SetBlinkController(this.AddBlinkController(body));

        if (character_id == 101)
        {
            controller.SetFaceController(this.AddFaceController(body));
        }

        if (character_id == 105)
        {
            // The ring goes on its own node. The callback runs once the ring has been added, or
            // immediately if the node is missing or the ring is already held.
            this.AddItem(Define.Item.ID_CALL_SPIRIT_RING, UnitNodeHolder.TypeEnum.Ring_loc, controller, () =>
            {
                controller.ActivateItem(Define.Item.ID_CALL_SPIRIT_RING, false, UnitNodeHolder.TypeEnum.Ring_loc);
            });
        }

        return controller;
    }

    public UnitController CreateAnimal(int animal_id, Transform parent)
    {
        // Animals and bugs get a shadow only when their master entry exists; unlike characters,
        // they have no fallback entry.
        var body = this.CreateAnimalBody(animal_id, parent);
        body.transform.localPosition = Vector3.zero;
        SystemUtility.SetLayersRecursively(body, Define.Layer.INDEX_CHARACTER);

        var controller = body.AddComponent<UnitController>();

        // 影
        if (controller.HasNode(UnitNodeHolder.TypeEnum.Shadow_loc))
        {
            var animal = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal(animal_id);
            if (animal != null)
            {
                var shadow_pos = new Vector3(animal.ShadowPositionX, animal.ShadowPositionY, animal.ShadowPositionZ);
                var shadow_scale = new Vector3(animal.ShadowScaleX, 1f, animal.ShadowScaleZ);
                this.CreateShadow(controller.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc), shadow_pos, shadow_scale);
            }
        }

        return controller;
    }

    public UnitController CreateBug(int bug_id, Transform parent)
    {
        var body = this.CreateBugBody(bug_id, parent);
        body.transform.localPosition = Vector3.zero;
        SystemUtility.SetLayersRecursively(body, Define.Layer.INDEX_CHARACTER);

        var controller = body.AddComponent<UnitController>();

        // 影
        if (controller.HasNode(UnitNodeHolder.TypeEnum.Shadow_loc))
        {
            var bug = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.GetBugData(bug_id);
            if (bug != null)
            {
                var shadow_pos = new Vector3(bug.ShadowPositionX, bug.ShadowPositionY, bug.ShadowPositionZ);
                var shadow_scale = new Vector3(bug.ShadowScaleX, 1f, bug.ShadowScaleZ);
                this.CreateShadow(controller.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc), shadow_pos, shadow_scale);
            }
        }

        return controller;
    }

    /// <summary>
    /// Attaches an item model under the given node. It skips the item when the node is missing, the
    /// item is already held, or its resource path is empty. Each path ends by calling
    /// added_callback, either directly or through LoadedItemCallback, so callers can chain on it.
    /// </summary>
    public void AddItem(int item_id, UnitNodeHolder.TypeEnum node_type, IUnitController controller, Action added_callback = null, bool is_sync = false)
    {
        if (!controller.HasNode(node_type) || controller.HasItem(item_id))
        {
            if (added_callback != null)
            {
                added_callback();
            }
            return;
        }

        string path = Define.Item.Resource.GetResourcePath(SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id).ResourceId);
        if (string.IsNullOrEmpty(path))
        {
            if (added_callback != null)
            {
                added_callback();
            }
            return;
        }

        var node = controller.GetNode(node_type);

        // When is_sync is set, the object is created on the spot and registered before returning.
        // Otherwise, registration happens whenever the load helper delivers the object.
        if (is_sync)
        {
            var item = SystemUtility.CreateGameObject(path, node);
            this.LoadedItemCallback(item_id, item, controller, added_callback);
            return;
        }

        this.mLoadHelper.Load(path, node, (obj) =>
        {
            this.LoadedItemCallback(item_id, obj, controller, added_callback);
        });
    }

    private void LoadedItemCallback(int item_id, GameObject obj, IUnitController controller, Action added_callback)
    {
        // The loaded item is reset to its node's origin and deactivated, so held items stay hidden
        // until they are activated through the controller.
        SystemUtility.SetLayersRecursively(obj, Define.Layer.INDEX_CHARACTER);
        obj.transform.localPosition = Vector3.zero;
        SystemUtility.Deactivate(obj);

        // When the controller refuses the item, the new object is destroyed so no stray model
        // stays under the node. The callback still runs.
        if (!controller.TryAddItem(item_id, obj))
        {
            UnityEngine.Object.Destroy(obj);
        }

        if (added_callback != null)
        {
            added_callback();
        }
    }

    private void CreateShadow(Transform parent, Vector3 pos, Vector3 scale)
    {
        // The shadow's position and scale are applied in the load callback, so they take effect
        // only once the asynchronous load finishes.
        this.mLoadHelper.Load(Define.Character.SHADOW_RESOURCE_PATH, parent, (obj) =>
        {
            obj.transform.localPosition = pos;
            obj.transform.localScale = scale;
        });
    }

    /// <summary>
    /// Instantiates a copy of the cached prefab when the resource id was preloaded, and otherwise
    /// creates the object from its resource path. The animal and bug bodies below follow the same
    /// rule.
    /// </summary>
    private GameObject CreateCharacterBody(int character_id, int sub_id, Transform parent)
    {
        int resource_id = this.ConvertCharacterIdToResourceId(character_id, sub_id);
        var cache = SystemUtility.GetValue(this.mCharacterCaches, resource_id);
        if (cache != null)
        {
            return SystemUtility.InstantiateGameObject(cache, parent);
        }

        string path = Define.Character.GetCharacterResourcePath(resource_id);
        return SystemUtility.CreateGameObject(path, parent);
    }

    private GameObject CreateAnimalBody(int animal_id, Transform parent)
    {
        var cache = SystemUtility.GetValue(this.mAnimalCaches, animal_id);
        if (cache != null)
        {
            return SystemUtility.InstantiateGameObject(cache, parent);
        }

        string path = Define.Animal.GetResourcePath(animal_id);
        return SystemUtility.CreateGameObject(path, parent);
    }

    private GameObject CreateBugBody(int bug_id, Transform parent)
    {
        var cache = SystemUtility.GetValue(this.mBugCaches, bug_id);
        if (cache != null)
        {
            return SystemUtility.InstantiateGameObject(cache, parent);
        }

        string path = Define.Bug.GetResourcePath(bug_id);
        return SystemUtility.CreateGameObject(path, parent);
    }

    private BlinkController AddBlinkController(GameObject character)
    {
        var blink = character.AddComponent<BlinkController>();
        blink.Initialize(Define.Character.Blink.EYE_MESH_NAME,
            Define.Character.Blink.TO_OPEN_TIME_MIN, Define.Character.Blink.TO_OPEN_TIME_MAX,
            Define.Character.Blink.TO_CLOSE_TIME_MIN, Define.Character.Blink.TO_CLOSE_TIME_MAX,
            Define.Character.Blink.FAST_BLINK_PROBABILITY, Define.Character.Blink.CLOSED_TEXTURE_OFFSET);
        return blink;
    }

    private FaceController AddFaceController(GameObject character)
    {
        var face = character.AddComponent<FaceController>();
        face.Initialize(Define.Character.Blink.EYE_MESH_NAME, Define.Character.Face.MOUTH_MESH_NAME, 4);
        return face;
    }

    /// <summary>
    /// Packs a character id and a sub id into one resource id: 12 and 3 give 123. Sub ids must stay
    /// within 0–9, because 12 and 10 would give 130, the same as 13 and 0.
    /// </summary>
    private int ConvertCharacterIdToResourceId(int character_id, int sub_id)
    {
        return character_id * 10 + sub_id;
    }

    private void Start()
    {
        // Gets or adds the load helper component on this object and stores it for the shadow loads
        // and asynchronous item loads.
        this.mLoadHelper = SystemUtility.AddComponentWithoutOverlap<GameObjectLoadHelper>(this.gameObject);
    }

    /// <summary>
    /// Scene changes leave the caches and the preload flag as they are, so preloaded units stay
    /// available in later scenes.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }
}

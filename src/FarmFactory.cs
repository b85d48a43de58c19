/*
 * Instantiates the farm scene's NPC, animal, bug and patrolling animal prefabs from the resource
 * paths in Define.Scene.Farm, and returns the controller component each one expects. Nothing is
 * cached, so every call creates a new object. Null is returned when creation fails.
 */
using UnityEngine;
using Define;
/// <summary>
/// 牧場でのキャラクターなどのクラスを生成するクラス
/// </summary>
public class FarmFactory : SingletonMonoBehaviour<FarmFactory>
{
    /// <summary>
    /// シーン「牧場」で表示するNPCコントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成したNPC</returns>
    public NpcController CreateNpc(Transform parent)
    {
        // A new NPC object is created on each call, under parent.
        GameObject obj = SystemUtility.CreateGameObject(Define.Scene.Farm.NPC_CONTROLLER_RESOURCE_PATH, parent);
        // Null when creation failed, or when the prefab has no NpcController.
        return (obj != null) ? obj.GetComponent<NpcController>() : null;
    }

    /// <summary>
    /// シーン「牧場」で表示する動物コントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した動物</returns>
    public AnimalController CreateAnimal(Transform parent)
    {
        // Animals use their own prefab and AnimalController, not the event-scene type.
        GameObject obj = SystemUtility.CreateGameObject(Define.Scene.Farm.ANIMAL_CONTROLLER_RESOURCE_PATH, parent);
        return (obj != null) ? obj.GetComponent<AnimalController>() : null;
    }

    /// <summary>
    /// シーン「牧場」で表示する虫コントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した虫</returns>
    public BugController CreateBug(Transform parent)
    {
        // Bugs follow the same pattern, with BugController.
        GameObject obj = SystemUtility.CreateGameObject(Define.Scene.Farm.BUG_CONTROLLER_RESOURCE_PATH, parent);
        return (obj != null) ? obj.GetComponent<BugController>() : null;
    }

    /// <summary>
    /// シーン「牧場」で表示する巡回する動物のコントローラーを生成する
    /// </summary>
    /// <param name="parent">親となるトランスフォーム</param>
    /// <returns>生成した動物</returns>
    public PatrolAnimalController CreatePatrolAnimal(Transform parent)
    {
        // Patrolling animals have a prefab of their own, separate from the one used by
        // CreateAnimal.
        GameObject obj = SystemUtility.CreateGameObject(Define.Scene.Farm.PATROL_ANIMAL_CONTROLLER_RESOURCE_PATH, parent);
        // Null when creation failed, or when the prefab has no PatrolAnimalController.
        return (obj != null) ? obj.GetComponent<PatrolAnimalController>() : null;
    }



}

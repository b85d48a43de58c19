/*
 * Decides whether the player may mount a horse. IsValid rejects a missing controller or model, a
 * sick animal, and any case where the horse's NavMesh area or the player's sampled area overlaps
 * the forbidden mask. It then has CheckCanRideOn test whether a path from the player reaches a
 * point 0.40 units from the horse on the player's side. CanExecute and Execute both just repeat
 * IsValid, and Execute produces no response.
 */
using UnityEngine;
using UnityEngine.AI;

public class RideHorseCommand : AbstractCommand
{
    // Const.
    private static readonly int FORBIDDEN_AREA =
        Define.NavMeshArea.MASK_NO_ANIMAL_GRASS
        | Define.NavMeshArea.MASK_NO_ANIMAL_SOIL
        | Define.NavMeshArea.MASK_NO_ANIMAL_WOOD
        | Define.NavMeshArea.MASK_NO_ANIMAL_ROCK
        | Define.NavMeshArea.MASK_NO_ANIMAL_CAN_PET_GRASS
        | Define.NavMeshArea.MASK_NO_HORSE_GRASS
        | Define.NavMeshArea.MASK_NO_ANIMAL_CAN_PET_SOIL
        | Define.NavMeshArea.MASK_NO_RIDE_HORSE_GRASS;

    /// <summary>
    /// Distance from the horse, toward the player, of the spot the player must be able to reach.
    /// </summary>
    private static readonly float RIDEON_PLAYER_POSITION_OFFSET = 0.40f;

    // Public.

    // Private.
    private AnimalModel mAnimalModel = null;
    private AnimalController mAnimalController = null;

    // Property.

    // Function.
    public RideHorseCommand(AnimalModel animal, AnimalController controller)
    {
        mAnimalModel = animal;
        mAnimalController = controller;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // No response is built; the result is only IsValid's answer.
        if (IsValid())
        {
            return true;
        }
        else
        {
            return false;
        }
             
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5029_0002);
    }

    public override int GetButton()
    {
        return 27;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.RideHorse;
    }

    public override bool IsValid()
    {
        if (mAnimalModel == null || mAnimalController == null)
        {
            return false;
        }

        // 禁止エリアにボタン対象（馬）がいるか
        int animal_area;
        NavMeshAgentController animal = (mAnimalController.NavMeshAgentController as NavMeshAgentController);
        animal.GetNavMeshArea(mAnimalController.transform.position, -1, out animal_area);
        NavMeshHit on_nav_mesh_area;
        // Samples within 0.1 units of the player over all areas (-1). The return value is ignored
        // and only the hit's area mask is used.
        NavMesh.SamplePosition(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position, out on_nav_mesh_area, 0.1f, -1);
        // Any shared bit fails the check, so an area carrying even one of the listed masks gives a
        // nonzero result.
        int bit_area = animal_area & FORBIDDEN_AREA;
        int bit_player_area = on_nav_mesh_area.mask & FORBIDDEN_AREA;
        // CheckCanRideOn is evaluated last, so the path query runs only after the other checks
        // pass.
        return !mAnimalModel.IsSick && bit_area == 0 && bit_player_area == 0 && CheckCanRideOn();
    }

    public override bool CanExecute()
    {
        return IsValid();
    }

    /// <summary>
    /// 乗れるかどうかのチェック.
    /// </summary>
    private bool CheckCanRideOn()
    {
        // 動物とプレイヤーのベクトルを求める
        Vector3 player_pos = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position;
        // Unit vector from player to horse. If both positions coincide, normalized yields zero and
        // the target becomes the horse's own position.
        Vector3 vec = (mAnimalController.LocalPosition - player_pos).normalized;
        Vector3 destination_pos = mAnimalController.LocalPosition + (-vec * RIDEON_PLAYER_POSITION_OFFSET);
        Vector3 result = GetAvailablePosition(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position, destination_pos);
        // Height is copied from the target, so only x and z must match, and Unity's Vector3
        // equality allows a tiny tolerance. A path that stops short gives a different point and
        // the check fails.
        result.y = destination_pos.y;
        return result == destination_pos;
    }

    /// <summary>
    /// Source位置からTarget位置までのパスで進めるPositionを取得（移動エリアマスク使用コンテンツ）.
    /// </summary>
    private Vector3 GetAvailablePosition(Vector3 source_pos, Vector3 target_pos)
    {
        // 目的地までのパス取得
        NavMeshPath nav_path = new NavMeshPath();
        // Only not-walkable areas are excluded. NavMesh.CalculatePath also succeeds for partial
        // paths, so the last corner can fall short of the target.
        if (NavMesh.CalculatePath(source_pos, target_pos, ~Define.NavMeshArea.MASK_NOT_WALKABLE, nav_path))
        {
            return nav_path.corners[nav_path.corners.Length - 1];
        }

        // 座標から一番近い場所を返す
        NavMeshHit hit;
        // When no path is found, the nearest NavMesh edge to the player is returned instead of a
        // point on a path.
        NavMesh.FindClosestEdge(source_pos, out hit, ~Define.NavMeshArea.MASK_NOT_WALKABLE);
        return hit.position;
    }
}

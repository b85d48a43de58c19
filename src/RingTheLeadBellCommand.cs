/*
 * Command for the lead bell, which sends nearby livestock home. The constructor reads two entrance
 * positions from farm hooks, borrowing each hook and returning it at once. As with the attract
 * bell, Execute only builds a response, and the FinishedCallback does the work: the bell animation
 * plays under locked input. Up to five non-pregnant animals within 6 units then have any chase
 * ended and are given return-trip avoidance settings. They are sent home directly when the player
 * is on the farm map, or otherwise along a route to a farm entrance. Input is unlocked on both
 * exit paths.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 誘導の鈴のコマンド.
/// </summary>
public class RingTheLeadBellCommand : AbstractCommand
{
    /// <summary>鈴の範囲.</summary>
    private const float BELL_RANGE = 6.0f;

    /// <summary>鈴の範囲 2乗.</summary>
    private const float BELL_RANGE_SQR = BELL_RANGE * BELL_RANGE;

    /// <summary>効果時間.</summary>
    private const int EFFECT_DURATION = 16;

    /// <summary>なつき度増加の効果倍率.</summary>
    private const int AFFECTION_DEGREE_RATE = 6;

    /// <summary>鳴らす最大数.</summary>
    private const int MAX_COUNT = 5;

    /// <summary> 家畜動物グループ.</summary>
    private AnimalGroupController mAnimalGroupController;

    /// <summary>プレイヤー.</summary>
    private FarmPlayerController mPlayerController;

    /// <summary>牛・羊が正面玄関に行く位置.</summary>
    private Vector3 mCatleAndSheepFarmPosition;

    /// <summary>鶏が裏玄関に行く位置.</summary>
    private Vector3 mHenFarmPosition;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="animal">家畜動物グループ</param>
    /// <param name="player">プレイヤー</param>
    public RingTheLeadBellCommand(AnimalGroupController animal, FarmPlayerController player)
    {
        mAnimalGroupController = animal;
        mPlayerController = player;

        // If a hook is not found, its position field keeps the default Vector3.zero.
        HookModel hook;
        // 入口の脇に配置されたフックから位置を取得
        if (SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook(Define.Animal.GRAZING_CATLE_AND_SHEEP_HOOK_ID, out hook))
        {
            // 牛・羊が玄関に行く為のHookのtypeを取得し、位置を取得
            mCatleAndSheepFarmPosition = hook.Position;
            // The hook is only read for its position and is handed back straight away, so this
            // command does not keep it.
            SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook(hook.Id);
        }
        // 裏玄関フックから位置を取得
        if (SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook(Define.Animal.GRAZING_HEN_HOOK_ID, out hook))
        {
            // 鶏が玄関に行く為のHookのtypeを取得し、位置を取得
            mHenFarmPosition = hook.Position;
            SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook(hook.Id);
        }
    }

    /// <summary>
    /// 実行.
    /// </summary>
    /// <param name="response">レスポンス</param>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (mPlayerController.UnitController.IsPlaying(Define.Action.Id.Bell))
        {
            return false;
        }

        response = new ResponseModel(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5026_0001));
        // The response carries the fixed lead bell item ID, the same ID that IsValid requires in
        // hand.
        response.SetItemId(Define.Item.ID_LEAD_BELL);
        response.FinishedCallback += () =>
        {
            // アニメーション再生(リーチ)
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
            int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
            mPlayerController.UnitController.ActivateItem(item_id, false);
            mPlayerController.PlayAction(Define.Action.Id.Bell,
                end_callback: () =>
                {
                    // アニメーション再生終了
                    mPlayerController.UnitController.DeactivateItem(item_id, false);
                    mPlayerController.PlayAction(Define.Action.Id.Idle);

                    // null is passed where the attract bell passes its target ID list. The range
                    // is squared, 36.
                    AnimalController[] controllers = mAnimalGroupController.GetLivestockAnimalControllers(null, -1, mPlayerController.LocalPosition, BELL_RANGE_SQR, 6);
                    if (controllers == null || controllers.Length == 0)
                    {
                        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                        return;
                    }
                    // Decided once per ring: on the farm map animals go home directly, and on any
                    // other map they are routed to the farm entrance.
                    bool __is_inside = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId == Define.Map.ID_FARM;
                    int __count = 0;
                    // Pregnant animals are skipped without using one of the five slots. Unlike the
                    // attract bell, there is no minimum-distance check here.
                    for (int __index = 0; __index < controllers.Length && __count < MAX_COUNT; ++__index)
                    {
                        if (controllers[__index].AnimalModel.IsPregnant)
                        {
                            continue;
                        }
                        // 魅惑状態から帰宅
                        // 連続してならないようにする
                        if (__count == 0)
                        {
                            int[] crySeIds = Define.Animal.GetCrySoundIds(controllers[__index].AnimalModel.AnimalId);
                            if (crySeIds != null)
                            {
                                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(crySeIds[0]);
                            }
                        }
                        controllers[__index].ChaseEnd();
                        // Both avoidance settings go back to their defaults before the return-trip
                        // values are applied, so the arrival callback's resets restore the same
                        // state.
                        controllers[__index].NavMeshAgentController.ResetAvoidancePriority();
                        controllers[__index].NavMeshAgentController.ResetObstacleAvoidanceType();
                        // 帰宅中の回避設定
                        controllers[__index].NavMeshAgentController.SetAvoidancePriority(99);
                        // NoObstacleAvoidance is the Unity setting under which an agent does not
                        // steer around other agents, so returning animals keep to their route
                        // through the herd.
                        controllers[__index].NavMeshAgentController.SetObstacleAvoidanceType(ObstacleAvoidanceType.NoObstacleAvoidance);
                        // 家に帰るようにする
                        if (__is_inside)
                        {
                            // GoBackHome takes no target, so the stored entrance positions are
                            // used only when the bell rings off the farm map.
                            controllers[__index].GoBackHome();
                        }
                        else
                        {
                            // 家の外で呼んだ場合
                            AnimalController animal = controllers[__index];
                            // 鶏は裏から帰る
                            bool __is_hen = animal.AnimalModel.AnimalId == 114 || animal.AnimalModel.AnimalId == 115;

                            // 家の入口へのルートを設定
                            animal.NavMeshAgentController.GoToDestination(
                                SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination(
                                    animal.AnimalModel.CurrentMapId,
                                    Define.Map.ID_FARM,
                                    __is_hen ? mHenFarmPosition : mCatleAndSheepFarmPosition),
                                () =>
                                {
                                    // デフォルトの値に戻す
                                    animal.NavMeshAgentController.ResetAvoidancePriority();
                                    animal.NavMeshAgentController.ResetObstacleAvoidanceType();
                                    // Once the defaults are restored, the animal drops its move
                                    // duration and destination and starts wandering from its
                                    // current position.
                                    animal.ClearMoveDuration();
                                    animal.NavMeshAgentController.ClearDestination();
                                    animal.NavMeshAgentController.Wander(animal.LocalPosition);
                                });
                        }
                        // 追従状態の継続時間を効果時間で上書き
                        controllers[__index].SetMoveDuration(EFFECT_DURATION);
                        // Both branches get the 16 second move duration after their move order.
                        // Only animals that reach this line count toward MAX_COUNT.
                        ++__count;
                    }
                    // Also reached when fewer than five animals qualify.
                    SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                });
        };
        return true;
    }

    /// <summary>
    /// 名称取得.
    /// </summary>
    /// <returns>名称</returns>

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5026_0000);
    }

    /// <summary>
    /// ボタン取得.
    /// </summary>
    /// <returns>ボタン</returns>
    public override int GetButton()
    {
        return 25;
    }

    /// <summary>
    /// アクションモデルの配列取得.
    /// </summary>
    /// <returns>アクションモデルの配列</returns>
    public override ActionModel[] GetActions()
    {
        // The same bell action as the attract bell, built from the item in hand at the moment this
        // is called.
        return new ActionModel[] { 
            new ActionModel(Define.Action.Id.Bell, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) 
        };
    }

    /// <summary>
    /// 状態遷移取得.
    /// </summary>
    /// <returns>状態遷移</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// 有効性の確認.
    /// </summary>
    /// <returns>有効な場合はtrue、それ以外はfalse</returns>
    public override bool IsValid()
    {
        // Valid only with an animal group present and the lead bell item in hand.
        return mAnimalGroupController != null &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_LEAD_BELL;
    }
}

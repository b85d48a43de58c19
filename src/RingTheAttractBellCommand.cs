/*
 * Command for ringing an item-bound bell that makes nearby livestock follow the player. Execute
 * only builds a response; the work runs when that response's FinishedCallback fires. At that point
 * input is locked, the held item is shown and the bell animation plays. When the animation ends,
 * the item is hidden, matching nearby animals are set to chase the player for a fixed time, and
 * input is unlocked again on both exit paths. IsValid requires an animal group and that the held
 * item equals the item ID given at construction.
 */
using UnityEngine;

/// <summary>
/// 魅惑の鈴のコマンド.
/// </summary>
public class RingTheAttractBellCommand : AbstractCommand
{
    /// <summary>鈴の範囲.</summary>
    private const float BELL_RANGE = 6.0f;

    /// <summary>鈴の範囲 2乗.</summary>
    private const float BELL_RANGE_SQR = BELL_RANGE * BELL_RANGE;

    /// <summary>効果時間.</summary>
    private const int EFFECT_DURATION = 8;

    /// <summary>鳴らす最大数.</summary>
    private const int MAX_COUNT = 5;

    /// <summary> 家畜動物グループ.</summary>
    private AnimalGroupController mAnimalGroupController;

    /// <summary>プレイヤー.</summary>
    private FarmPlayerController mPlayerController;

    /// <summary>鈴を鳴らした時に着いていく家畜のID.</summary>
    private int[] mTargetAnimalIds;

    /// <summary>アイテムID.</summary>
    private int mItemId;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="animal">家畜動物グループ</param>
    /// <param name="player">プレイヤー</param>
    /// <param name="target_animal_ids">魅惑の鈴(魔法)を鳴らした時に着いていく家畜のID</param>
    /// <param name="item_id">魅惑の鈴(魔法)のアイテムID</param>
    /// <param name="hook_id">鈴コマンド表示用のフックのID</param>
    public RingTheAttractBellCommand(AnimalGroupController animal, FarmPlayerController player, int[] target_animal_ids, int item_id, int hook_id)
    {
        mAnimalGroupController = animal;
        mPlayerController = player;
        mTargetAnimalIds = target_animal_ids;
        mItemId = item_id;
    }

    /// <summary>
    /// 実行.
    /// </summary>
    /// <param name="response">レスポンス</param>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // A bell animation that is already playing blocks a second ring; response stays null and
        // false is returned.
        if (mPlayerController.UnitController.IsPlaying(Define.Action.Id.Bell))
        {
            return false;
        }

        response = new ResponseModel(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5026_0001));
        response.SetItemId(mItemId);
        response.FinishedCallback += () =>
        {
            // アニメーション再生(リーチ)
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
            // The held item is read when the callback runs and captured, so the same ID is
            // activated here and deactivated when the animation ends.
            int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
            mPlayerController.UnitController.ActivateItem(item_id, false);
            mPlayerController.PlayAction(Define.Action.Id.Bell,
                end_callback: () =>
                {
                    // アニメーション再生終了
                    mPlayerController.UnitController.DeactivateItem(item_id, false);
                    mPlayerController.PlayAction(Define.Action.Id.Idle);

                    // Candidates are livestock matching mTargetAnimalIds within BELL_RANGE of the
                    // player. The query takes the squared range, 6 × 6 = 36.
                    AnimalController[] controllers = mAnimalGroupController.GetLivestockAnimalControllers(mTargetAnimalIds, -1, mPlayerController.LocalPosition, BELL_RANGE_SQR);
                    if (controllers == null || controllers.Length == 0)
                    {
                        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                        return;
                    }
                    int __count = 0;
                    // At most MAX_COUNT (5) animals are charmed. Skipped animals do not count
                    // toward the limit, so later entries in the array can still fill it.
                    for (int __index = 0; __index < controllers.Length && __count < MAX_COUNT; ++__index)
                    {
                        if (controllers[__index].AnimalModel.IsPregnant)
                        {
                            continue;
                        }
                        // Squared distance below 1.0 means the animal is less than 1 unit from the
                        // player.
                        if ((controllers[__index].LocalPosition - mPlayerController.LocalPosition).sqrMagnitude < 1.0f)
                        {
                            // プレイヤーと近い場合は、離れて効果を発動しない。
                            continue;
                        }
                        // 連続してならないようにする
                        if (__count == 0)
                        {
                            // Only the first animal that passes both filters cries, using the
                            // first ID in its sound list.
                            int[] crySeIds = Define.Animal.GetCrySoundIds(controllers[__index].AnimalModel.AnimalId);
                            if (crySeIds != null)
                            {
                                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(crySeIds[0]);
                            }
                        }
                        // 魅惑
                        mAnimalGroupController.AddChasePlayerAnimal(controllers[__index]);
                        // Each animal is registered with the group as a player chaser before it
                        // starts chasing, and it is given the player's agent radius.
                        controllers[__index].ChasePlayer(mPlayerController.transform, mPlayerController.NavMeshAgentController.GetAgentRadius());
                        // 追従状態の継続時間を効果時間で上書き
                        controllers[__index].SetMoveDuration(EFFECT_DURATION);
                        ++__count;
                    }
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
        // The action shows the bell animation with whatever item is in hand at the moment this is
        // called.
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
        return mAnimalGroupController != null &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == mItemId;
    }
}

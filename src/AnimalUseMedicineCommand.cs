/*
 * Lets the player give the held medicine item to a sick animal. IsValid offers the command only
 * when the animal is sick, has not had medicine yet, and the item in hand is the animal medicine.
 * GetActions has the player take that item out of the bag first. Execute spends one held item,
 * calls UseMedicine, fires the callback, and plays a pose whose completion callback turns the
 * animal's automatic movement back on.
 */
using System;

public class AnimalUseMedicineCommand : AbstractCommand
{
    // Const.

    // Public.

    // Private.
    private AnimalModel mAnimal = null;
    private AnimalController mAnimalController = null;
    private Action mExecutedCallback = null;

    // Property.

    // Function.
    public AnimalUseMedicineCommand(AnimalModel animal, AnimalController controller, Action executed_callback)
    {
        mAnimal = animal;
        mAnimalController = controller;
        mExecutedCallback = executed_callback;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;
        // If no item can be taken from the hand, nothing changes and Execute returns false with a
        // null response.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
        {
            mAnimal.UseMedicine();

            // 使用コールバック実行
            if (mExecutedCallback != null)
            {
                // Runs on each successful use, after UseMedicine and before the animal's running
                // event is cleared.
                mExecutedCallback();
            }

            // アクションのせいぎょ
            mAnimalController.IsAutoMoveAction = false;
            // 実行中のアクションを破棄
            mAnimalController.UnitController.ClearEvent();

            // ポーズを行い戻る
            mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle2, Define.Action.TRANSITION_DURATION, () =>
            {
                // アクションのせいぎょ
                mAnimalController.IsAutoMoveAction = true;
            });

            // レスポンス
            response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5022_0001), mAnimal.NickName));
            response.SetItemId(Define.Item.ID_ANIMAL_MEDICINE);

            return true;
        }
        else
        {
            return false;
        }
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5022_0000);
    }

    public override int GetButton()
    {
        return 25;
    }

    public override ActionModel[] GetActions()
    {
        // アイテムを手に持つ（動物治療薬固定）
        return new ActionModel[]
        {
            new ActionModel(Define.Action.Id.BagOut, Define.Item.ID_ANIMAL_MEDICINE, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Action;
    }

    public override bool IsValid()
    {
        // All four conditions must hold. The null check comes first, so a missing animal
        // short-circuits before its members are read.
        return mAnimal != null && mAnimal.IsSick && !mAnimal.IsUseMedicine && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_ANIMAL_MEDICINE;
    }
}

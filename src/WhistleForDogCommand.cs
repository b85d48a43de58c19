/*
 * Command for whistling to call the animal with ID 100 to the player. Execute fails when the
 * whistle animation is already playing or the group has no such animal. Otherwise it returns a
 * message response naming the animal, and that response's FinishedCallback plays the whistle with
 * input locked. When the whistle ends, the animal chases the player only if the player's current
 * map is one of the animal's allowed maps, and it is released from the chase when it arrives.
 * Input is unlocked whether or not the chase starts.
 */
using System;

/// <summary>
/// 笛を鳴らして犬を呼ぶコマンド.
/// </summary>
public class WhistleForDogCommand : AbstractCommand
{
    /// <summary>家畜動物グループ.</summary>
    private AnimalGroupController mAnimalGroupController;

    /// <summary>プレイヤー.</summary>
    private FarmPlayerController mPlayerController;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="animal">家畜動物グループのコントローラ</param>
    /// <param name="player">プレイヤー</param>
    public WhistleForDogCommand(AnimalGroupController animal, FarmPlayerController player)
    {
        mAnimalGroupController = animal;
        mPlayerController = player;
    }

    /// <summary>
    /// 実行.
    /// </summary>
    /// <param name="response">レスポンス</param>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (mPlayerController.UnitController.IsPlaying(Define.Action.Id.Whistle))
        {
            return false;
        }

        // The animal is looked up again here even though IsValid checked for it, so an animal
        // removed in between makes Execute fail.
        AnimalController animal = mAnimalGroupController.GetAnimalControllerFromAnimalId(100);
        if (animal == null)
        {
            return false;
        }

        response = new ResponseModel(
            string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5028_0001), animal.AnimalModel.NickName));
        response.SetCharacterLogIconId(Define.Sprite.Animal.FACE_ID_DOG);
        response.FinishedCallback += () =>
        {
            // アニメーション再生(リーチ)
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
            mPlayerController.PlayAction(Define.Action.Id.Whistle,
                end_callback: () =>
                {
                    // アニメーション再生終了
                    mPlayerController.PlayAction(Define.Action.Id.Idle);

                    // 今いるマップが対象のマップであれば追従状態にする
                    if (Array.IndexOf(Define.Animal.GetAllowedMapIds(animal.AnimalModel.AnimalId), SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId) != -1)
                    {
                        // Array.IndexOf returns -1 when the current map is not in the allowed
                        // list; in that case no chase starts and no sound plays.
                        mAnimalGroupController.AddChasePlayerAnimal(animal);
                        // The arrival callback removes the animal from the chasing set and ends
                        // its chase, so the registration above lasts only until the animal reaches
                        // the player.
                        animal.ChasePlayer(mPlayerController.transform, mPlayerController.NavMeshAgentController.GetAgentRadius(), true,
                            arrived_callback: () =>
                            {
                                mAnimalGroupController.RemoveChasePlayerAnimal(animal);
                                animal.ChaseEnd();
                            });
                        // SE再生
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(3000300);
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
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5028_0000);
    }

    /// <summary>
    /// ボタン取得.
    /// </summary>
    /// <returns>ボタン</returns>
    public override int GetButton()
    {
        return 29;
    }

    /// <summary>
    /// アクションモデルの配列取得.
    /// </summary>
    /// <returns>アクションモデルの配列</returns>
    public override ActionModel[] GetActions()
    {
        // The action is a Happy animation with no item.
        return new ActionModel[] { 
            new ActionModel(Define.Action.Id.Happy) 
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
        // Valid only when an animal group exists and contains the animal with ID 100.
        return mAnimalGroupController != null && mAnimalGroupController.GetAnimalControllerFromAnimalId(100) != null;
    }
}

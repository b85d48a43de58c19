/*
 * Handles talking to an NPC, choosing one outcome in a fixed order. A pending hand-over item is
 * given to the player first. Next comes an active NPC event: it is queued directly, or, when the
 * NPC has an item, the player is asked yes or no. Then carnival talk applies while carnival data
 * is held, and ordinary talk otherwise. During a carnival, CarnivalTalk adds a minigame choice or
 * an animal-entry screen when the NPC hosts the carnival's begin event.
 */
using UnityEngine;

public class NpcTalkCommand : AbstractCommand
{
    // Carnival types from ShootingGame on, in order, and the scene each minigame is played in.
    private static readonly Define.Scene.NameEnum[] MINIGAME_SCENES = { Define.Scene.NameEnum.Shooting, Define.Scene.NameEnum.Watermelon, Define.Scene.NameEnum.BugRace, Define.Scene.NameEnum.Treasure, Define.Scene.NameEnum.HorseRace };
    // Contest types from CowContest on, in order, and the animals each contest takes.
    private static readonly int[] CONTEST_ANIMAL_IDS = { (int)Define.Animal.IdEnum.Cow, (int)Define.Animal.IdEnum.Sheep, (int)Define.Animal.IdEnum.Hen };

    /// <summary>
    /// The same model is checked by IsValid and CanExecute and used by every talk path.
    /// </summary>
    protected NpcModel mNpc;

    private System.Func<bool> mIsValidFunc;

    public NpcTalkCommand(NpcModel npc, System.Func<bool> is_valid_func)
    {
        mNpc = npc;
        mIsValidFunc = is_valid_func;
    }

    // コマンドを実行する.
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid() == false)
        {
            return false;
        }

        // NPCアイテム受け渡し.
        ItemModel hand_over_item = mNpc.GetHandOverItem();
        if (hand_over_item != null)
        {
            // The result of adding the item to the inventory is passed to HandOverItem, so the
            // NPC's reply can depend on whether it fitted.
            response = mNpc.HandOverItem(SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(hand_over_item.Id, hand_over_item.Quality, hand_over_item.Count));
            return true;
        }

        // NPCイベント.
        EventModel event_model = SingletonMonoBehaviour<EventManager>.Instance.GetActiveNpcEvent(mNpc.Id, -1, false);
        if (event_model != null)
        {
            // An event with HaveItemId -1 is queued at once, and Execute returns false with no
            // response for it.
            if (event_model.Master.HaveItemId == -1)
            {
                SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
            }
            else
            {
                // NPCがアイテムを所持している場合、アイテムを渡すと対象イベントが再生される.
                string message = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0000), event_model.HaveItemName);

                // The prompt is spoken by the player's id and inserts the event's item name into
                // the text. Yes and No are added as two next responses, in that order.
                response = new ResponseModel(message, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

                ResponseModel response_yes = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0001));
                ResponseModel response_no = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1006_0002));
                // Choosing Yes queues the event only when that response finishes.
                response_yes.FinishedCallback += () => 
                {
                    SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(event_model);
                };
                // Choosing No falls back to ordinary talk with quests disallowed.
                response_no.AddNextResponse(Talk(false));
                response.AddNextResponse(response_yes);
                response.AddNextResponse(response_no);
                return true;
            }
            return false;
        }

        // カーニバル中はカーニバルの会話.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null)
        {
            response = CarnivalTalk(SingletonMonoBehaviour<UserManager>.Instance.User);
            return true;
        }

        response = Talk(true);
        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5013_0000);
    }

    public override int GetButton()
    {
        return 37;
    }
    
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Talk;
    }

    /// <summary>
    /// Always the same narration text, whatever the reason CanExecute failed.
    /// </summary>
    public override string GetWarningMessage()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0037);
    }

    public override bool IsValid()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Reject))
        {
            return false;
        }

        if (mIsValidFunc == null)
        {
            return false;
        }
        if (mIsValidFunc.Invoke() == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Allows this command during the tutorial, and Talk then stops quests from being offered.
    /// </summary>
    public override bool IsValidForTutorial()
    {
        return true;
    }

    public override bool CanExecute()
    {
        if (mNpc == null)
        {
            return false;
        }

        if (BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Sleep | Define.Character.Npc.AI.StatusEnum.Nap))
        {
            return false;
        }

        return true;
    }

    private ResponseModel Talk(bool is_allowed_quest)
    {
        if (mNpc == null)
        {
            return null;
        }

        // チュートリアル中はクエストを発注しない
        if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial() == true)
        {
            is_allowed_quest = false;
        }

        // The NPC model picks its lines from the quest count, the weather, the season and the time
        // of day. is_allowed_quest decides whether a quest may be offered.
        return mNpc.Talk(
            SingletonMonoBehaviour<UserManager>.Instance.User.GetQuestNum(),
            SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather(),
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season,
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour,
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute,
            is_allowed_quest
            );
    }

    /// <summary>
    /// The carnival's host, the villager of its begin event, offers the minigame while it is held,
    /// or, before an animal contest begins, the choice of the animal to enter.
    /// </summary>
    private ResponseModel CarnivalTalk(UserModel user)
    {
        CarnivalMasterModel carnival = user.Farm.HoldCarnivalData;
        ResponseModel response = mNpc.CarnivalTalk(carnival.Id, user.GetCurrentWeather(), user.Time.Season, user.Time.Hour, user.Time.Minute);
        EventMasterModel begin_event = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEvent(carnival.BeginEventId);
        // Any NPC other than the begin event's NPC, or a carnival with no such event, gets only
        // the plain carnival lines.
        if (begin_event == null || begin_event.NpcId != mNpc.Id)
        {
            return response;
        }

        if (Define.Carnival.IsMiniGame(carnival.Type) && user.Farm.IsHeldCarnival)
        {
            // The scene is found by offsetting from ShootingGame. For example, Type equal to
            // ShootingGame gives index 0, which is the Shooting scene.
            ResponseUtility.SetMiniGameTutorialChoiceResponse(response, MINIGAME_SCENES[carnival.Type - Define.Carnival.TypeEnum.ShootingGame], carnival.Type, carnival.BeginEventId, mNpc.Id);
        }
        else if (Define.Carnival.IsContest(carnival.Type) && carnival.Type <= Define.Carnival.TypeEnum.HenContest && user.Farm.CarnivalState == Define.Carnival.StateEnum.Begin)
        {
            // Type equal to CowContest gives index 0, so only the user's cows are listed.
            AnimalModel[] animals = user.GetAnimals(new int[] { CONTEST_ANIMAL_IDS[carnival.Type - Define.Carnival.TypeEnum.CowContest] });
            // The animal selection screen is appended after the host's lines, and the chosen
            // animal is reported back through the callback.
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.SelectAnimal, new SelectAnimalUIController.Argument(animals, animal =>
            {
                // 取り消しは画面が自分で閉じる.
                if (animal != null)
                {
                    user.Farm.RegisterCarnivalExhibitAnimal(animal);
                    SingletonMonoBehaviour<UIManager>.Instance.Pop();
                }
            })));
        }
        return response;
    }
}

/// <summary>
/// One row of a villager list: either an NPC entry or a header row with a text id and two counts.
/// For five fixed NPC ids, the NPC constructor marks the row unknown until the matching debut event
/// is recorded as finished in the current user's events. Other NPCs keep IsUnknown false. The
/// header constructor leaves Npc null, which IsSetNpc reports, and HeaderName asks the text master
/// on every read.
/// </summary>
public class VillagerListItemModel
{
    private int mHeaderNameTextId;

    public VillagerListItemModel(NpcModel npc)
    {
        this.Npc = npc;

        // The unknown check runs once, when the row is built, so finishing a debut event later
        // does not update an existing row.
        if (npc.Id == 107)
        {
            this.IsUnknown = (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.VENA_DEBUT_EVENT_ID) == false);
        }
        else if (npc.Id == 601)
        {
            this.IsUnknown = (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.BEAR_DEBUT_EVENT_ID) == false);
        }
        else if (npc.Id == 602)
        {
            this.IsUnknown = (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.RABBIT_DEBUT_EVENT_ID) == false);
        }
        else if (npc.Id == 603)
        {
            this.IsUnknown = (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.SQUIRREL_DEBUT_EVENT_ID) == false);
        }
        else if (npc.Id == 604)
        {
            this.IsUnknown = (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.MONKEY_DEBUT_EVENT_ID) == false);
        }
    }
    public VillagerListItemModel(int header_name_text_id, int header_num, int header_max_num)
    {
        this.Npc = null;
        this.mHeaderNameTextId = header_name_text_id;
        this.HeaderNum = header_num;
        this.HeaderMaxNum = header_max_num;
    }

    public NpcModel Npc
    {
        get;
        private set;
    }

    public string HeaderName
    {
        // Resolved from the text master on each read, so nothing is cached.
        get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mHeaderNameTextId); }
    }

    public int HeaderNum
    {
        get;
        private set;
    }
    public int HeaderMaxNum
    {
        get;
        private set;
    }

    public bool IsSetNpc
    {
        get { return (Npc != null); }
    }

    public bool IsUnknown
    {
        get;
        private set;
    }
}
